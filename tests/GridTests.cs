/*
 * UI tests of myGridView bound through a DataView to a two-row invoice table. xUnit builds a new
 * instance per test, so each test gets its own form, grid and table, and Dispose closes the form.
 * The editing and key tests type real keys through Ui.Run and Ui.Key, one step per timer tick.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Altetro;
using Xunit;

public class GridTests : IDisposable
    {
    Form form = new Form();
    myGridView grid = new myGridView();
    DataTable table = new DataTable("Racun");

    public GridTests()
        {
        Data.AddTableColumns(table, new[] { "Opis |VARCHAR(30)|Opis", "Tip |SMALLINT|Tip", "Placeno |BOOLEAN|Plaćeno",
            "DatRac |DATE|Datum", "ZaIznos |DOUBLE|Iznos", "SZaIznos |DOUBLE|Ukupno", "Kod |CHAR(3)|Kod", "Stamp |TIMESTAMP|Upisano" });
        // Enum list for Tip: code 0 shows as Gotovina and code 1 as Virman.
        table.Columns["Tip"].ExtendedProperties[Const.ExtPropEnum] = new[] { "Gotovina", "Virman" };
        // SZaIznos starts at 0 in every row; SumaryFieldFill overwrites it with the running total
        // of ZaIznos.
        table.Rows.Add("Prvi", (short)1, true, new DateTime(2025, 1, 2), 10.5, 0.0, "A", DateTime.Now);
        table.Rows.Add("Drugi", (short)0, false, new DateTime(2025, 1, 3), 4.5, 0.0, "B", DateTime.Now);
        grid.Dock = DockStyle.Fill;
        form.Controls.Add(grid);
        grid.DataSource = new DataView(table);
        }

    public void Dispose() { form.Dispose(); }

    [Fact]
    public void ColArrayBuildsTypedColumns()
        {
        form.Show();
        // Column kind follows the bound type: text for Opis, a combo for the Enum column, a check
        // box for the boolean and a DateColumn for the date. Alignment code 2 gives right
        // alignment.
        grid.ColArray = new[] { "Opis|0|150|Opis", "Tip|1|100|Tip", "Placeno|1|60|Plaćeno", "DatRac|1|100|Datum", "ZaIznos|2|100|Iznos|T" };
        Assert.Equal(5, grid.Columns.Count);
        Assert.IsType<DataGridViewTextBoxColumn>(grid.Columns[0]);
        Assert.Equal(30, ((DataGridViewTextBoxColumn)grid.Columns[0]).MaxInputLength);
        var pick = Assert.IsType<DataGridViewComboBoxColumn>(grid.Columns[1]);
        var items = (DataTable)pick.DataSource;
        Assert.Equal("Virman", items.Select("ItemCode = 1")[0]["Description"]);
        Assert.Equal("ItemCode", pick.ValueMember);
        Assert.IsType<DataGridViewCheckBoxColumn>(grid.Columns[2]);
        Assert.IsType<DateColumn>(grid.Columns[3]);
        Assert.Equal(DataGridViewContentAlignment.MiddleRight, grid.Columns[4].DefaultCellStyle.Alignment);
        Assert.Equal(150, grid.Columns[0].Width);
        // gridWidth is the sum of the widths plus 20: 510 + 20 = 530.
        Assert.Equal(20 + 150 + 100 + 60 + 100 + 100, grid.gridWidth);
        }

    [Fact]
    public void AdjustWidthFitsFormOrScalesColumns()
        {
        // Undocked so that the grid's own width can be set and checked.
        grid.Dock = DockStyle.None;
        form.Show();
        grid.AdjustWidth = 1;
        grid.ColArray = new[] { "Opis|0|200|Opis", "Kod|1|100|Kod" };
        // AdjustWidth 1 sizes the grid to its columns, 200 + 100 + 20 = 320, and the form comes
        // out 16 wider.
        Assert.Equal(320, grid.Width);
        Assert.Equal(336, form.Width);
        grid.Width = 170;
        grid.AdjustWidth = 2;
        // Assigning ColArray to itself rebuilds the columns under AdjustWidth 2, which scales them
        // to the grid. 170 - 20 = 150 over a total of 300 halves 200 and 100 to 100 and 50.
        grid.ColArray = grid.ColArray;
        Assert.Equal(new[] { 100, 50 }, new[] { grid.Columns[0].Width, grid.Columns[1].Width });
        }

    [Fact]
    public void StyleFromTableSizesColumnsByType()
        {
        form.Show();
        grid.StyleFromTable();
        Assert.Equal(table.Columns.Count, grid.Columns.Count);
        Assert.IsType<DataGridViewTextBoxColumn>(grid.Columns["Opis"]);
        Assert.Equal(270, grid.Columns["Opis"].Width);
        Assert.IsType<DataGridViewComboBoxColumn>(grid.Columns[1]);
        Assert.Equal(88, grid.Columns[1].Width);
        Assert.IsType<DataGridViewCheckBoxColumn>(grid.Columns["Placeno"]);
        Assert.IsType<DateColumn>(grid.Columns["DatRac"]);
        Assert.Equal(90, grid.Columns["DatRac"].Width);
        Assert.Equal(100, grid.Columns["ZaIznos"].Width);
        Assert.Equal("N2", grid.Columns["ZaIznos"].DefaultCellStyle.Format);
        // CHAR text is centered, while the TIMESTAMP column shows the standard date and time
        // format.
        Assert.Equal(DataGridViewContentAlignment.MiddleCenter, grid.Columns["Kod"].DefaultCellStyle.Alignment);
        var stamp = Assert.IsType<DataGridViewTextBoxColumn>(grid.Columns["Stamp"]);
        Assert.Equal(140, stamp.Width);
        Assert.Equal(Const.StdDateFormat, stamp.DefaultCellStyle.Format);
        }

    [Fact]
    public void SummaryRowShowsRunningTotals()
        {
        var panel = new Panel { Dock = DockStyle.Bottom };
        form.Controls.Add(panel);
        form.Show();
        // This third row has a null ZaIznos, so its running total repeats the previous one: 10.5 +
        // 4.5 = 15.0.
        table.Rows.Add("Treći", (short)0, false, DateTime.Today, DBNull.Value, 0.0, "C", DateTime.Now);
        grid.ColArray = new[] { "Opis|0|150|Opis", "ZaIznos|2|100|Iznos|T" };
        var view = (DataView)grid.DataSource;
        grid.SumaryFieldFill(view);
        Assert.Equal(new[] { 10.5, 15.0, 15.0 }, new[] { (double)view[0]["SZaIznos"], (double)view[1]["SZaIznos"], (double)view[2]["SZaIznos"] });
        // SumEditBox returns the total of the ColArray widths, 150 + 100 = 250. It places a Sumary
        // label and a NumEdit named after the sum column in the panel.
        Assert.Equal(250, grid.SumEditBox(panel));
        var label = panel.Controls["Sumary"];
        var sum = Assert.IsType<NumEdit>(panel.Controls["SZaIznos"]);
        // The sum box starts at 150, under ZaIznos, and the label starts 80 to its left.
        Assert.Equal(new[] { 70, 150, 100 }, new[] { label.Left, sum.Left, sum.Width });
        Assert.Equal(10.5, sum.Value);
        // Moving to the second row makes the box show that row's running total.
        grid.CurrentCell = grid[0, 1];
        Assert.Equal(15.0, sum.Value);
        // After a width change ArageSumary moves the label and the sum under their column
        grid.Columns[0].Width = 120;
        // After the first column narrows to 120, the total becomes 220 and the label and box both
        // shift 30 to the left.
        Assert.Equal(220, grid.ArageSumary(panel));
        Assert.Equal(new[] { 40, 120, 100 }, new[] { label.Left, sum.Left, sum.Width });
        }

    [Fact]
    public void DateCellsEditIntoTheBoundRow()
        {
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // Typed dates are read in hr-HR, and the old culture is restored in finally before the
        // table is checked.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("hr-HR");
        grid.ReadOnly = false;
        grid.ColArray = new[] { "DatRac|1|100|Datum", "Opis|0|150|Opis" };
        // Added after ColArray, this column bound to Stamp becomes column index 2.
        grid.Columns.Add(new DateTimeColumn { DataPropertyName = "Stamp", Width = 180 });
        try
            {
            // ctrl+a selects the cell text, the digits and periods type a new value, and Return
            // commits it to the row. Column 2 also gets a time.
            Ui.Run(form,
                () => { grid.Focus(); grid.CurrentCell = grid[0, 0]; },
                () => Ui.Key(form, "ctrl+a 0 1 period 0 2 period 2 0 2 5"),
                () => Ui.Key(form, "Return"),
                () => { grid.CurrentCell = grid[2, 0]; },
                () => Ui.Key(form, "ctrl+a 0 3 period 0 4 period 2 0 2 5 space 1 0 colon 2 0 colon 3 0"),
                () => Ui.Key(form, "Return"),
                () =>
                    {
                    // An empty cell of the new row starts its editor at the current date
                    grid.CurrentCell = grid[0, grid.NewRowIndex];
                    Assert.Equal(DateTime.Today, ((DateEdit)grid.EditingControl).Value);
                    grid.CurrentCell = grid[2, grid.NewRowIndex];
                    // Only the date part is compared because the DateTimeEdit value can carry a
                    // time.
                    Assert.Equal(DateTime.Today, ((DateTimeEdit)grid.EditingControl).Value.Date);
                    });
            }
        finally
            {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        // Checked after the form has closed, so both edits must already be in the DataTable.
        Assert.Equal(new DateTime(2025, 2, 1), table.Rows[0]["DatRac"]);
        Assert.Equal(new DateTime(2025, 4, 3, 10, 20, 30), table.Rows[0]["Stamp"]);
        }

    [Fact]
    public void KeysMoveAndReachColKeyDownFirst()
        {
        var button = new Button { Dock = DockStyle.Bottom };
        form.Controls.Add(button);
        grid.ExitTo = button;
        grid.ReadOnly = false;
        var keys = new System.Collections.Generic.List<Keys>();
        bool suppress = false;
        // Records every key and, while suppress is true, swallows it before the grid acts on it.
        grid.ColKeyDown += (s, e) => { keys.Add(e.KeyCode); e.SuppressKeyPress = suppress; };
        grid.ColArray = new[] { "Opis|0|150|Opis", "Kod|1|60|Kod", "ZaIznos|2|100|Iznos" };
        Ui.Run(form,
            () => { grid.Focus(); grid.CurrentCell = grid[0, 0]; },
            () => Ui.Key(form, "x Return"),
            () =>
                {
                // Enter in an editor commits and moves down
                Assert.Equal("x", table.Rows[0]["Opis"]);
                Assert.Equal(new[] { 0, 1 }, new[] { grid.CurrentCell.ColumnIndex, grid.CurrentCell.RowIndex });
                // The two Tabs recorded after Return come from this call.
                grid.SkipCol(2);
                },
            () =>
                {
                // Page Down from a text cell's editor reached by Tab leaves for ExitTo
                Assert.Equal(2, grid.CurrentCell.ColumnIndex);
                Ui.Key(form, "Next");
                },
            () =>
                {
                Assert.True(button.Focused);
                grid.Focus();
                // ReadOnly, so Return is handled by the grid and not by a cell editor.
                grid.ReadOnly = true;
                grid.CurrentCell = grid[0, 1];
                suppress = true;
                // With suppress set, this Return is swallowed and the current cell stays in column
                // 0.
                Ui.Key(form, "Return");
                },
            () =>
                {
                Assert.Equal(0, grid.CurrentCell.ColumnIndex);
                suppress = false;
                Ui.Key(form, "Return");
                },
            () =>
                {
                // Enter in the grid moves right
                Assert.Equal(1, grid.CurrentCell.ColumnIndex);
                Ui.Key(form, "Next");
                },
            () =>
                {
                Assert.True(button.Focused);
                // Every key reached ColKeyDown, including the suppressed Return.
                Assert.Equal(new[] { Keys.X, Keys.Return, Keys.Tab, Keys.Tab, Keys.Next, Keys.Return, Keys.Return, Keys.Next }, keys.ToArray());
                });
        }
    }

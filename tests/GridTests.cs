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
            "DatRac |DATE|Datum", "ZaIznos |DOUBLE|Iznos", "SZaIznos |DOUBLE|Ukupno", "Kod |CHAR(3)|Kod" });
        table.Columns["Tip"].ExtendedProperties[Const.ExtPropEnum] = new[] { "Gotovina", "Virman" };
        table.Rows.Add("Prvi", (short)1, true, new DateTime(2025, 1, 2), 10.5, 0.0, "A");
        table.Rows.Add("Drugi", (short)0, false, new DateTime(2025, 1, 3), 4.5, 0.0, "B");
        grid.Dock = DockStyle.Fill;
        form.Controls.Add(grid);
        grid.DataSource = new DataView(table);
        }

    public void Dispose() { form.Dispose(); }

    [Fact]
    public void ColArrayBuildsTypedColumns()
        {
        form.Show();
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
        Assert.Equal(20 + 150 + 100 + 60 + 100 + 100, grid.gridWidth);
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
                grid.SkipCol(2);
                },
            () =>
                {
                Assert.Equal(2, grid.CurrentCell.ColumnIndex);
                grid.ReadOnly = true;
                grid.CurrentCell = grid[0, 1];
                suppress = true;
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
                Assert.Equal(new[] { Keys.X, Keys.Return, Keys.Tab, Keys.Tab, Keys.Return, Keys.Return, Keys.Next }, keys.ToArray());
                });
        }
    }

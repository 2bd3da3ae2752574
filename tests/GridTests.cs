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
        form.Show();
        }

    public void Dispose() { form.Dispose(); }

    [Fact]
    public void ColArrayBuildsTypedColumns()
        {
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
    }

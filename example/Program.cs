/*
 * Shows an invoice table in an editable myGridView with a running-total summary panel, and copies
 * the selected row into an XRac whose change event rewrites a label. DataSource is set before
 * ColArray, and SumaryFieldFill and SumEditBox follow ColArray, the same order the grid tests use.
 */
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Altetro;

/// <summary>
/// A list of invoices in a myGridView with a summary row, and the current one as an XRac
/// </summary>
static class Program
    {
    [STAThread]
    static void Main()
        {
        // The grid's date formats are Croatian, so dates are read back in that culture.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("hr-HR");
        var table = new DataTable("Racun");
        Data.AddTableColumns(table, new[] { "DatRac |DATE|Datum", "ZaDatRac |DATE|Dospijeće", "Opis |VARCHAR(40)|Opis",
            "Placanje |SMALLINT|Plaćanje", "Placeno |BOOLEAN|Plaćeno", "ZaIznos |DOUBLE|Iznos", "SZaIznos |DOUBLE|Ukupno" });
        // Placanje codes index this list, so code 1 shows as Virman, as in the grid tests.
        table.Columns["Placanje"].ExtendedProperties[Const.ExtPropEnum] = new[] { "Gotovina", "Virman", "Kartica" };
        // Six values leave SZaIznos at its default; SumaryFieldFill later fills it with running
        // totals: 1250, 1730.5, 4030.5.
        table.Rows.Add(new DateTime(2025, 1, 10), new DateTime(2025, 1, 25), "Održavanje", (short)1, true, 1250.0);
        table.Rows.Add(new DateTime(2025, 2, 3), new DateTime(2025, 2, 18), "Licenca", (short)2, false, 480.5);
        table.Rows.Add(new DateTime(2025, 3, 7), new DateTime(2025, 3, 22), "Savjetovanje", (short)0, false, 2300.0);

        var form = new Form { Text = "Računi", Height = 330 };
        var grid = new myGridView { Dock = DockStyle.Fill, ReadOnly = false, AdjustWidth = 1 };
        var sumary = new Panel { Dock = DockStyle.Bottom, Height = 26 };
        var label = new Label { Dock = DockStyle.Bottom, Height = 26 };
        var close = new Button { Dock = DockStyle.Bottom, Text = "Zatvori" };
        close.Click += (s, e) => form.Close();
        // Docked controls are laid out from the last one added. The button takes the bottom edge,
        // the label sits above it, the panel sits above that, and the grid fills the rest.
        form.Controls.AddRange(new Control[] { grid, sumary, label, close });

        var view = new DataView(table);
        grid.DataSource = view;
        grid.ExitTo = close;
        // The trailing T marks ZaIznos as the column whose running total goes into SZaIznos and
        // the summary box.
        grid.ColArray = new[] { "DatRac|1|100|Datum", "ZaDatRac|1|100|Dospijeće", "Opis|0|200|Opis",
            "Placanje|1|100|Plaćanje", "Placeno|1|70|Plaćeno", "ZaIznos|2|110|Iznos|T" };
        grid.SumaryFieldFill(view);
        grid.SumEditBox(sumary);

        var xRac = new XRac();
        xRac.PropertyChanged += (s, e) => label.Text = xRac.Opis + ": " + xRac.Datum + " dospijeće " + xRac.Valuta + ", " + xRac.Iznos;
        grid.CurrentCellChanged += (s, e) =>
            {
            // CurrentRow is null when no cell is current, and a row still being added is skipped.
            var row = grid.CurrentRow == null ? null : grid.CurrentRow.DataBoundItem as DataRowView;
            // PropertyChanged fires only for fields that change, so the label is rebuilt once per
            // changed field.
            if (row != null && !row.IsNew) xRac.ConpleteField(ref xRac, row);
            };
        Application.Run(form);
        }
    }

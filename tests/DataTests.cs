/*
 * xUnit tests of Data.AddTableColumns, the domain types, Items, GetFieldType, and XRac's change
 * events and formatting. Parallel runs are switched off for the assembly because tests set the
 * static User.Op and the grid tests drive real windows by keystrokes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Threading;
using Altetro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTests
    {
    [Fact]
    public void AddTableColumnsBuildsTypedColumnsAfterExistingOnes()
        {
        // Set before the columns are built, since the OPER column's default is expected to be this
        // code.
        User.Op = "AB";
        var table = new DataTable();
        table.Columns.Add("Id", typeof(int));
        // Each spec gives a name, a type and an optional caption. A CONST= part sets a default
        // with its quotes removed, and a part after || sets an expression. A missing caption comes
        // from the name, so NAZIV gives Naziv.
        Data.AddTableColumns(table, new[] { "OPER |CHAR(2)|Operater", "Oznaka |CHAR(3):CONST=''HR'':", "DatRac |DATE|Datum",
            "Kolicina |DOUBLE|Količina", "Rb |SI|Rb", "Broj |INTEGER|Broj", "NAZIV |VARCHAR(40)", "Slika |BLOB|Slika",
            "Upisano |TIMESTAMP|Upisano", "Storno |BOOLEAN|Storno", "Ukupno |DOUBLE|Ukupno||Kolicina * 2" });
        Assert.Equal("Id", table.Columns[0].ColumnName);
        var types = new List<Type>();
        foreach (DataColumn c in table.Columns) types.Add(c.DataType);
        // There are twelve types: the existing Id plus one per spec, so new columns are appended
        // after it.
        Assert.Equal(new[] { typeof(int), typeof(string), typeof(string), typeof(DateTime), typeof(double), typeof(short), typeof(int),
            typeof(string), typeof(byte[]), typeof(DateTime), typeof(bool), typeof(double) }, types);
        // MaxLength comes from the length in parentheses.
        Assert.Equal(new[] { 2, 3, 40 }, new[] { table.Columns["OPER"].MaxLength, table.Columns["Oznaka"].MaxLength, table.Columns["NAZIV"].MaxLength });
        Assert.Equal("Operater", table.Columns["OPER"].Caption);
        Assert.Equal("Naziv", table.Columns["NAZIV"].Caption);
        Assert.Equal(Const.SmallDate, table.Columns["Upisano"].ExtendedProperties[Const.ExtPropTimeStamp]);
        // Only the TIMESTAMP column carries the SmallDate mark.
        Assert.Null(table.Columns["DatRac"].ExtendedProperties[Const.ExtPropTimeStamp]);
        DataRow row = table.NewRow();
        row["Kolicina"] = 2.5;
        // Only Kolicina is set; the other checked values come from defaults or the expression.
        table.Rows.Add(row);
        Assert.Equal("AB", row["OPER"]);
        Assert.Equal("HR", row["Oznaka"]);
        Assert.Equal((short)0, row["Rb"]);
        Assert.Equal(false, row["Storno"]);
        // Ukupno is computed by its expression: 2.5 * 2 = 5.0.
        Assert.Equal(5.0, row["Ukupno"]);
        }

    [Fact]
    public void UnknownTypeIsRefused()
        {
        // TEXT is not an accepted type name.
        Assert.Throws<ArgumentException>(() => Data.AddTableColumns(new DataTable(), new[] { "Naziv |TEXT|Naziv" }));
        }

    [Fact]
    public void DomainsGiveTypesAndLengths()
        {
        var table = new DataTable();
        // A spec with no type part takes its type and length from the domain name.
        Data.AddTableColumns(table, new[] { "Korisnik |vcKorisnik", "Valuta |vcOznVal", "Tablica |vcOznTablice", "Pib |niPibDavatelja", "Kanal |niSifraKanaldavatelj" });
        Assert.Equal(new[] { 20, 3, 3 }, new[] { table.Columns["Korisnik"].MaxLength, table.Columns["Valuta"].MaxLength, table.Columns["Tablica"].MaxLength });
        Assert.Equal(new[] { typeof(int), typeof(short) }, new[] { table.Columns["Pib"].DataType, table.Columns["Kanal"].DataType });
        }

    [Fact]
    public void ItemsHasTypedColumns()
        {
        var items = new Items();
        // Int16 codes match the SMALLINT columns that carry an Enum list.
        Assert.Equal(typeof(Int16), items.Columns["ItemCode"].DataType);
        Assert.Equal(100, items.Columns["Description"].MaxLength);
        }

    [Fact]
    public void GetFieldTypeMapsTypeNames()
        {
        // The map is keyed by type name; these three entries pin its values as they stand.
        var map = Data.GetFieldType();
        Assert.Equal("SINT", map["SMALLINT"]);
        Assert.Equal("NCHAR", map["VARCHAR"]);
        Assert.Equal("DOUBLE", map["BOOLEAN"]);
        }

    [Fact]
    public void XRacRaisesPropertyChangedOnlyOnRealChange()
        {
        var xRac = new XRac();
        int changes = 0;
        xRac.PropertyChanged += (s, e) => changes++;
        xRac.Naziv = "Tvrtka";
        // Setting the same value again raises nothing, so five sets give four events.
        xRac.Naziv = "Tvrtka";
        xRac.Ulica = "Ilica 1";
        xRac.Posta = "10000";
        xRac.Grad = "Zagreb";
        Assert.Equal(4, changes);
        // The address joins the parts as "Ulica, Posta - Grad".
        Assert.Equal("Ilica 1, 10000 - Zagreb", xRac.AdressLine());
        }

    [Fact]
    public void ConpleteFieldFillsFromRow()
        {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // Invariant culture fixes the expected text, and the old culture is restored in finally
        // even when an assertion fails.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
            {
            var table = new DataTable();
            Data.AddTableColumns(table, new[] { "DatRac |DATE", "ZaDatRac |DATE", "Opis |VARCHAR(50)", "ZaIznos |DOUBLE" });
            table.Rows.Add(new DateTime(2025, 1, 2, 9, 5, 7), new DateTime(2025, 2, 1), " Usluga ", 1234.5);
            var xRac = new XRac();
            int changes = 0;
            xRac.PropertyChanged += (s, e) => changes++;
            xRac.ConpleteField(ref xRac, table.DefaultView[0]);
            // Opis is trimmed and the hour has no leading zero. Iznos has two decimals without
            // grouping. The Prt forms use a two-digit year and a space as the group separator.
            Assert.Equal(new[] { "Usluga", "02.01.2025.", "9:05:07", "01.02.2025.", "1234.50", "02.01.25.", "01.02.25.", "1 234.50" },
                new[] { xRac.Opis, xRac.Datum, xRac.Vrijeme, xRac.Valuta, xRac.Iznos, xRac.PrtDatum, xRac.PrtValuta, xRac.PrtIznos });
            // Only three change events are raised, although eight properties get values.
            Assert.Equal(3, changes);
            }
        finally
            {
            Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

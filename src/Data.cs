/*
 * Builds typed DataTable columns from text specs of the form "name
 * |domain|caption|...|expression", and defines a combo-box item table built the same way.
 * AddTableColumns splits each spec and resolves the domain through the Domain dictionary, or uses
 * the domain as a type name when it isn't listed. It then takes a length from ":n" or "(n)" and a
 * default from "CONST=", and sets DataType, MaxLength, DefaultValue, Caption and Expression by the
 * parsed myFieldType. GetFieldType is a separate lookup that builds a fresh type-name map on each
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Altetro
    {
    /// <summary>
    /// This is used for combobox member in data grid and in theory can be used for combo box in general
    /// </summary>
    public class Items : DataTable
        {
        /// <summary>
        /// Column name with description
        /// </summary>
        public Items()
            {
            TableName = "Items";
            // ItemCode resolves SI to SMALLINT, giving an Int16 column captioned "Rb". Description
            // resolves VC to "VARCHAR(100)", giving a string column with MaxLength 100 captioned
            // "Opis".
            string[] Polje = { "ItemCode |SI|Rb", "Description |VC|Opis|100" };
            Data.AddTableColumns(this, Polje);
            }
        }
    public class Data
        {
        /// <summary>
        /// The aliases share values with their targets, so Enum.Parse of "INT" yields INTEGER and
        /// the switch needs no separate cases for them.
        /// </summary>
        public enum myFieldType
            {
            CHAR,
            DATE,
            DOUBLE,
            SMALLINT,
            INTEGER,
            VARCHAR,
            BLOB,
            TIMESTAMP,
            BOOLEAN,
            // Names that the domains use for the same types
            INT = INTEGER,
            SINT = SMALLINT,
            NCHAR = CHAR,
            NVARCHAR = VARCHAR
            }
        /// <summary>
        /// This method is distingveshing char(xx) and varchar(yy)
        /// </summary>
        /// <param name="Table">DataTable where to prepare columns as fields</param>
        /// <param name="Polje">string[] array of table fileds from context</param>
        public static void AddTableColumns(DataTable Table, string[] Polje)
            {
            // New columns are appended after any existing ones, so the spec at index i lands at
            // column i + startC.
            int startC = Table.Columns.Count; // iza stupac
            for (int i = 0; i < Polje.Length; i++)
                {
                string[] elem = Polje[i].Split('|');
                // DefiningColumn
                // string name 
                string name = elem[0].Trim();
                Table.Columns.Add(new DataColumn(name));
                DataColumn col = Table.Columns[i + startC];
                // type and default value ex VC|Small
                string domain = elem[1].Trim();
                string ftype = domain;
                // A domain missing from the dictionary is taken as the type text itself, such as
                // "INTEGER" or "CHAR(10)".
                if (Domain.ContainsKey(domain)) ftype = Domain[domain];
                // This is the length used when the type text gives none, so a bare CHAR or NCHAR
                // column gets MaxLength 1.
                string val = "1";
                // check preview type
                string stype = ftype;
                int x = ftype.IndexOf(':');
                // Text from the first ':' on is extra data; only the part before it names the
                // type, and a number right after the ':' is the length, as in "NCHAR:20".
                if (x > -1) stype = ftype.Substring(0, x); // cutoff after :
                // For "INT:T|Smpl=0" the text after ':' is not a number, so val stays "1". For
                // "NCHAR:300", val becomes "300".
                if (x > -1 && ushort.TryParse(ftype.Substring(x + 1), out ushort len)) val = len.ToString();
                // Check fieldlenght char(10)
                x = stype.IndexOf('(');
                // A bracketed length, as in "VARCHAR(100)", replaces val with what
                // Udf.BetwenString returns for the brackets, and stype keeps only the name before
                // '('.
                if (x > -1)
                    {
                    val = Udf.BetwenString(stype, "(", ")");
                    stype = stype.Substring(0, x); // cutoff
                    }
                string def = Const.Empty;
                // The default is read from eight characters past the start of the marker, with
                // Const.Escape replaced by Const.Empty, up to the next ':'. That ':' must exist,
                // or Substring(0, -1) throws.
                x = ftype.IndexOf("CONST=");
                if (x > -1)
                    {
                    string c = ftype.Substring(x + 8).Replace(Const.Escape, Const.Empty);
                    x = c.IndexOf(':');
                    def = c.Substring(0, x);
                    }
                // Enum.Parse here is case-sensitive and throws ArgumentException for a name that
                // is not a member, such as "DATETIME".
                myFieldType ft = (myFieldType)Enum.Parse(typeof(myFieldType), stype);
                switch (ft)
                    {
                    case myFieldType.CHAR:
                        // Convert.ToUInt16 throws unless val is a whole number from 0 to 65535.
                        // Only a bracketed length can break this, since the ':' path was checked
                        // by ushort.TryParse.
                        col.MaxLength = Convert.ToUInt16(val);
                        // A CHAR column named exactly OPER takes User.Op as its default,
                        // overriding any CONST= value.
                        if( name == "OPER")
                            {
                            def = User.Op;
                            }
                        col.DefaultValue = def;
                        break;
                    case myFieldType.DATE:
                        col.DataType = typeof(DateTime);
                        col.MaxLength = -1;
                        // DateTime.Now is read once, here, so every row added later defaults to
                        // the moment the column was built.
                        col.DefaultValue = DateTime.Now;
                        break;
                    case myFieldType.DOUBLE:
                        col.DataType = typeof(double);
                        col.DefaultValue = 0.0;
                        break;
                    case myFieldType.SMALLINT:
                        col.DataType = typeof(Int16);
                        col.DefaultValue = (Int16)0;
                        break;
                    case myFieldType.INTEGER:
                        col.DataType = typeof(Int32);
                        col.DefaultValue = 0;
                        break;
                    case myFieldType.VARCHAR:
                        col.MaxLength = Convert.ToUInt16(val);
                        col.DefaultValue = def;
                        break;
                    case myFieldType.BLOB:
                        col.DataType = typeof(byte[]);
                        break;
                    case myFieldType.TIMESTAMP:
                        col.DataType = typeof(DateTime);
                        col.DefaultValue = DateTime.Now;
                        // myGridView reads this mark: AddColumn shows such a column as a formatted
                        // text column rather than a DateColumn, and StyleFromTable gives it width
                        // 140 instead of 90.
                        col.ExtendedProperties.Add(Const.ExtPropTimeStamp, Const.SmallDate);
                        break;
                    case myFieldType.BOOLEAN:
                        col.DataType = typeof(bool);
                        col.DefaultValue = false;
                        break;
                    }
                // define Header text
                string label = name.Substring(0, 1) + name.ToLower().Substring(1);
                if (elem.Length > 2) label = elem[2].Trim(); // captiona
                // Without a third spec part, the caption is the name with only its first letter
                // left as is, so "ItemCode" shows as "Itemcode".
                col.Caption = label;
                //Sumary setting
                if (elem.Length > 4) col.Expression = elem[4].TrimStart();
                }
            }
        /// <summary>
        /// Keyed by the myFieldType names, several keys share a value: CHAR and VARCHAR both map to
        /// "NCHAR", and BOOLEAN maps to "DOUBLE".
        /// </summary>
        public static Hashtable GetFieldType()
            {
            var FldType = new Hashtable();
            FldType.Add("INTEGER", "INT");
            FldType.Add("DOUBLE", "DOUBLE");
            FldType.Add("SMALLINT", "SINT");
            FldType.Add("CHAR", "NCHAR");
            FldType.Add("VARCHAR", "NCHAR");
            FldType.Add("TIMESTAMP", "DATETIME");
            FldType.Add("DATE", "DATE");
            FldType.Add("BOOLEAN", "DOUBLE");
            return FldType;
            }
        /// <summary>
        /// Domains from main file (map from)
        /// </summary>
        public static Dictionary<string, string> Domain = new Dictionary<string, string>
            {
                {"SI", "SMALLINT"},
                {"VC", "VARCHAR(100)"},
                {"vcKorisnik", "VARCHAR:20"},
                {"vcLozinka", "NCHAR:20"},
                {"vcLozinkaTvrta", "NCHAR:4"},
                {"niKoefKapD", "SINT:T|Kqoll"},
                {"fKoefKapD", "DOUBLE:T|Kqoll"},
                {"niChk", "INT:T|Smpl=0"},
                {"niSum", "INT:T|Smpl=0"},
                {"niRb", "INT:T|Rbr=0"},
                {"niKolKapD", "INT:T|Ktyioll=0"},
                {"niKolKapR", "INT:T|Ktyolll=0"},
                {"niDanUPeriodu", "INT:T|BrDan=1"},
                {"niKoefKapR", "SINT:T|Ktoll"},
                {"fKoefKapR", "DOUBLE:T|Ktoll"},
                {"vcOznVal", "NCHAR:3"},
                {"fTecajKC", "DOUBLE:T|TeLzr=1"},
                {"vcOznTablice", "NVARCHAR:3"},
                {"vcOznVr", "NVARCHAR:3"},
                {"vcSifraDavatelja", "NCHAR:2"},
                {"vcNazivDavatelja", "NCHAR:300"},
                {"niSifraKanaldavatelj", "SINT"},
                {"vcNazivKanaldavatelj", "NCHAR:200"},
                {"niPibDavatelja", "INT"},
                {"vcUlicaDavatelja", "NCHAR:200"},
                {"vcMjestoDavatelja", "NCHAR:200"},
                {"vcPostaDavatelja", "NCHAR:5"},
                {"vcZupanijaDavatelja", "NCHAR:200"},
                };
        }
    }

/*
 * Reads an incoming e-invoice from an XDocument into an XRac record, a line-item DataView and a
 * tax DataView, and writes its embedded PDF attachment to disk. There are two entry points for two
 * document layouts. FinaXmlRacun reads the invoice element at the document root, while
 * MojErXmlRacun first walks through wrapper elements to reach an invoice element of the same name.
 * Both then run the same order of steps: header fields, payment, party, lines, taxes and
 * attachment. Every element name and namespace comes from values the constructor stores in fields,
 * so those fields must be set before either entry point runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Altetro
{
    public class ERacun
    {
        /// <summary>
        /// This record is filled by ReadLines with the first item's text, and its Broj names the
        /// saved PDF. The entry points write their header fields into their xRac argument, which is
        /// a different object unless the caller passes this one.
        /// </summary>
        public XRac xRac;
        /// <summary>
        /// Full path of the PDF written by the last SavePdf call. It is null when the invoice had
        /// no attachment or when the built name resolved outside the target folder.
        /// </summary>
        public string pdfPath;

        private Dictionary<string, string> jediniceMjere;

        private XNamespace nsMojEr;

        private XNamespace nsRacun;

        private XNamespace nsDokument;

        private XNamespace cac;

        private XNamespace cbc;

        private XNamespace nsExt1;

        private XNamespace nsExt2;

        private XNamespace nsExt3;

        private XNamespace nsExt4;

        private XNamespace nsExt5;

        private XNamespace nsExt6;

        private XNamespace nsExt7;

        private XNamespace nsExt8;

        private XNamespace nsExt9;

        private XNamespace nsExt10;

        private XNamespace nsExt11;

        private XNamespace nsExt12;

        private XElement templateElement;

        private XAttribute templateAttribute;

        public ERacun()
        {
            this.xRac = new XRac();
            // ReadLines searches these five pairs in reverse: a unit code found among the values
            // is stored as its key.
            this.jediniceMjere = new Dictionary<string, string>
            {
                {
                    a.d.쫇(),
                    a.d.쫝()
                },
                {
                    a.d.쬠(),
                    a.d.쫎()
                },
                {
                    a.d.쪷(),
                    a.d.쫼()
                },
                {
                    a.d.쬐(),
                    a.d.쬄()
                },
                {
                    a.d.쬨(),
                    a.d.쫒()
                }
            };
            // Every element lookup below is built from these namespaces. nsExt2 and nsExt8 come
            // from the same call, so they hold the same value.
            this.nsMojEr = a.d.쫰();
            this.nsRacun = a.d.쫭();
            this.nsDokument = a.d.쬛();
            this.cac = a.d.쪳();
            this.cbc = a.d.쬣();
            this.nsExt1 = a.d.쬝();
            this.nsExt2 = a.d.쪾();
            this.nsExt3 = a.d.쫚();
            this.nsExt4 = a.d.쫖();
            this.nsExt5 = a.d.쪲();
            this.nsExt6 = a.d.쬌();
            this.nsExt7 = a.d.쬉();
            this.nsExt8 = a.d.쪾();
            this.nsExt9 = a.d.쫲();
            this.nsExt10 = a.d.쫪();
            this.nsExt11 = a.d.쬭();
            this.nsExt12 = a.d.쬊();
            // A cbc-namespaced element carrying eight attributes plus text content.
            this.templateElement = new XElement(this.cbc + a.d.쪵(), new XAttribute(a.d.쫾(), a.d.쬂()), new XAttribute(a.d.쫕(), a.d.쬞()), new XAttribute(a.d.쬟(), a.d.쫍()), new XAttribute(a.d.쪯(), a.d.쫞()), new XAttribute(a.d.쫯(), a.d.쫫()), new XAttribute(a.d.쬩(), a.d.쬇()), new XAttribute(a.d.쫂(), a.d.쫠()), new XAttribute(a.d.쬚(), a.d.쫻()), a.d.쫘());
            this.templateAttribute = new XAttribute(a.d.쫀(), a.d.쬔());
        }

        /// <summary>
        /// The root, party, number, date and due-date elements are read without a null check, so a
        /// missing one throws to the caller. Payment and party errors are reported through
        /// Javi.Poruka and reading continues. Errors in lines, taxes or the PDF step are not caught
        /// here.
        /// </summary>
        public void FinaXmlRacun(XDocument xDoc, XRac xRac, DataView Racline, DataView Porez)
        {
            XElement racun = xDoc.Element(this.nsRacun + a.d.쫺());
            xRac.Oib = racun.Element(this.cac + a.d.쫨()).Element(this.cac + a.d.쫷()).Element(this.cbc + a.d.쫈()).Value;
            xRac.Broj = racun.Element(this.cbc + a.d.쫧()).Value;
            xRac.Datum = racun.Element(this.cbc + a.d.쫟()).Value;
            xRac.Valuta = racun.Element(this.cbc + a.d.쫄()).Value;
            string napomena = this.GetValue(racun.Element(this.cbc + a.d.쫏()), "");
            // The note is capped at 100 characters. A 150-character note keeps its first 100, and
            // a 99-character note is kept whole.
            if (napomena.Length < 100)
                xRac.Koment = napomena;
            else
                xRac.Koment = napomena.Substring(0, 100);
            this.ReadPayment(racun, xRac);
            this.ReadParty(racun, xRac);
            this.ReadLines(racun, Racline);
            this.ReadTaxes(racun, Porez);
            this.SavePdfFina(xDoc);
        }

        /// <summary>
        /// Returns the element's text, or rez when the element is missing, so optional elements can
        /// be read without a null check.
        /// </summary>
        private string GetValue(XElement XMLin, string rez = "")
        {
            string str = rez;
            if (XMLin != null)
                str = XMLin.Value;
            return str;
        }

        /// <summary>
        /// Returns Sub's text only when both Os and Sub exist; otherwise it returns rez.
        /// </summary>
        private string GetValue(XElement Os, XElement Sub, string rez = "")
        {
            if (Os == null)
                return rez;
            if (Sub != null)
                return Sub.Value;
            return rez;
        }

        private void ReadPayment(XElement Tag, XRac MyData)
        {
            try
            {
                XElement Racun = Tag.Element(this.cac + a.d.쫢());
                // A missing reference element gives a fixed default. The text is then split by
                // position: Mod takes characters 0 to 3 and Pob takes everything from index 5, so
                // index 4 is dropped. A 12-character value gives a 4-character Mod and a
                // 7-character Pob. Text of fewer than five characters throws and lands in the
                // catch.
                string poziv = this.GetValue(Racun.Element(this.cbc + a.d.쫸()), a.d.쬓());
                MyData.Mod = poziv.Substring(0, 4);
                MyData.Pob = poziv.Substring(5);
                MyData.Iban = Racun.Element(this.cac + a.d.쪿()).Element(this.cbc + a.d.쫧()).Value;
                // The description, tax total and monetary totals are optional; when one is
                // missing, the matching XRac value keeps what it held before.
                if (Racun.Element(this.cbc + a.d.쫁()) != null)
                    MyData.Opis = Racun.Element(this.cbc + a.d.쫁()).Value;
                if (Tag.Element(this.cac + a.d.쫮()) != null)
                    MyData.Porez = Tag.Element(this.cac + a.d.쫮()).Element(this.cbc + a.d.쫹()).Value;
                if (Tag.Element(this.cac + a.d.쬬()) != null)
                {
                    MyData.Osnovica = Tag.Element(this.cac + a.d.쬬()).Element(this.cbc + a.d.쫶()).Value;
                    MyData.Iznos = Tag.Element(this.cac + a.d.쬬()).Element(this.cbc + a.d.쫅()).Value;
                }
            }
            catch
            {
                // On any failure, such as a missing account element, a level-2 message is shown
                // and the remaining fields are skipped. Fields assigned before the failure keep
                // their new values.
                Javi.Poruka(2, a.d.쬕());
            }
        }

        /// <summary>
        /// Reads from the same party path that FinaXmlRacun takes the Oib from. Naziv, Ulica,
        /// Posta, Grad and Drzava are read in that order. The first missing element throws, the
        /// catch reports it, and the later fields stay unchanged.
        /// </summary>
        private void ReadParty(XElement Tag, XRac MyData)
        {
            try
            {
                XElement party = Tag.Element(this.cac + a.d.쫨()).Element(this.cac + a.d.쫷());
                MyData.Naziv = party.Element(this.cac + a.d.쪼()).Element(this.cbc + a.d.쫌()).Value;
                MyData.Ulica = party.Element(this.cac + a.d.쬙()).Element(this.cbc + a.d.쫤()).Value;
                MyData.Posta = party.Element(this.cac + a.d.쬙()).Element(this.cbc + a.d.쬢()).Value;
                MyData.Grad = party.Element(this.cac + a.d.쬙()).Element(this.cbc + a.d.쬋()).Value;
                MyData.Drzava = party.Element(this.cac + a.d.쬙()).Element(this.cac + a.d.쫞()).Element(this.cbc + a.d.쪵()).Value;
            }
            catch
            {
                Javi.Poruka(2, a.d.쫔());
            }
        }

        /// <summary>
        /// Adds one row to DVline for each item element, in document order, and commits each row
        /// with EndEdit. There is no catch, so a missing required element or text that fails to
        /// convert sends the exception to the caller, leaving the current row still pending.
        /// </summary>
        private void ReadLines(XElement Tag, DataView DVline)
        {
            foreach (XElement stavka in Tag.Elements(this.cac + a.d.쫵()))
            {
                XElement artikl = stavka.Element(this.cac + a.d.쫬());
                DataRowView row = DVline.AddNew();
                // The line number must be text that fits an Int16. A missing element gives an
                // empty string, which Convert.ToInt16 rejects.
                row[a.d.쬥()] = Convert.ToInt16(this.GetValue(stavka.Element(this.cbc + a.d.쫧()), ""));
                XElement xelement2 = stavka.Element(this.cac + a.d.쫬()).Element(this.cac + a.d.쫑());
                if (xelement2 != null)
                    row[a.d.쬈()] = xelement2.Element(this.cbc + a.d.쫧()).Value;
                XElement xelement3 = stavka.Element(this.cac + a.d.쫬()).Element(this.cac + a.d.쫽());
                if (xelement3 != null)
                    row[a.d.쬜()] = xelement3.Element(this.cbc + a.d.쫧()).Value;
                row[a.d.쫉()] = artikl.Element(this.cbc + a.d.쬧()).Value;
                XElement kolicina = stavka.Element(this.cbc + a.d.쫣());
                string jedinica = kolicina.Attribute(a.d.쫩()).Value;
                // The dictionary is searched by value: the unit attribute is matched against the
                // values and the matching key is stored. An unknown unit makes FirstOrDefault
                // return a default pair, whose Key is null.
                row[a.d.쬡()] = this.jediniceMjere.FirstOrDefault(par => par.Value == jedinica).Key;
                row[a.d.쫳()] = Convert.ToDouble(kolicina.Value.Replace(a.d.쫋(), a.d.쪻()));
                // DataView.Count includes the row just added. With an initially empty view, this
                // holds only for the first item, whose name then also becomes Opis of the xRac
                // field.
                if (DVline.Count == 1)
                    this.xRac.Opis = this.GetValue(stavka.Element(this.cac + a.d.쫬()).Element(this.cbc + a.d.쬧()), "");
                XElement xelement5 = stavka.Element(this.cac + a.d.쫬()).Element(this.cbc + a.d.쫙());
                if (xelement5 != null)
                    row[a.d.쪽()] = xelement5.Value;
                XElement xelement6 = stavka.Element(this.cac + a.d.쫬()).Element(this.cac + a.d.쪮());
                if (xelement6 != null)
                    row[a.d.쪹()] = xelement6.Element(this.cbc + a.d.쬧()).Value;
                // Only the inner element is optional; the outer one must be present or the chained
                // call throws.
                XElement xelement7 = stavka.Element(this.cac + a.d.쫴()).Element(this.cbc + a.d.쬪());
                if (xelement7 != null)
                    row[a.d.쫛()] = Convert.ToDouble(xelement7.Value.Replace(a.d.쫋(), a.d.쪻()));
                XElement xelement8 = stavka.Element(this.cac + a.d.쬤());
                if (xelement8 != null)
                {
                    XElement xelement9 = xelement8.Element(this.cbc + a.d.쪰());
                    if (xelement9 != null)
                        row[a.d.쫜()] = Convert.ToDouble(xelement9.Value.Replace(a.d.쫋(), a.d.쪻())) * 100.0;
                }
                // This element is required; a missing one throws.
                row[a.d.쫦()] = Convert.ToDouble(stavka.Element(this.cbc + a.d.쬎()).Value.Replace(a.d.쫋(), a.d.쪻()));
                row.EndEdit();
            }
        }

        /// <summary>
        /// For each subtotal, selects a row already in Porez through RowFilter and overwrites its
        /// two amount columns. Rows are never added here. At least one row must match, because
        /// Porez[0] on an empty view throws. The filter is cleared at the end, but an exception
        /// midway leaves the last filter set.
        /// </summary>
        private void ReadTaxes(XElement Tag, DataView Porez)
        {
            foreach (XElement subtotal in Tag.Element(this.cac + a.d.쫮()).Elements(this.cac + a.d.쬖()))
            {
                string s1 = subtotal.Element(this.cbc + a.d.쪸()).Value.Replace(a.d.쫋(), a.d.쪻());
                string s2 = subtotal.Element(this.cbc + a.d.쫹()).Value.Replace(a.d.쫋(), a.d.쪻());
                string PoreznaSifra = subtotal.Element(this.cac + a.d.쪱()).Element(this.cbc + a.d.쫧()).Value;
                double stopa = Convert.ToDouble(subtotal.Element(this.cac + a.d.쪱()).Element(this.cbc + a.d.쬍()).Value.Replace(a.d.쫋(), a.d.쪻()));
                Porez.RowFilter = a.d.쫆() + PoreznaSifra + a.d.쫡();
                // For this one tax code, the rate adds an extra filter condition. Rates 25, 13 and
                // 5 each map to their own text, and any other rate adds an empty one. The
                // comparison is exact, so a rate parsed as 13.0 matches but 12.99 does not.
                if (PoreznaSifra == a.d.쫿())
                {
                    string str = "";
                    if (stopa == 25.0)
                        str = a.d.쬀();
                    if (stopa == 13.0)
                        str = a.d.쬦();
                    if (stopa == 5.0)
                        str = a.d.쬏();
                    Porez.RowFilter = a.d.쫆() + PoreznaSifra + a.d.쪺() + str + a.d.쫡();
                }
                // When the filter matches more than one row, only the first row is updated.
                DataRowView dataRowView = Porez[0];
                dataRowView[a.d.쪸()] = Convert.ToDouble(s1);
                dataRowView[a.d.쫹()] = Convert.ToDouble(s2);
            }
            Porez.RowFilter = a.d.쬫();
        }

        /// <summary>
        /// Decodes the Base64 attachment and writes it into the current working directory, named
        /// from Broj plus a fixed suffix. With no attachment element, pdfPath becomes null and
        /// nothing is written. If the attachment element exists but its inner elements are missing,
        /// the call throws.
        /// </summary>
        private void SavePdfFina(XDocument XMLin)
        {
            XElement prilog = XMLin.Element(this.nsRacun + a.d.쫺()).Element(this.cac + a.d.쫐());
            if (prilog == null)
            {
                this.pdfPath = null;
                return;
            }
            byte[] bytes = Convert.FromBase64String(prilog.Element(this.cac + a.d.쪴()).Element(this.cbc + a.d.쫊()).Value);
            string dir = Directory.GetCurrentDirectory();
            this.pdfPath = dir + a.d.쬒() + this.xRac.Broj + a.d.쬆();
            // The reference is the same folder with Broj left out. A Broj holding a directory
            // separator resolves to another directory, so the write is skipped and pdfPath is
            // null.
            if (!StaysInFolder(this.pdfPath, dir + a.d.쬒() + a.d.쬆()))
            {
                this.pdfPath = null;
                return;
            }
            // File.WriteAllBytes replaces any existing file with the same name.
            File.WriteAllBytes(this.pdfPath, bytes);
        }

        /// <summary>
        /// Handles the wrapped layout. The Oib comes from an element outside the invoice with its
        /// first two characters dropped, so a 13-character value yields 11 characters. The invoice
        /// element sits three levels below the root.
        /// </summary>
        public void MojErXmlRacun(XDocument xDoc, XRac xRac, DataView Racline, DataView Porez)
        {
            xRac.Oib = xDoc.Element(this.nsMojEr + a.d.쬗()).Element(this.nsMojEr + a.d.쪶()).Element(this.nsMojEr + a.d.쫗()).Value.Substring(2);
            XElement racun = xDoc.Element(this.nsMojEr + a.d.쬗()).Element(this.nsMojEr + a.d.쬁()).Element(this.nsMojEr + a.d.쫥()).Element(this.nsRacun + a.d.쫺());
            xRac.Broj = racun.Element(this.cbc + a.d.쫧()).Value;
            xRac.Datum = racun.Element(this.cbc + a.d.쫟()).Value;
            string napomena = this.GetValue(racun.Element(this.cbc + a.d.쫏()), "");
            if (napomena.Length < 100)
                xRac.Koment = napomena;
            else
                xRac.Koment = napomena.Substring(0, 100);
            // Unlike the other layout, a payment failure ends the whole import, skipping party,
            // lines, taxes and the PDF.
            try
            {
                this.ReadPaymentMojEr(racun, xRac);
            }
            catch
            {
                Javi.Poruka(2, a.d.쫱());
                return;
            }
            this.ReadParty(racun, xRac);
            this.ReadLines(racun, Racline);
            this.ReadTaxes(racun, Porez);
            this.SavePdfMojEr(xDoc);
        }

        /// <summary>
        /// Has no catch of its own, so any missing required element throws to MojErXmlRacun. Valuta
        /// is read here instead of from the header, and Mod is taken whole rather than split. Pob
        /// is optional and left unchanged when absent. The description, tax total and monetary
        /// totals are required.
        /// </summary>
        private void ReadPaymentMojEr(XElement Tag, XRac MyData)
        {
            XElement Racun = Tag.Element(this.cac + a.d.쫢());
            MyData.Valuta = Racun.Element(this.cbc + a.d.쬑()).Value;
            MyData.Mod = this.GetValue(Racun.Element(this.cbc + a.d.쫸()), a.d.쬓());
            XElement pob = Racun.Element(this.cbc + a.d.쬅());
            if (pob != null)
                MyData.Pob = pob.Value;
            MyData.Iban = Racun.Element(this.cac + a.d.쪿()).Element(this.cbc + a.d.쫧()).Value;
            MyData.Opis = Racun.Element(this.cbc + a.d.쫁()).Value;
            MyData.Porez = Tag.Element(this.cac + a.d.쫮()).Element(this.cbc + a.d.쫹()).Value;
            MyData.Osnovica = Tag.Element(this.cac + a.d.쬬()).Element(this.cbc + a.d.쫶()).Value;
            MyData.Iznos = Tag.Element(this.cac + a.d.쬬()).Element(this.cbc + a.d.쫅()).Value;
        }

        private void SavePdfMojEr(XDocument XMLin)
        {
            // Built from the same call as cbc, so it is the same namespace.
            XNamespace ds = a.d.쬣();
            byte[] bytes = null;
            XElement prilog = XMLin.Element(this.nsMojEr + a.d.쬗()).Element(this.nsMojEr + a.d.쬁()).Element(this.nsMojEr + a.d.쬘())?.Element(this.nsDokument + a.d.쬃())?.Element(this.cac + a.d.쪴())?.Element(ds + a.d.쫊());
            // A missing attachment, or a missing element around it, leaves bytes null, which clears
            // pdfPath below.
            if (prilog != null)
                bytes = Convert.FromBase64String(prilog.Value);
            if (bytes == null)
            {
                this.pdfPath = null;
                return;
            }
            // Here the file goes into the folder returned by Udf.GetArhivaDir rather than the
            // working directory.
            string dir = Udf.GetArhivaDir(a.d.쫓());
            this.pdfPath = dir + a.d.쫝쫇() + this.xRac.Broj + a.d.쬆();
            // The reference below gets the same replacement, so both paths are compared in the
            // same form.
            this.pdfPath = this.pdfPath.Replace(a.d.쫝쫝(), a.d.쫝쬠());
            string reference = (dir + a.d.쫝쫇() + a.d.쬆()).Replace(a.d.쫝쫝(), a.d.쫝쬠());
            if (!StaysInFolder(this.pdfPath, reference))
            {
                this.pdfPath = null;
                return;
            }
            File.WriteAllBytes(this.pdfPath, bytes);
        }

        /// <summary>
        /// Resolves both paths to full form and compares only their directory parts, ignoring case.
        /// A name that lands in a subfolder returns false. Parent steps that lead back into the
        /// same folder still return true.
        /// </summary>
        private static bool StaysInFolder(string path, string reference)
        {
            string target = Path.GetDirectoryName(Path.GetFullPath(path));
            string folder = Path.GetDirectoryName(Path.GetFullPath(reference));
            return string.Equals(target, folder, StringComparison.OrdinalIgnoreCase);
        }
    }
}

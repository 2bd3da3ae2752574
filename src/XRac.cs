/*
 * Holds the header, party and payment data of one invoice as strings. Properties with backing
 * fields raise PropertyChanged only when their value actually changes; the remaining public fields
 * change without notice. Amount fields start as the text of decimal zero. ConpleteField fills
 * dates, time and amounts of an XRac from a data row, and AdressLine joins the address parts into
 * one line.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;

namespace Altetro
{
    public class XRac : INotifyPropertyChanged
    {
        public int TipDostave;
        public string Sub = "";
        private string naziv = "";
        private string ulica = "";
        private string posta = "";
        private string grad = "";
        private string oib = "";
        /// <summary>
        /// broj, datum, valuta and iznos are public, so writing them directly bypasses the change
        /// notification of their properties.
        /// </summary>
        public string broj = "";
        public string datum = "";
        public string valuta = "";
        /// <summary>
        /// 0m.ToString() gives the text "0".
        /// </summary>
        public string iznos = 0m.ToString();
        public string Drzava = "";
        public string Osoba = "";
        public string Mail = "";
        public string Vrijeme = "";
        public string Opis = "";
        public string Osnovica = 0m.ToString();
        public string Porez = 0m.ToString();
        private string koment = "";
        private string mod = 0m.ToString();
        private string pob = "";
        public string Namjena = "";
        public string Iban = "";
        public string PrtDatum = "";
        public string PrtValuta = "";
        public string PrtRabat = 0m.ToString();
        public string PrtIznos = 0m.ToString();
        public string VirIznos = 0m.ToString();
        public string PdfPath = "";
        public string AdresaDostave = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public string Naziv
        {
            get
            {
                return this.naziv;
            }
            set
            {
                // An equal value returns early, so assigning the same text raises no event; every
                // setter below follows this rule.
                if (value == this.naziv)
                    return;
                this.naziv = value;
                // By the INotifyPropertyChanged convention, an empty name means all properties may
                // have changed, so bound views refresh every property.
                this.OnPropertyChanged("");
            }
        }

        public string Ulica
        {
            get
            {
                return this.ulica;
            }
            set
            {
                if (value == this.ulica)
                    return;
                this.ulica = value;
                this.OnPropertyChanged("");
            }
        }

        public string Posta
        {
            get
            {
                return this.posta;
            }
            set
            {
                if (value == this.posta)
                    return;
                this.posta = value;
                this.OnPropertyChanged("");
            }
        }

        public string Grad
        {
            get
            {
                return this.grad;
            }
            set
            {
                if (value == this.grad)
                    return;
                this.grad = value;
                this.OnPropertyChanged("");
            }
        }

        public string Oib
        {
            get
            {
                return this.oib;
            }
            set
            {
                if (value == this.oib)
                    return;
                this.oib = value;
                this.OnPropertyChanged("");
            }
        }

        public string Broj
        {
            get
            {
                return this.broj;
            }
            set
            {
                if (value == this.broj)
                    return;
                this.broj = value;
                this.OnPropertyChanged("");
            }
        }

        public string Datum
        {
            get
            {
                return this.datum;
            }
            set
            {
                if (value == this.datum)
                    return;
                this.datum = value;
                this.OnPropertyChanged("");
            }
        }

        public string Valuta
        {
            get
            {
                return this.valuta;
            }
            set
            {
                if (value == this.valuta)
                    return;
                this.valuta = value;
                this.OnPropertyChanged("");
            }
        }

        public string Iznos
        {
            get
            {
                return this.iznos;
            }
            set
            {
                if (value == this.iznos)
                    return;
                this.iznos = value;
                this.OnPropertyChanged("");
            }
        }

        public string Mod
        {
            get
            {
                return this.mod;
            }
            set
            {
                if (value == this.mod)
                    return;
                this.mod = value;
                this.OnPropertyChanged("");
            }
        }

        public string Pob
        {
            get
            {
                return this.pob;
            }
            set
            {
                if (value == this.pob)
                    return;
                this.pob = value;
                this.OnPropertyChanged("");
            }
        }

        public string Koment
        {
            get
            {
                return this.koment;
            }
            set
            {
                if (value == this.koment)
                    return;
                this.koment = value;
                this.OnPropertyChanged("");
            }
        }

        private void OnPropertyChanged(string propertyName = "")
        {
            // Does nothing when no handler is attached. Otherwise the handlers run synchronously
            // with this object as sender.
            if (this.PropertyChanged == null)
                return;
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Joins Ulica, a comma, Posta, a dash and Grad; with A, B and C the result is "A, B - C".
        /// Empty parts still keep their separators.
        /// </summary>
        public string AdressLine()
        {
            return this.Ulica + ", " + this.Posta + " - " + this.Grad;
        }

        /// <summary>
        /// Writes into the XRac passed by ref, not into this instance unless the caller passes this
        /// same object. DatRac and ZaDatRac must hold values that Convert.ToDateTime accepts; a
        /// DBNull makes it throw an InvalidCastException.
        /// </summary>
        public void ConpleteField(ref XRac xRac, DataRowView drv)
        {
            DateTime datRac = Convert.ToDateTime(drv["DatRac"]);
            DateTime zaDatRac = Convert.ToDateTime(drv["ZaDatRac"]);
            xRac.Opis = drv["Opis"].ToString().Trim();
            // Full dates use day, month and a four-digit year, each followed by a dot. The Prt
            // variants below use a two-digit year, and the time is 24-hour with no leading zero on
            // the hour.
            xRac.Datum = datRac.ToString("dd.MM.yyyy.");
            xRac.Vrijeme = datRac.ToString("H:mm:ss");
            xRac.Valuta = zaDatRac.ToString("dd.MM.yyyy.");
            // Iznos and PrtIznos come from the same column but are formatted differently: Iznos
            // through Udf.NumPointSep, PrtIznos through the spaced pattern below.
            xRac.Iznos = Udf.NumPointSep(drv["ZaIznos"]);
            xRac.PrtDatum = datRac.ToString("dd.MM.yy.");
            xRac.PrtValuta = zaDatRac.ToString("dd.MM.yy.");
            // The group separator is a space, so 1234567.5 prints as "1 234 567.50".
            var nf = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            nf.NumberGroupSeparator = " ";
            xRac.PrtIznos = Convert.ToDouble(drv["ZaIznos"]).ToString("#,##0.00", nf);
        }
    }
}

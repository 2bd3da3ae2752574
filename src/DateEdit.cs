using System;
using System.Globalization;
using System.Windows.Forms;

namespace Altetro
    {
    /// <summary>
    /// Text box for entering a date; Value reads the typed text and shows a set date
    /// </summary>
    public class DateEdit : TextBox
        {
        DateTime value = DateTime.Today;
        protected string format = "dd.MM.yyyy";
        public DateTime Value
            {
            get
                {
                DateTime d;
                if (DateTime.TryParseExact(Text.Trim(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParse(Text, out d)) value = d;
                return value;
                }
            set
                {
                this.value = value;
                Text = value.ToString(format, CultureInfo.InvariantCulture);
                }
            }
        }
    /// <summary>
    /// Date entry with time; Format shows and reads Value
    /// </summary>
    public class DateTimeEdit : DateEdit
        {
        public string Format
            {
            get { return format; }
            set { format = value; }
            }
        }
    }

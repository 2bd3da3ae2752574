using System.Windows.Forms;

namespace Altetro
    {
    /// <summary>
    /// Text box that shows a double Value with two decimals
    /// </summary>
    public class NumEdit : TextBox
        {
        double value;
        public double Value
            {
            get { return value; }
            set
                {
                this.value = value;
                Text = value.ToString("N2");
                }
            }
        }
    }

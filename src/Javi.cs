using System.Windows.Forms;

namespace Altetro
    {
    /// <summary>
    /// Messages to the user
    /// </summary>
    public static class Javi
        {
        /// <summary>
        /// Shows text; kind 0 information, 1 warning, 2 error
        /// </summary>
        public static void Poruka(int kind, string text)
            {
            MessageBoxIcon icon = MessageBoxIcon.Information;
            if (kind == 1) icon = MessageBoxIcon.Warning;
            if (kind == 2) icon = MessageBoxIcon.Error;
            MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, icon);
            }
        }
    }

/*
 * Wraps one DataTable, with a fixed table name and fifteen columns, that is created in the
 * constructor.
 */
using System.Data;
using System.Reflection;

namespace Altetro
{
    [Obfuscation(Exclude = true)]
    public class VRacline
    {
        /// <summary>
        /// The table is public and can be reassigned; each instance starts with its own new table.
        /// </summary>
        public DataTable Table;

        public VRacline()
        {
            Table = new DataTable(a.d.쫝쬝());
            string[] columnNames =    { a.d.쫝쪾(), a.d.쫝쫚(), a.d.쫝쫖(), a.d.쫝쪲(),
                                           a.d.쫝쬌(), a.d.쫝쬉(), a.d.쫝쫲(), a.d.쫝쫪(), a.d.쫝쬭(), a.d.쫝쬊(), a.d.쫝쪵(),
                                           a.d.쫝쫾(), a.d.쫝쬂(), a.d.쫝쫕(), a.d.쫝쬞()};
            Data.AddTableColumns(Table, columnNames);
        }
    }
}

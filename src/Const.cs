namespace Altetro
    {
    /// <summary>
    /// Shared constants of the tables and grids
    /// </summary>
    public static class Const
        {
        public const string Empty = "";
        /// <summary>
        /// Quote removed from a CONST= default
        /// </summary>
        public const string Escape = "'";
        /// <summary>
        /// Keys of DataColumn.ExtendedProperties
        /// </summary>
        public const string ExtPropTimeStamp = "TimeStamp";
        public const string ExtPropEnum = "Enum";
        /// <summary>
        /// Mark stored under ExtPropTimeStamp for TIMESTAMP columns
        /// </summary>
        public const string SmallDate = "SmallDate";
        /// <summary>
        /// Standard date and time format, e.g. 31.12.2024 23:59:59
        /// </summary>
        public const string StdDateFormat = "dd.MM.yyyy HH:mm:ss";
        }
    }

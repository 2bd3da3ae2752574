namespace Altetro
    {
    /// <summary>
    /// Current user, set by the host program
    /// </summary>
    public static class User
        {
        /// <summary>
        /// Operator code, default of OPER columns
        /// </summary>
        public static string Op = Const.Empty;
        }
    }

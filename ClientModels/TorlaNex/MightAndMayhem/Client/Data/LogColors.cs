namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Contains methods for wrapping text with colors used in battle log entries.
    /// None of the actual color codes will be typed out in code, they will always use these methods.
    /// </summary>
    public static class LogColors
    {
        /// <summary>
        /// Colours are RRGGBBAA hex in rich-text colour tags, so the trailing ff means fully
        /// opaque.
        /// </summary>
        public static string Player { get { return "<color=#99ccffff>"; } }
        public static string Title { get { return "<color=#ccffccff>"; } }
        public static string Enemy { get { return "<color=#ffccccff>"; } }
        public static string purple { get { return "<color=#cc99ffff>"; } }
        /// <summary>
        /// This only closes a colour tag and opens no colour of its own.
        /// </summary>
        public static string Normal { get { return "</color>"; } }


        /// <summary>
        /// Each colour wrapper adds one opening tag and one closing tag, and WrapNormal adds none, which keeps tags balanced.
        /// </summary>
        public static string WrapPlayer(string text) { return string.Format("{0}{1}{2}", Player, text, Normal); }
        public static string WrapTitle(string text) { return string.Format("{0}{1}{2}", Title, text, Normal); }
        public static string WrapEnemy(string text) { return string.Format("{0}{1}{2}", Enemy, text, Normal); }
        public static string WrapNormal(string text) { return string.Format("{0}", text); }
    }
}

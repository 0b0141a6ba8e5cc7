namespace Competitive
{
    /// <summary>
    /// Program-wide flags; static fields, so the values are shared across the whole process.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Starts false; StageScriptPatch.StartGame resets it at each match start.
        /// </summary>
        public static bool IsInvalid = false;
        public static bool IsOutdated = false;
    }
}

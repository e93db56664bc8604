namespace EpicTale
{
    /// <summary>
    /// The string table under the game's namespace name; it reads the same table as the global
    /// Translation.
    /// </summary>
    public static class Translation
    {
        /// <summary>The text of string ID in the current language.</summary>
        public static string GetStr(int iStrID)
        {
            return global::Translation.GetStr(iStrID);
        }
    }
}

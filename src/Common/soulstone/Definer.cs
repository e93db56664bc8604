namespace Common.soulstone
{
    /// <summary>
    /// Soul stone definitions shared with the server.
    /// </summary>
    public static class Definer
    {
        /// <summary>How an option's value reads: a flat number, or a percent (ValueType 2, as the soul stone popups test).</summary>
        public enum NumberType
        {
            Normal = 1,
            Percent = 2,
        }
    }
}

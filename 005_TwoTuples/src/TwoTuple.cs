namespace TwoTuples
{
    /// <summary>
    /// Two tuple class, a pair of strings
    /// </summary>
    public class TwoTuple
    {
        /// <summary>
        /// parameterless constructor for 2tuple
        /// </summary>
        public TwoTuple()
        {
            // Both items start null, not empty strings, so callers reading Item1 or Item2 before
            // setting them must handle null.
            Item1 = null;
            Item2 = null;
        }
        /// <summary>
        /// constructor for 2tuple
        /// </summary>
        /// <param name="in_Item1">string item 1</param>
        /// <param name="in_Item2">string item 2</param>
        public TwoTuple(string in_Item1, string in_Item2)
        {
            // Values are stored as given with no null or empty check; either may be null.
            Item1 = in_Item1;
            Item2 = in_Item2;
        }
        /// <summary>
        /// first item
        /// </summary>
        public string Item1 { get; set; }
        /// <summary>
        /// second item
        /// </summary>
        public string Item2 { get; set; }
    };
}

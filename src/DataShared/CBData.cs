namespace DataShared
{
    /// <summary>
    /// A combo or check box item: the text shown and the value behind it.
    /// </summary>
    public class CBData
    {
        public CBData(string display, string value)
        {
            Display = display;
            Value = value;
        }

        public string Display { get; set; }
        public string Value { get; set; }
    }
}

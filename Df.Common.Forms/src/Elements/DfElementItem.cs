namespace Df.Common.Forms
{
    /// <summary>
    /// An item of a drop-down: its value and the text shown.
    /// </summary>
    public class DfElementItem
    {
        public string Value { get; set; }
        public string Text { get; set; }
    }
}

namespace Df.Common.Forms
{
    /// <summary>
    /// A number field with its bounds.
    /// </summary>
    public class DfNumber : DfBaseElement
    {
        public string Value { get; set; }
        public string PlaceHolder { get; set; }
        public int MinVal { get; set; }
        public int MaxVal { get; set; }
    }
}

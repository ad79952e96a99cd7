namespace Df.Common.Forms
{
    /// <summary>
    /// A single-line text field.
    /// </summary>
    public class DfTextBox : DfBaseElement
    {
        public string Value { get; set; }
        public string PlaceHolder { get; set; }
    }
}

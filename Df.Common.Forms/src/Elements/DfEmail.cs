namespace Df.Common.Forms
{
    /// <summary>
    /// An e-mail address field.
    /// </summary>
    public class DfEmail : DfBaseElement
    {
        public string Value { get; set; }
        public string PlaceHolder { get; set; }
    }
}

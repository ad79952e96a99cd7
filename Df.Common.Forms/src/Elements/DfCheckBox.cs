namespace Df.Common.Forms
{
    /// <summary>
    /// A check box.
    /// </summary>
    public class DfCheckBox : DfBaseElement
    {
        public bool Value { get; set; }
    }
}

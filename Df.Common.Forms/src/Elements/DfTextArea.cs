namespace Df.Common.Forms
{
    /// <summary>
    /// A multi-line text field.
    /// </summary>
    public class DfTextArea : DfBaseElement
    {
    }
}

namespace Df.Common.Forms
{
    /// <summary>
    /// A signature field.
    /// </summary>
    public class DfSignature : DfBaseElement
    {
    }
}

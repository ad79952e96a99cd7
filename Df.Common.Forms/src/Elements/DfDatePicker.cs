namespace Df.Common.Forms
{
    /// <summary>
    /// A date field.
    /// </summary>
    public class DfDatePicker : DfBaseElement
    {
    }
}

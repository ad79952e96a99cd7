namespace Df.Common.Forms
{
    /// <summary>
    /// An item of a check-box list, and whether it is checked.
    /// </summary>
    public class DfSelectedItem : DfElementItem
    {
        public bool Selected { get; set; }
    }
}

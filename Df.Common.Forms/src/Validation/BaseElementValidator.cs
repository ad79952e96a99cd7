namespace Df.Common.Forms.Validation
{
    /// <summary>
    /// A validation of an element: its kind, and whether the editor checked it.
    /// </summary>
    public class BaseElementValidator
    {
        public BaseElementValidator(ElementValidationType type)
        {
            Type = type;
        }

        public ElementValidationType Type { get; set; }
        public bool IsChecked { get; set; }
    }
}

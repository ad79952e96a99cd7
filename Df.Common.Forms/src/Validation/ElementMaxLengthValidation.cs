/*
 * Marks an element's validator as a maximum-length check; it carries no length value itself.
 */
namespace Df.Common.Forms.Validation
{
    /// <summary>
    /// The maximum-length validation.
    /// </summary>
    public class ElementMaxLengthValidation : BaseElementValidator
    {
        public ElementMaxLengthValidation() : base(ElementValidationType.MaxLength)
        {
        }
    }
}

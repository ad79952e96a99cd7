using System.Collections.Generic;
using Df.Common.Forms.Validation;

namespace Df.Common.Forms
{
    /// <summary>
    /// Editor model of an element: its texts, the validators it offers and the one selected.
    /// ToObject builds the element.
    /// </summary>
    public abstract class BaseElementViewModel
    {
        public string Title { get; set; }
        public string HelpText { get; set; }
        public List<BaseElementValidator> ElementValidators { get; set; } = new List<BaseElementValidator>();
        public int SelectedValidationId { get; set; }
        public IEnumerable<DfElementItem> Validations { get; set; }

        public abstract object ToObject();
    }
}

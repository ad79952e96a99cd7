/*
 * Builds the editing model for a text area and turns it back into a DfTextArea. The Required
 * validation is kept apart as the IsRequired flag, while the other validators sit in
 * ElementValidators, seeded with None and MaxLength. When loading an existing DfTextArea, its
 * stored validators replace the seeded ones of the same type. ToObject then puts Required first,
 * followed by every checked validator.
 */
using Df.Common.Forms.Validation;
using System.Collections.Generic;
using System.Linq;

namespace Df.Common.Forms
{
    public class CreateEditTextAreaViewModel : BaseElementViewModel
    {
        private bool _isRequired;

        public bool IsRequired
        {
            get { return _isRequired; }
            set { _isRequired = value; }
        }

        public CreateEditTextAreaViewModel()
        {
            SeedSupportedValidation();
        }

        public CreateEditTextAreaViewModel(DfTextArea textArea)
        {
            Title = textArea.Title;
            HelpText = textArea.HelpText;
            IsRequired = textArea.Validations.Any(x => x.Type == ElementValidationType.Required);
            // First throws if the text area has no validation other than Required, so an element
            // to load needs at least one such validation.
            SelectedValidationId = (int) textArea.Validations.First(x => x.Type != ElementValidationType.Required).Type;
            SeedSupportedValidation();

            // Each stored validator replaces the seeded one of the same type at the same index,
            // which keeps the seeded order and the stored settings. A stored type with no seeded
            // counterpart makes Single throw.
            foreach (var item in textArea.Validations.Where(x => x.Type != ElementValidationType.Required))
            {
                var validator =
                    ElementValidators.Single(x => x.Type == item.Type);
                var index = ElementValidators.IndexOf(validator);
                validator = item;
                ElementValidators.RemoveAt(index);
                ElementValidators.Insert(index, validator);
            }

        }

        private void SeedSupportedValidation()
        {
            var supportedValidationTypes = 
                new List<BaseElementValidator>()
                {
                    new BaseElementValidator(ElementValidationType.None),
                    new ElementMaxLengthValidation()
                };

            ElementValidators.AddRange(supportedValidationTypes);
            // Builds the choice list from the seeded types: Value is the enum's integer as text,
            // Text its name. Select is deferred, so the list is enumerated only when read.
            Validations = supportedValidationTypes.Select(p => new DfElementItem() { Value = ((int)p.Type).ToString(), Text = p.Type.ToString()});
        }

        public override object ToObject()
        {
            var validations = new List<BaseElementValidator>();

            // Required is not among the seeded validators, so it is added here from the flag and
            // always comes before the checked ones.
            if (IsRequired)
            {
                validations.Add(new BaseElementValidator(ElementValidationType.Required) {IsChecked = true});
            }

            validations.AddRange(ElementValidators.Where(x => x.IsChecked).ToList());

            var element = new DfTextArea() { Title = Title, HelpText = HelpText};
            element.Validations.AddRange(validations);
            return element;
        }
    }
}

/*
 * Builds the editing model for a checkbox element and turns it back into a DfCheckBox. The
 * parameterless constructor seeds one None validator that starts checked. The constructor that
 * takes a DfCheckBox copies only Title and HelpText and seeds nothing here, so ToObject on it
 * copies whatever ElementValidators already holds.
 */
using System.Collections.Generic;
using System.Linq;
using Df.Common.Forms.Validation;

namespace Df.Common.Forms
{
    public class CreateEditCheckBoxViewModel : BaseElementViewModel
    {
        public CreateEditCheckBoxViewModel()
        {
            SeedSupportedValidation();
        }

        public CreateEditCheckBoxViewModel(DfCheckBox checkBox)
        {
            Title = checkBox.Title;
            HelpText = checkBox.HelpText;
        }

        private void SeedSupportedValidation()
        {
            var supportedValidationTypes =
                new List<BaseElementValidator>()
                {
                    new BaseElementValidator(ElementValidationType.None) {IsChecked = true},
                };

            ElementValidators.AddRange(supportedValidationTypes);
        }

        public override object ToObject()
        {
            var validations = new List<BaseElementValidator>();

            // Only checked validators reach the element, so a new checkbox carries the None
            // validation unless the editor unchecks it.
            validations.AddRange(ElementValidators.Where(x => x.IsChecked).ToList());

            var element = new DfCheckBox() { Title = Title, HelpText = HelpText };
            element.Validations.AddRange(validations);
            return element;
        }
    }
}

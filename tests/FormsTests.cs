/*
 * Checks the JSON converters for form elements and whole forms, and the editor view models for
 * text areas and check boxes. Each serialized element carries a "Type" tag naming its concrete
 * class, and reading uses that tag to rebuild the right subclass, including sections nested inside
 * sections. An unknown tag is read as a plain DfBaseElement that still keeps the shared fields.
 * The editors can start empty or from a stored element, and ToObject turns them back into an
 * element.
 */
using System.Collections.Generic;
using System.Linq;
using Df.Common.Forms;
using Df.Common.Forms.Validation;
using Newtonsoft.Json;
using Xunit;

namespace Df.Tests
{
    public class FormsTests
    {
        [Fact]
        public void ElementConverter_WritesEveryKindTagged_AndReadsItBack()
        {
            var textBox = new DfTextBox { Name = "name", Title = "Name", Value = "Ann", PlaceHolder = "your name" };
            // AccessRole maps a role name to an AccessMode, written as the enum name, so this
            // entry appears as "admin":"Edit".
            textBox.AccessRole["admin"] = AccessMode.Edit;
            // A validator is written as just its type name and IsChecked, as the exact fragment
            // checked below shows.
            textBox.Validations.Add(new BaseElementValidator(ElementValidationType.Required) { IsChecked = true });
            var inner = new DfSection { Name = "inner" };
            inner.Elements.Add(new DfTextArea { Title = "Notes" });
            var section = new DfSection { Name = "outer" };
            section.Elements.AddRange(new DfBaseElement[]
            {
                textBox,
                new DfNumber { Value = "5", MinVal = 1, MaxVal = 9 },
                new DfEmail { Value = "ann@example.org" },
                new DfCheckBox { Value = true },
                new DfDropDown { Items = new List<DfElementItem> { new DfElementItem { Value = "1", Text = "One" } } },
                new DfCheckBoxList { Items = new List<DfSelectedItem> { new DfSelectedItem { Value = "2", Text = "Two", Selected = true } } },
                inner, new DfDatePicker(), new DfSignature()
            });

            // The list is typed by the base class, so only the tag can tell the reader which
            // subclass each element was.
            var json = JsonConvert.SerializeObject(new List<DfBaseElement> { section });
            Assert.Contains("\"Type\":\"DfTextBox\"", json);
            Assert.Contains("\"admin\":\"Edit\"", json);
            Assert.Contains("{\"Type\":\"Required\",\"IsChecked\":true}", json);

            var read = (DfSection)JsonConvert.DeserializeObject<List<DfBaseElement>>(json).Single();
            // Element order is kept, and the nested section comes back as a DfSection rather than
            // a base element.
            Assert.Equal(new[] { "DfTextBox", "DfNumber", "DfEmail", "DfCheckBox", "DfDropDown", "DfCheckBoxList", "DfSection", "DfDatePicker", "DfSignature" },
                read.Elements.Select(e => e.GetType().Name));
            var readTextBox = (DfTextBox)read.Elements[0];
            Assert.Equal(("name", "Name", "Ann", "your name"), (readTextBox.Name, readTextBox.Title, readTextBox.Value, readTextBox.PlaceHolder));
            Assert.Equal(AccessMode.Edit, readTextBox.AccessRole["admin"]);
            Assert.True(readTextBox.Validations.Single(v => v.Type == ElementValidationType.Required).IsChecked);
            var number = (DfNumber)read.Elements[1];
            // DfNumber keeps its Value as a string while MinVal and MaxVal stay numeric.
            Assert.Equal(("5", 1, 9), (number.Value, number.MinVal, number.MaxVal));
            Assert.Equal("ann@example.org", ((DfEmail)read.Elements[2]).Value);
            Assert.True(((DfCheckBox)read.Elements[3]).Value);
            Assert.Equal("One", ((DfDropDown)read.Elements[4]).Items.Single().Text);
            Assert.True(((DfCheckBoxList)read.Elements[5]).Items.Single().Selected);
            Assert.Equal("Notes", ((DfSection)read.Elements[6]).Elements.OfType<DfTextArea>().Single().Title);

            // "DfSlider" names no known class, so the reader falls back to DfBaseElement and still
            // fills Name from the shared fields.
            var unknown = JsonConvert.DeserializeObject<DfBaseElement>("{\"Type\":\"DfSlider\",\"Name\":\"level\",\"Step\":2}");
            Assert.Equal(typeof(DfBaseElement), unknown.GetType());
            Assert.Equal("level", unknown.Name);
        }

        [Fact]
        public void FormConverter_WritesAFormAndReadsItBack()
        {
            var form = new DForm { Id = 3, RefEntityName = "Customer", RefEntityId = 4, JsonElements = "[]" };
            form.Elements.Add(new DfTextBox { Name = "name", Value = "Ann" });
            form.AccessRole["admin"] = AccessMode.Read;

            var json = JsonConvert.SerializeObject(form);
            // The form's Elements are written as a nested array of tagged elements, separate from
            // the JsonElements string, which round-trips unchanged.
            Assert.Contains("\"Elements\":[{\"Type\":\"DfTextBox\"", json);

            var read = JsonConvert.DeserializeObject<DForm>(json);
            Assert.Equal((3, "Customer", 4, "[]"), (read.Id, read.RefEntityName, read.RefEntityId, read.JsonElements));
            Assert.Equal("Ann", ((DfTextBox)read.Elements.Single()).Value);
            Assert.Equal(AccessMode.Read, read.AccessRole["admin"]);
        }

        [Fact]
        public void TextAreaEditor_OffersValidators_LoadsATextArea_AndPutsRequiredFirst()
        {
            var fresh = new CreateEditTextAreaViewModel();
            // A fresh text area editor offers validators as value and text pairs, the value being
            // the enum's number as text, so None is "0" and MaxLength is "2".
            Assert.Equal(new[] { ("0", "None"), ("2", "MaxLength") }, fresh.Validations.Select(v => (v.Value, v.Text)));

            var stored = new DfTextArea { Title = "Notes", HelpText = "Say more" };
            stored.Validations.Add(new BaseElementValidator(ElementValidationType.MaxLength) { IsChecked = true });
            stored.Validations.Add(new BaseElementValidator(ElementValidationType.Required) { IsChecked = true });
            // The stored list has MaxLength before Required; the editor turns Required into
            // IsRequired and selects MaxLength by its number.
            var editor = new CreateEditTextAreaViewModel(stored);
            Assert.True(editor.IsRequired);
            Assert.Equal((int)ElementValidationType.MaxLength, editor.SelectedValidationId);
            // The editor keeps the stored validator object itself at index 1 instead of building a
            // new one.
            Assert.Same(stored.Validations[0], editor.ElementValidators[1]);

            var textArea = (DfTextArea)editor.ToObject();
            Assert.Equal(("Notes", "Say more"), (textArea.Title, textArea.HelpText));
            // ToObject copies Title and HelpText and rebuilds the validators with Required first,
            // whatever order they were stored in.
            Assert.Equal(new[] { ElementValidationType.Required, ElementValidationType.MaxLength }, textArea.Validations.Select(v => v.Type));
        }

        [Fact]
        public void CheckBoxEditor_NewSeedsNone_FromExistingCopiesTexts()
        {
            var fresh = (DfCheckBox)new CreateEditCheckBoxViewModel { Title = "Agree" }.ToObject();
            Assert.Equal("Agree", fresh.Title);
            // A new check box editor seeds exactly one validator, of type None.
            Assert.Equal(ElementValidationType.None, fresh.Validations.Single().Type);

            var copy = (DfCheckBox)new CreateEditCheckBoxViewModel(new DfCheckBox { Title = "Agree", HelpText = "Tick it" }).ToObject();
            Assert.Equal(("Agree", "Tick it"), (copy.Title, copy.HelpText));
            // Built from an existing check box without validators, the editor copies the texts but
            // adds no None seed, so the list stays empty.
            Assert.Empty(copy.Validations);
        }
    }
}

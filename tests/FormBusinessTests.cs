/*
 * Exercises FormBusiness against a database reached through the Sql helper inherited from DbTest,
 * checking each operation both through the business API and by querying the DForms and Customers
 * tables directly. The tests assume that the first form created in each test gets Id 1, so they
 * address forms by that id right after Create. Two tests also cover how element lists are stored
 * as JSON and how text boxes are filled from an object's properties.
 */
using System.Collections.Generic;
using System.Linq;
using Df.Business.Forms;
using Df.Common.Forms;
using Newtonsoft.Json;
using Xunit;

namespace Df.Tests
{
    public class FormBusinessTests : DbTest
    {
        [Fact]
        public void GetThenUpdateOnOneInstance_WritesTheGivenFormsValues()
        {
            var business = new FormBusiness();
            business.Create(new DForm { RefEntityName = "Customer", RefEntityId = 1 });
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM DForms WHERE RefEntityName = 'Customer'"));
            // The form is loaded, changed and saved on one instance, so the update must write the
            // values of the passed object.
            var form = business.Get(1);
            form.RefEntityId = 2;
            business.Update(form);
            // Integer columns come back from Sql as long (2L), while RefEntityId on the entity
            // compares as int.
            Assert.Equal(2L, Sql("SELECT RefEntityId FROM DForms WHERE Id = 1"));
            // Get with a name looks forms up by RefEntityName; Single also checks that the update
            // added no second row.
            Assert.Equal(2, business.Get("Customer").Single().RefEntityId);
        }

        [Fact]
        public void Update_LinksTheFormToARefEntity_AndStoresItsElementsAsJson()
        {
            var business = new FormBusiness();
            business.Create(new DForm());
            // The type's name becomes RefEntityName, so typeof(Customer) with 5 stores "Customer"
            // and 5, read back concatenated as "Customer 5".
            business.Update(1, typeof(Customer), 5);
            Assert.Equal("Customer 5", Sql("SELECT RefEntityName || ' ' || RefEntityId FROM DForms"));

            var section = new DfSection { Name = "contact" };
            section.Elements.Add(new DfTextBox { Name = "Name", Value = "" });
            business.Update(1, JsonConvert.SerializeObject(new List<DfBaseElement> { section }));
            // A fresh FormBusiness reads the stored JsonElements, so the element list must survive
            // the database round trip.
            var stored = JsonConvert.DeserializeObject<List<DfBaseElement>>(new FormBusiness().Get(1).JsonElements);
            Assert.Equal("Name", ((DfSection)stored.Single()).Elements.OfType<DfTextBox>().Single().Name);
            // Updating an id with no row returns a result whose Status is false rather than
            // throwing.
            Assert.False(business.Update(2, "[]").Status);
        }

        [Fact]
        public void Delete_RemovesTheForm_AndReportsAFailedDelete()
        {
            var business = new FormBusiness();
            business.Create(new DForm());
            Assert.True(business.Delete(1).Status);
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM DForms"));
            // Deleting the already removed id 1 again reports failure through Status.
            Assert.False(business.Delete(1).Status);
        }

        [Fact]
        public void CreateEdit_InsertsANewFormAndLinksItsId_ThenUpdatesTheExistingOne()
        {
            // The customer starts with DForm_Id 0, which holds no form yet.
            Sql("INSERT INTO Customers (Name, DForm_Id) VALUES ('Ann', 0)");
            var form = new DForm { RefEntityName = "Customer", RefEntityId = 1 };
            // With Id 0 the form is inserted, its new Id 1 is written back onto the passed object
            // and into the customer row given by RefEntityId.
            new FormBusiness().CreateEdit(form, typeof(Customer));
            Assert.Equal(1, form.Id);
            Assert.Equal(1L, Sql("SELECT DForm_Id FROM Customers"));

            form.JsonElements = "[]";
            new FormBusiness().CreateEdit(form, typeof(Customer));
            // Now Id is 1, so the call updates: the table still holds one row, and its
            // JsonElements is "[]".
            Assert.Equal("1 []", Sql("SELECT COUNT(*) || ' ' || MAX(JsonElements) FROM DForms"));
        }

        [Fact]
        public void SectionFillTextBoxData_FillsTheTextBoxesNamedAfterTheDataProperties()
        {
            var section = new DfSection();
            section.Elements.AddRange(new DfBaseElement[]
            {
                new DfTextBox { Name = "Name" }, new DfTextBox { Name = "DForm_Id" },
                new DfEmail { Name = "Name" }, new DfTextBox { Name = "Other", Value = "kept" }
            });
            new FormBusiness().SectionFillTextBoxData(section, new Customer { Name = "Ann", DForm_Id = 4 });
            // Only DfTextBox elements named after a property are filled, converted to text (4
            // becomes "4"); the DfEmail named Name stays null and "Other" keeps its value.
            Assert.Equal(new[] { "Ann", "4", null, "kept" }, section.Elements.Select(e => e is DfTextBox t ? t.Value : ((DfEmail)e).Value));
        }
    }
}

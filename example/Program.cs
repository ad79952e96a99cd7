// Example: what an application does with the library, on the SQLite stand-in from stubs/.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using Df.Business;
using Df.Business.Forms;
using Df.Common.Forms;
using Df.Common.Model;
using Df.Framework.Common;
using Df.Stubs;
using Newtonsoft.Json;

public class Customer : BaseEntity
{
    public string Name { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// Holds the Id of the customer's form; the example writes 0 and never changes it.
    /// </summary>
    public int DForm_Id { get; set; }
}

/// <summary>
/// Adds the application's Customers set to the forms context, so a single context reaches both
/// tables.
/// </summary>
public class AppDataContext : BaseDataContext
{
    public DbSet<Customer> Customers { get; set; }
}

public static class Program
{
    public static void Main()
    {
        // Deleting the previous run's file, which is no error when it is missing, makes every run
        // start from empty tables.
        var defaultFile = Path.Combine(AppContext.BaseDirectory, "example.sqlite");
        File.Delete(defaultFile);
        SqliteConfiguration.Register(defaultFile);
        ServiceFactory.DataContextType = typeof(AppDataContext);

        var forms = new FormBusiness();
        // The shipped DForms schema and the Customers table go into the new file in one command.
        forms.ExecuteStoreCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DForms.sql")) +
            "CREATE TABLE \"Customers\" (\"Id\" INTEGER PRIMARY KEY AUTOINCREMENT, \"Name\" TEXT, \"Email\" TEXT, \"DForm_Id\" INTEGER NOT NULL);");
        // Ann Lee is the first row of a fresh table, so she gets Id 1, which is what RefEntityId =
        // 1 below points at.
        forms.ExecuteStoreCommand("INSERT INTO \"Customers\" (\"Name\", \"Email\", \"DForm_Id\") VALUES ({0}, {1}, 0)", "Ann Lee", "ann@example.org");

        var section = new DfSection { Name = "contact", Title = "Contact" };
        section.Elements.Add(new DfTextBox { Name = "Name", Title = "Name" });
        section.Elements.Add(new DfTextBox { Name = "Email", Title = "E-mail" });
        // ToObject is typed object, hence the cast.
        var notes = (DfBaseElement)new CreateEditTextAreaViewModel { Title = "Notes", IsRequired = true }.ToObject();

        var form = new DForm { RefEntityName = nameof(Customer), RefEntityId = 1 };
        forms.CreateEdit(form, typeof(Customer));
        forms.Update(form.Id, JsonConvert.SerializeObject(new List<DfBaseElement> { section, notes }));

        var stored = forms.Get(form.Id);
        stored.Elements = JsonConvert.DeserializeObject<List<DfBaseElement>>(stored.JsonElements);
        var customer = new BaseBusiness<Customer>().Get(c => c.Id == stored.RefEntityId);
        forms.SectionFillTextBoxData((DfSection)stored.Elements[0], customer);
        Console.WriteLine(JsonConvert.SerializeObject(stored, Formatting.Indented));
    }
}

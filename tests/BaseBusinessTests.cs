/*
 * Checks BaseBusiness<T> against the real SQLite file that DbTest creates for each test. Rows are
 * seeded with raw SQL through AddForms, and the results are read back through Sql, outside EF. The
 * tests rely on the seeded rows getting Ids 1, 2, 3 in insert order, so AddForms("c", "b", "a")
 * puts "a" at Id 3. They also show that failed writes come back as an OperationStatus with Status
 * false instead of an exception, while a null argument or an ambiguous Get throws.
 */
using System;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Df.Business;
using Df.Common.Forms;
using Df.Common.Model;
using Df.Framework.Common;
using Xunit;

namespace Df.Tests
{
    public class BaseBusinessTests : DbTest
    {
        /// <summary>
        /// Each name is placed between single quotes in the SQL text, so a name must not contain a
        /// quote. Every row gets RefEntityId 0.
        /// </summary>
        private void AddForms(params string[] names)
        {
            foreach (var name in names)
                Sql($"INSERT INTO DForms (RefEntityName, RefEntityId) VALUES ('{name}', 0)");
        }

        [Fact]
        public void DataContext_ComesFromServiceFactory_WithTimeout_AndIsRenewedAfterDispose()
        {
            var business = new BaseBusiness<DForm>();
            var context = business.DataContext;
            Assert.IsType<TestContext>(context);
            Assert.Equal(600, ((IObjectContextAdapter)context).ObjectContext.CommandTimeout);
            business.Dispose();
            // A disposed context throws on use, but the DataContext property then hands out a new
            // one, as the next assertion shows.
            Assert.Throws<InvalidOperationException>(() => context.DForms.ToList());
            Assert.NotSame(context, business.DataContext);

            // This clears the static setting for later tests too; the DbTest constructor sets it
            // back to TestContext before each test.
            ServiceFactory.DataContextType = null;
            Assert.Equal(typeof(BaseDataContext), new BaseBusiness<DForm>().DataContext.GetType());
        }

        [Fact]
        public void Get_FindsOneOrNull_AndRefusesNullPredicateAndTwoMatches()
        {
            AddForms("a", "b", "b");
            Assert.Equal("a", new BaseBusiness<DForm>().Get(f => f.Id == 1).RefEntityName);
            Assert.Null(new BaseBusiness<DForm>().Get(f => f.RefEntityName == "c"));
            Assert.Throws<ApplicationException>(() => new BaseBusiness<DForm>().Get(null));
            // Two rows named "b" make Get throw instead of picking one, so Get suits only unique
            // matches.
            Assert.Throws<InvalidOperationException>(() => new BaseBusiness<DForm>().Get(f => f.RefEntityName == "b"));
        }

        [Fact]
        public void GetList_Filters_Orders_AndListsAll()
        {
            AddForms("c", "b", "a");
            var business = new BaseBusiness<DForm>();
            Assert.Equal(2, business.GetList(f => f.RefEntityName == "b").Single().Id);
            // The filter Id > 1 keeps b(2) and a(3), and ordering by name gives a then b, which is
            // Ids 3 and 2.
            Assert.Equal(new[] { 3, 2 }, business.GetList(f => f.Id > 1, f => f.RefEntityName).Select(f => f.Id));
            Assert.Equal(new[] { 3, 2, 1 }, business.GetList(f => f.RefEntityName).Select(f => f.Id));
            Assert.Equal(3, business.GetList().ToList().Count);
        }

        [Fact]
        public void Extensions_GetList_GivesTheMatchingEntitiesOfTheGivenEntitysType()
        {
            AddForms("a", "b", "c");
            // The entity instance only selects the type to query. The result is not typed as
            // DForm, hence the Cast.
            var found = BaseBusinessExtensions.GetList(new DForm(), e => e.Id > 1).ToList();
            Assert.Equal(new[] { "b", "c" }, found.Cast<DForm>().Select(f => f.RefEntityName));
        }

        [Fact]
        public void Create_InsertsAndGivesTheIdBack()
        {
            AddForms("a");
            var form = new DForm { RefEntityName = "Customer", RefEntityId = 7 };
            Assert.True(new BaseBusiness<DForm>().Create(form).Status);
            // With one seeded row the insert gets Id 2, and Create writes that Id back into the
            // passed entity.
            Assert.Equal(2, form.Id);
            Assert.Equal("Customer", Sql("SELECT RefEntityName FROM DForms WHERE Id = 2 AND RefEntityId = 7"));
        }

        [Fact]
        public void Update_WritesADetachedEntity_OneWhoseTwinIsHeld_AndATrackedOne_AndRefusesNull()
        {
            AddForms("a", "b");
            Assert.True(new BaseBusiness<DForm>().Update(new DForm { Id = 1, RefEntityName = "detached" }).Status);
            var business = new BaseBusiness<DForm>();
            // Loading both rows makes this business track Id 2, so the next Update passes an
            // untracked twin of a tracked entity and still succeeds.
            Assert.Equal(2, business.GetList().ToList().Count);
            Assert.True(business.Update(new DForm { Id = 2, RefEntityName = "twin" }).Status);
            Assert.Equal("detached twin", Sql("SELECT group_concat(RefEntityName, ' ') FROM (SELECT RefEntityName FROM DForms ORDER BY Id)"));
            var tracked = business.GetList(f => f.Id == 1).Single();
            tracked.RefEntityName = "tracked";
            Assert.True(business.Update(tracked).Status);
            Assert.Equal("tracked", Sql("SELECT RefEntityName FROM DForms WHERE Id = 1"));
            Assert.Throws<ArgumentException>(() => business.Update(null));
        }

        [Fact]
        public void UpdateProperty_WritesOneColumn_AndFailsForAnUnknownNameOrId()
        {
            AddForms("a");
            var business = new BaseBusiness<DForm>();
            // The property is named as a string. An unknown name or a missing Id gives Status
            // false rather than throwing.
            Assert.True(business.UpdateProperty(1, "JsonElements", "[]").Status);
            Assert.Equal("[]", Sql("SELECT JsonElements FROM DForms"));
            Assert.False(business.UpdateProperty(1, "Missing", "x").Status);
            Assert.False(business.UpdateProperty(9, "JsonElements", "x").Status);
        }

        [Fact]
        public void Delete_ByEntityAndById_AndFailsForAnUnknownId()
        {
            AddForms("a", "b");
            var business = new BaseBusiness<DForm>();
            Assert.True(business.Delete(business.GetList(f => f.Id == 1).Single()).Status);
            Assert.True(business.Delete(2).Status);
            // SQLite's COUNT comes back as a long, hence 0L.
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM DForms"));
            var failed = business.Delete(3);
            Assert.False(failed.Status);
            // The failure message names the entity's full type name.
            Assert.Equal("Error deleting Df.Common.Forms.DForm.", failed.Message);
        }

        [Fact]
        public void Save_WritesPendingChanges_AndIsFalseWhenNothingIsWritten()
        {
            AddForms("a");
            var business = new BaseBusiness<DForm>();
            business.GetList().Single().RefEntityName = "saved";
            Assert.True(business.Save().Status);
            Assert.Equal("saved", Sql("SELECT RefEntityName FROM DForms"));
            // With no pending changes nothing is written, and Save reports that as Status false.
            Assert.False(business.Save().Status);
        }

        [Fact]
        public void ExecuteStoreCommand_GivesRecordsAffected_AndFailsOnBadSql()
        {
            AddForms("a", "a", "b");
            var business = new BaseBusiness<DForm>();
            // {0} and {1} are filled from the arguments. Both "a" rows match, so 2 rows are
            // affected, and the sum is 5 + 5 + 0 = 10.
            Assert.Equal(2, business.ExecuteStoreCommand("UPDATE DForms SET RefEntityId = {0} WHERE RefEntityName = {1}", 5, "a").RecordsAffected);
            Assert.Equal(10L, Sql("SELECT SUM(RefEntityId) FROM DForms"));
            // Invalid SQL gives Status false rather than an exception.
            Assert.False(business.ExecuteStoreCommand("UPDATE Nowhere SET x = 1").Status);
        }

        [Fact]
        public void AllowSerialization_TurnsProxyCreationOffAndOn()
        {
            var business = new BaseBusiness<DForm>();
            business.AllowSerialization = true;
            Assert.False(business.DataContext.Configuration.ProxyCreationEnabled);
            business.AllowSerialization = false;
            Assert.True(business.DataContext.Configuration.ProxyCreationEnabled);
        }
    }
}

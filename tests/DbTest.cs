using System;
using System.Data.Entity;
using System.IO;
using Df.Business;
using Df.Common.Forms;
using Df.Common.Model;
using Df.Framework.Common;
using Df.Stubs;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Df.Tests
{
    /// <summary>An application's entity that forms link to.</summary>
    public class Customer : BaseEntity
    {
        public string Name { get; set; }
        public int DForm_Id { get; set; }
    }

    public class TestContext : BaseDataContext
    {
        public DbSet<Customer> Customers { get; set; }
    }

    /// <summary>
    /// Each test gets a fresh SQLite file with the shipped DForms schema and a Customers table,
    /// and reads its results back from that file with plain SQL.
    /// </summary>
    public abstract class DbTest : IDisposable
    {
        static DbTest()
        {
            SqliteConfiguration.Register("tests.sqlite");
        }

        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sqlite");

        protected DbTest()
        {
            Environment.SetEnvironmentVariable(SqliteConnectionFactory.FileSetting, _file);
            ServiceFactory.DataContextType = typeof(TestContext);
            using (var business = new BaseBusiness<DForm>())
            {
                var status = business.ExecuteStoreCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DForms.sql")) +
                    "CREATE TABLE \"Customers\" (\"Id\" INTEGER PRIMARY KEY AUTOINCREMENT, \"Name\" TEXT, \"DForm_Id\" INTEGER NOT NULL);");
                Assert.True(status.Status, status.Exception?.ToString());
            }
        }

        /// <summary>Runs SQL on the test's file, outside EF, and gives the first value back.</summary>
        protected object Sql(string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + _file + ";Pooling=False"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            File.Delete(_file);
        }
    }
}

// Stands in for the database provider: registers the SQLite provider of stubs/ with EF6, opens the
// SQLite file named by DF_SQLITE_FILE (else the default file) and turns database initialization off.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using Microsoft.Data.Sqlite;

namespace Df.Stubs
{
    public class SqliteConfiguration : DbConfiguration
    {
        public const string ProviderName = "Microsoft.Data.Sqlite";

        /// <summary>Call once at start, before any data context is used.</summary>
        public static void Register(string defaultFile)
        {
            SetConfiguration(new SqliteConfiguration(defaultFile));
        }

        public SqliteConfiguration(string defaultFile)
        {
            SetProviderFactory(ProviderName, SqliteFactory.Instance);
            SetProviderServices(ProviderName, SqliteProviderServices.Instance);
            SetDefaultConnectionFactory(new SqliteConnectionFactory(defaultFile));
            AddDependencyResolver(new NullInitializerResolver());
        }
    }

    public class SqliteConnectionFactory : IDbConnectionFactory
    {
        public const string FileSetting = "DF_SQLITE_FILE";
        private readonly string _defaultFile;

        public SqliteConnectionFactory(string defaultFile)
        {
            _defaultFile = defaultFile;
        }

        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return new SqliteConnection("Data Source=" + (Environment.GetEnvironmentVariable(FileSetting) ?? _defaultFile));
        }
    }

    /// <summary>Answers every IDatabaseInitializer&lt;T&gt; with a NullDatabaseInitializer&lt;T&gt;.</summary>
    internal class NullInitializerResolver : IDbDependencyResolver
    {
        public object GetService(Type type, object key)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDatabaseInitializer<>)
                ? Activator.CreateInstance(typeof(NullDatabaseInitializer<>).MakeGenericType(type.GetGenericArguments()))
                : null;
        }

        public IEnumerable<object> GetServices(Type type, object key)
        {
            var service = GetService(type, key);
            return service == null ? new object[0] : new[] { service };
        }
    }
}

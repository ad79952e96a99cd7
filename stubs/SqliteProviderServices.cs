// Stands in for the database provider: EF6 provider services and manifest for SQLite, with the ADO.NET
// work handed to Microsoft.Data.Sqlite. Only the store types and commands this project's code uses.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Data.Sqlite;

namespace Df.Stubs
{
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var generator = new SqliteSqlGenerator();
            var sql = generator.Generate(commandTree);
            var parameters = new List<KeyValuePair<string, object>>();
            foreach (var parameter in commandTree.Parameters)
                parameters.Add(new KeyValuePair<string, object>(parameter.Key, DBNull.Value));
            parameters.AddRange(generator.Values);
            return new SqliteCommandDefinition(sql, parameters);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // The token is fixed and the connection argument is ignored, whereas EF6's SQL Server
            // provider derives the token from the server version read over the connection.
            return "3";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new SqliteProviderManifest();
        }

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            parameter.Value = value ?? DBNull.Value;
        }
    }

    /// <summary>Builds each command anew: a SqliteCommand cannot be cloned.</summary>
    internal class SqliteCommandDefinition : DbCommandDefinition
    {
        private readonly string _sql;
        private readonly List<KeyValuePair<string, object>> _parameters;

        public SqliteCommandDefinition(string sql, List<KeyValuePair<string, object>> parameters)
        {
            _sql = sql;
            _parameters = parameters;
        }

        public override DbCommand CreateCommand()
        {
            var command = new SqliteCommand(_sql);
            foreach (var parameter in _parameters)
                command.Parameters.AddWithValue(parameter.Key, parameter.Value);
            return command;
        }
    }

    internal class SqliteProviderManifest : DbXmlEnabledProviderManifest
    {
        private const string Xml =
            @"<ProviderManifest Namespace=""SQLite"" xmlns=""http://schemas.microsoft.com/ado/2006/04/edm/providermanifest"">
  <Types>
    <Type Name=""integer"" PrimitiveTypeKind=""Int32"" />
    <Type Name=""text"" PrimitiveTypeKind=""String"">
      <FacetDescriptions>
        <MaxLength Minimum=""1"" Maximum=""2147483647"" DefaultValue=""2147483647"" Constant=""false"" />
        <Unicode DefaultValue=""true"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        public SqliteProviderManifest() : base(XmlReader.Create(new StringReader(Xml)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return Usage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            return Usage(GetStoreTypes().Single(t => t.PrimitiveTypeKind == kind));
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Every information request throws, whereas EF6's SQL Server provider answers with its
            // store schema definition and mapping XML.
            throw new NotSupportedException(informationType);
        }

        private static TypeUsage Usage(PrimitiveType type)
        {
            switch (type.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int32:
                    return TypeUsage.CreateDefaultTypeUsage(type);
                case PrimitiveTypeKind.String:
                    return TypeUsage.CreateStringTypeUsage(type, true, false);
                default:
                    throw new NotSupportedException(type.Name);
            }
        }
    }
}

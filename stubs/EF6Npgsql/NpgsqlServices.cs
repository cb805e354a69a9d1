// Stand-in for EntityFramework6.Npgsql (not served): the EF6 provider services for PostgreSQL over
// Npgsql, registered as "Npgsql.NpgsqlServices, EntityFramework6.Npgsql" for the invariant name
// "Npgsql". It gives the manifest (NpgsqlProviderManifest.cs), turns EF's command trees into
// PostgreSQL commands (NpgsqlSqlGenerator.cs) and answers the database-existence check that EF's
// initializers make. Creating or deleting databases is left to the project's schema file.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;

namespace Npgsql
{
    public sealed class NpgsqlServices : DbProviderServices
    {
        public static readonly NpgsqlServices Instance = new NpgsqlServices();

        // One manifest serves every server version, so the token needs no connection.
        internal const string ManifestToken = "PostgreSQL";

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            if (!(connection is NpgsqlConnection))
                throw new ArgumentException("An NpgsqlConnection is required.", nameof(connection));
            return ManifestToken;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new NpgsqlProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var generator = new NpgsqlSqlGenerator(providerManifest);
            string sql = generator.Generate(commandTree);
            var parameters = new List<NpgsqlParameter>();
            foreach (var p in commandTree.Parameters)
                parameters.Add(NpgsqlSqlGenerator.CreateParameter(p.Key, p.Value, null));
            parameters.AddRange(generator.ConstantParameters);
            return new NpgsqlCommandDefinition(sql, parameters);
        }

        // Asks the server's maintenance database whether the connection's database is there.
        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            var csb = new NpgsqlConnectionStringBuilder(connection.ConnectionString);
            string name = csb.Database;
            csb.Database = "postgres";
            using (var conn = new NpgsqlConnection(csb.ConnectionString))
            using (var cmd = new NpgsqlCommand("SELECT COUNT(*) FROM pg_database WHERE datname = @name", conn))
            {
                if (commandTimeout.HasValue)
                    cmd.CommandTimeout = commandTimeout.Value;
                cmd.Parameters.AddWithValue("name", name ?? "");
                conn.Open();
                return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
            }
        }
    }

    // The prepared command of one command tree: each use gets its own command and parameters.
    internal sealed class NpgsqlCommandDefinition : DbCommandDefinition
    {
        private readonly string sql;
        private readonly List<NpgsqlParameter> parameters;

        internal NpgsqlCommandDefinition(string sql, List<NpgsqlParameter> parameters)
        {
            this.sql = sql;
            this.parameters = parameters;
        }

        public override DbCommand CreateCommand()
        {
            var cmd = new NpgsqlCommand(sql);
            foreach (var p in parameters)
                cmd.Parameters.Add(p.Clone());
            return new NpgsqlEfCommand(cmd);
        }
    }
}

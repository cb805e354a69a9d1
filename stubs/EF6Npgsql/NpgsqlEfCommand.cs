// Stand-in for EntityFramework6.Npgsql (not served): the command EF runs. It hands every call to an
// NpgsqlCommand; only its readers differ, because EF reads a projected column with GetValue and a
// cast, and Npgsql's GetValue gives a DateTime for timestamptz where the entity has DateTimeOffset.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Npgsql
{
    internal sealed class NpgsqlEfCommand : DbCommand
    {
        private readonly NpgsqlCommand inner;

        internal NpgsqlEfCommand(NpgsqlCommand inner) { this.inner = inner; }

        public override string CommandText { get { return inner.CommandText; } set { inner.CommandText = value; } }
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        public override bool DesignTimeVisible { get { return inner.DesignTimeVisible; } set { inner.DesignTimeVisible = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
        protected override DbConnection DbConnection { get { return inner.Connection; } set { inner.Connection = (NpgsqlConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return inner.Transaction; } set { inner.Transaction = (NpgsqlTransaction)value; } }

        public override void Cancel() { inner.Cancel(); }
        public override int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return inner.ExecuteScalar(); }
        public override void Prepare() { inner.Prepare(); }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }
        public override Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken) { return inner.ExecuteNonQueryAsync(cancellationToken); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new NpgsqlEfDataReader(inner.ExecuteReader(behavior));
        }

        protected override async Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            return new NpgsqlEfDataReader(await inner.ExecuteReaderAsync(behavior, cancellationToken).ConfigureAwait(false));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }

    // Gives timestamptz columns as DateTimeOffset; everything else as Npgsql reads it.
    internal sealed class NpgsqlEfDataReader : DbDataReader
    {
        private readonly DbDataReader inner;

        internal NpgsqlEfDataReader(DbDataReader inner) { this.inner = inner; }

        private bool IsTimestampTz(int ordinal) { return inner.GetDataTypeName(ordinal) == "timestamp with time zone"; }

        public override object GetValue(int ordinal)
        {
            if (IsTimestampTz(ordinal) && !inner.IsDBNull(ordinal))
                return inner.GetFieldValue<DateTimeOffset>(ordinal);
            return inner.GetValue(ordinal);
        }

        public override Type GetFieldType(int ordinal)
        {
            return IsTimestampTz(ordinal) ? typeof(DateTimeOffset) : inner.GetFieldType(ordinal);
        }

        /// <summary>
        /// GetValues, both indexers and the enumerator all go through this GetValue, so they too
        /// give DateTimeOffset for timestamptz. GetDateTime and GetFieldValue pass straight to the
        /// Npgsql reader.
        /// </summary>
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++)
                values[i] = GetValue(i);
            return n;
        }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override T GetFieldValue<T>(int ordinal) { return inner.GetFieldValue<T>(ordinal); }
        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
        public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetString(int ordinal) { return inner.GetString(ordinal); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
        public override Task<bool> ReadAsync(CancellationToken cancellationToken) { return inner.ReadAsync(cancellationToken); }
        public override Task<bool> NextResultAsync(CancellationToken cancellationToken) { return inner.NextResultAsync(cancellationToken); }
        public override Task<bool> IsDBNullAsync(int ordinal, CancellationToken cancellationToken) { return inner.IsDBNullAsync(ordinal, cancellationToken); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override void Close() { inner.Close(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }
}

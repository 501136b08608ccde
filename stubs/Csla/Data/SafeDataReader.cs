// Stands in for CSLA .NET (Csla.Data.SafeDataReader): written from the project's calls.
using System;
using System.Data;

namespace Csla.Data
{
    /// <summary>
    /// Wraps a data reader; a NULL column reads as the type's empty value (empty string, 0,
    /// false, DateTime.MinValue, Guid.Empty). Columns can be named instead of numbered.
    /// </summary>
    public class SafeDataReader : IDataReader
    {
        private readonly IDataReader _dataReader;

        public SafeDataReader(IDataReader dataReader)
        {
            if (dataReader == null)
                throw new ArgumentNullException("dataReader");
            _dataReader = dataReader;
        }

        /// <summary>The wrapped reader.</summary>
        protected IDataReader DataReader { get { return _dataReader; } }

        public virtual string GetString(string name) { return GetString(_dataReader.GetOrdinal(name)); }
        public virtual string GetString(int i) { return _dataReader.IsDBNull(i) ? string.Empty : _dataReader.GetString(i); }

        public virtual object GetValue(string name) { return GetValue(_dataReader.GetOrdinal(name)); }
        public virtual object GetValue(int i) { return _dataReader.IsDBNull(i) ? null : _dataReader.GetValue(i); }

        public virtual int GetInt32(string name) { return GetInt32(_dataReader.GetOrdinal(name)); }
        /// <summary>
        /// A non-null value goes through Convert.ToInt32 on GetValue, so a column of another
        /// numeric type or a numeric string also reads. CSLA instead calls the wrapped reader's own
        /// GetInt32, and how that handles other column types is up to the provider. The same holds
        /// for the other Convert-based getters in this class.
        /// </summary>
        public virtual int GetInt32(int i) { return _dataReader.IsDBNull(i) ? 0 : Convert.ToInt32(_dataReader.GetValue(i)); }

        public virtual double GetDouble(string name) { return GetDouble(_dataReader.GetOrdinal(name)); }
        public virtual double GetDouble(int i) { return _dataReader.IsDBNull(i) ? 0 : Convert.ToDouble(_dataReader.GetValue(i)); }

        public virtual Guid GetGuid(string name) { return GetGuid(_dataReader.GetOrdinal(name)); }
        /// <summary>
        /// Besides a Guid, this stub also accepts a byte array or a string and builds a Guid from
        /// it. CSLA passes a non-null column to the wrapped reader's GetGuid.
        /// </summary>
        public virtual Guid GetGuid(int i)
        {
            if (_dataReader.IsDBNull(i))
                return Guid.Empty;
            var value = _dataReader.GetValue(i);
            if (value is Guid)
                return (Guid)value;
            if (value is byte[])
                return new Guid((byte[])value);
            return new Guid(value.ToString());
        }

        public virtual bool Read() { return _dataReader.Read(); }
        public virtual bool NextResult() { return _dataReader.NextResult(); }
        public virtual void Close() { _dataReader.Close(); }
        public virtual int Depth { get { return _dataReader.Depth; } }
        public virtual int FieldCount { get { return _dataReader.FieldCount; } }

        public virtual bool GetBoolean(string name) { return GetBoolean(_dataReader.GetOrdinal(name)); }
        public virtual bool GetBoolean(int i) { return !_dataReader.IsDBNull(i) && Convert.ToBoolean(_dataReader.GetValue(i)); }

        public virtual byte GetByte(string name) { return GetByte(_dataReader.GetOrdinal(name)); }
        public virtual byte GetByte(int i) { return _dataReader.IsDBNull(i) ? (byte)0 : Convert.ToByte(_dataReader.GetValue(i)); }

        public virtual long GetBytes(string name, long fieldOffset, byte[] buffer, int bufferOffset, int length)
        {
            return GetBytes(_dataReader.GetOrdinal(name), fieldOffset, buffer, bufferOffset, length);
        }

        public virtual long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
        {
            return _dataReader.IsDBNull(i) ? 0 : _dataReader.GetBytes(i, fieldOffset, buffer, bufferOffset, length);
        }

        public virtual char GetChar(string name) { return GetChar(_dataReader.GetOrdinal(name)); }
        /// <summary>
        /// CSLA reads the first character through the wrapped reader's GetChars. This stub takes
        /// the first character of a string value, gives char.MinValue for an empty string, and
        /// otherwise uses Convert.ToChar.
        /// </summary>
        public virtual char GetChar(int i)
        {
            if (_dataReader.IsDBNull(i))
                return char.MinValue;
            var value = _dataReader.GetValue(i);
            var text = value as string;
            if (text != null)
                return text.Length == 0 ? char.MinValue : text[0];
            return Convert.ToChar(value);
        }

        public virtual long GetChars(string name, long fieldOffset, char[] buffer, int bufferOffset, int length)
        {
            return GetChars(_dataReader.GetOrdinal(name), fieldOffset, buffer, bufferOffset, length);
        }

        public virtual long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length)
        {
            return _dataReader.IsDBNull(i) ? 0 : _dataReader.GetChars(i, fieldOffset, buffer, bufferOffset, length);
        }

        public virtual IDataReader GetData(string name) { return GetData(_dataReader.GetOrdinal(name)); }
        public virtual IDataReader GetData(int i) { return _dataReader.GetData(i); }

        public virtual string GetDataTypeName(string name) { return GetDataTypeName(_dataReader.GetOrdinal(name)); }
        public virtual string GetDataTypeName(int i) { return _dataReader.GetDataTypeName(i); }

        public virtual DateTime GetDateTime(string name) { return GetDateTime(_dataReader.GetOrdinal(name)); }
        /// <summary>
        /// This stub cuts a DateTimeOffset value to its DateTime part and passes other values
        /// through Convert.ToDateTime. CSLA calls the wrapped reader's GetDateTime.
        /// </summary>
        public virtual DateTime GetDateTime(int i)
        {
            if (_dataReader.IsDBNull(i))
                return DateTime.MinValue;
            var value = _dataReader.GetValue(i);
            if (value is DateTimeOffset)
                return ((DateTimeOffset)value).DateTime;
            return Convert.ToDateTime(value);
        }

        public virtual DateTimeOffset GetDateTimeOffset(string name) { return GetDateTimeOffset(_dataReader.GetOrdinal(name)); }
        public virtual DateTimeOffset GetDateTimeOffset(int i)
        {
            if (_dataReader.IsDBNull(i))
                return DateTimeOffset.MinValue;
            var value = _dataReader.GetValue(i);
            if (value is DateTimeOffset)
                return (DateTimeOffset)value;
            return new DateTimeOffset(Convert.ToDateTime(value));
        }

        public virtual TimeSpan GetTimeSpan(string name) { return GetTimeSpan(_dataReader.GetOrdinal(name)); }
        public virtual TimeSpan GetTimeSpan(int i)
        {
            if (_dataReader.IsDBNull(i))
                return TimeSpan.Zero;
            var value = _dataReader.GetValue(i);
            if (value is TimeSpan)
                return (TimeSpan)value;
            return TimeSpan.Parse(value.ToString());
        }

        public virtual decimal GetDecimal(string name) { return GetDecimal(_dataReader.GetOrdinal(name)); }
        public virtual decimal GetDecimal(int i) { return _dataReader.IsDBNull(i) ? 0 : Convert.ToDecimal(_dataReader.GetValue(i)); }

        public virtual Type GetFieldType(string name) { return GetFieldType(_dataReader.GetOrdinal(name)); }
        public virtual Type GetFieldType(int i) { return _dataReader.GetFieldType(i); }

        public virtual float GetFloat(string name) { return GetFloat(_dataReader.GetOrdinal(name)); }
        public virtual float GetFloat(int i) { return _dataReader.IsDBNull(i) ? 0 : Convert.ToSingle(_dataReader.GetValue(i)); }

        public virtual short GetInt16(string name) { return GetInt16(_dataReader.GetOrdinal(name)); }
        public virtual short GetInt16(int i) { return _dataReader.IsDBNull(i) ? (short)0 : Convert.ToInt16(_dataReader.GetValue(i)); }

        public virtual long GetInt64(string name) { return GetInt64(_dataReader.GetOrdinal(name)); }
        public virtual long GetInt64(int i) { return _dataReader.IsDBNull(i) ? 0 : Convert.ToInt64(_dataReader.GetValue(i)); }

        public virtual string GetName(int i) { return _dataReader.GetName(i); }
        public int GetOrdinal(string name) { return _dataReader.GetOrdinal(name); }
        public virtual DataTable GetSchemaTable() { return _dataReader.GetSchemaTable(); }
        public virtual int GetValues(object[] values) { return _dataReader.GetValues(values); }
        public virtual bool IsClosed { get { return _dataReader.IsClosed; } }

        public virtual bool IsDBNull(int i) { return _dataReader.IsDBNull(i); }
        public virtual bool IsDBNull(string name) { return IsDBNull(_dataReader.GetOrdinal(name)); }

        public virtual object this[string name]
        {
            get
            {
                var value = _dataReader[name];
                return value is DBNull ? null : value;
            }
        }

        public virtual object this[int i]
        {
            get { return _dataReader.IsDBNull(i) ? null : _dataReader[i]; }
        }

        public virtual int RecordsAffected { get { return _dataReader.RecordsAffected; } }

        #region IDisposable

        private bool _disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                    _dataReader.Dispose();
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~SafeDataReader()
        {
            Dispose(false);
        }

        #endregion
    }
}

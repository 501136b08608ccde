/*
 * Every typed getter takes one path: ValueOrNull reads the column once and turns DBNull into null,
 * then the getter either returns its empty value or null, or converts the value with Convert under
 * the invariant culture or with one of the private conversion helpers. The by-name getters only
 * resolve the ordinal through the wrapped reader and hand over to the ordinal or nullable logic.
 * The reader-state and raw-value members forward to the wrapped reader unchanged, so Read must
 * have returned true before any getter is used on a row.
 */
using System;
using System.Data;
using System.Globalization;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Wraps a data reader so that columns can be read by name. The plain getters turn a
    /// database null into the type's empty value (empty text, 0, false, DateTime.MinValue,
    /// Guid.Empty); the GetNullable getters keep it as null. Values are converted to the
    /// requested type, so a provider that sends, say, a count as a long still reads as an int.
    /// Disposing the wrapper disposes the reader it wraps.
    /// </summary>
    public class NullableDataReader : IDataReader
    {
        /// <summary>
        /// The wrapper holds no state of its own; the current row, result set and open state are
        /// all those of this reader.
        /// </summary>
        private readonly IDataReader _dataReader;

        public NullableDataReader(IDataReader dataReader)
        {
            // Rejecting null here means no later member can fail on a missing reader.
            if (dataReader == null)
                throw new ArgumentNullException("dataReader");
            _dataReader = dataReader;
        }

        #region Reader state

        public bool Read()
        {
            return _dataReader.Read();
        }

        public bool NextResult()
        {
            return _dataReader.NextResult();
        }

        public void Close()
        {
            _dataReader.Close();
        }

        public void Dispose()
        {
            _dataReader.Dispose();
            GC.SuppressFinalize(this);
        }

        public int Depth
        {
            get { return _dataReader.Depth; }
        }

        public bool IsClosed
        {
            get { return _dataReader.IsClosed; }
        }

        public int RecordsAffected
        {
            get { return _dataReader.RecordsAffected; }
        }

        public int FieldCount
        {
            get { return _dataReader.FieldCount; }
        }

        public DataTable GetSchemaTable()
        {
            return _dataReader.GetSchemaTable();
        }

        #endregion

        #region Raw values

        /// <summary>
        /// The raw column value; a database null comes back as DBNull.Value.
        /// </summary>
        public object this[string name]
        {
            get { return _dataReader[name]; }
        }

        public object this[int i]
        {
            get { return _dataReader[i]; }
        }

        public string GetName(int i)
        {
            return _dataReader.GetName(i);
        }

        public int GetOrdinal(string name)
        {
            return _dataReader.GetOrdinal(name);
        }

        public string GetDataTypeName(int i)
        {
            return _dataReader.GetDataTypeName(i);
        }

        public Type GetFieldType(int i)
        {
            return _dataReader.GetFieldType(i);
        }

        public object GetValue(int i)
        {
            return _dataReader.GetValue(i);
        }

        public int GetValues(object[] values)
        {
            return _dataReader.GetValues(values);
        }

        public bool IsDBNull(int i)
        {
            return _dataReader.IsDBNull(i);
        }

        public bool IsDBNull(string name)
        {
            // An unknown name fails inside GetOrdinal instead of being reported as null.
            return _dataReader.IsDBNull(_dataReader.GetOrdinal(name));
        }

        public IDataReader GetData(int i)
        {
            return _dataReader.GetData(i);
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            // A null column reports 0 bytes read and leaves the buffer untouched, so a caller that
            // reads in chunks until 0 stops at once.
            return _dataReader.IsDBNull(i) ? 0 : _dataReader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            // Same rule as GetBytes: a null column reports 0 characters read.
            return _dataReader.IsDBNull(i) ? 0 : _dataReader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        /// <summary>
        /// The column value, or null for a database null.
        /// </summary>
        private object ValueOrNull(int i)
        {
            // One GetValue call serves both the null test and the later conversion, so no getter
            // calls IsDBNull and then the typed reader method.
            object value = _dataReader.GetValue(i);
            return value is DBNull ? null : value;
        }

        #endregion

        #region Getters by ordinal (database null gives the empty value)

        public string GetString(int i)
        {
            object value = ValueOrNull(i);
            // ToText decodes binary columns as UTF-8; any other value is formatted under the
            // invariant culture, so the decimal 1.5 reads as "1.5" whatever the thread's culture.
            return value == null ? string.Empty : ToText(value);
        }

        public bool GetBoolean(int i)
        {
            object value = ValueOrNull(i);
            // The && short-circuits, so ToBoolean is never called with null.
            return value != null && ToBoolean(value);
        }

        public byte GetByte(int i)
        {
            object value = ValueOrNull(i);
            // Convert checks the range, so a stored 300 throws OverflowException instead of
            // wrapping round.
            return value == null ? (byte)0 : Convert.ToByte(value, CultureInfo.InvariantCulture);
        }

        public char GetChar(int i)
        {
            object value = ValueOrNull(i);
            return value == null ? char.MinValue : Convert.ToChar(value, CultureInfo.InvariantCulture);
        }

        public short GetInt16(int i)
        {
            object value = ValueOrNull(i);
            return value == null ? (short)0 : Convert.ToInt16(value, CultureInfo.InvariantCulture);
        }

        public int GetInt32(int i)
        {
            object value = ValueOrNull(i);
            // A long 42 reads as 42, but a long past int.MaxValue throws OverflowException; a
            // floating-point value is rounded to the nearest even integer, so 2.5 reads as 2 and
            // 3.5 as 4.
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public long GetInt64(int i)
        {
            object value = ValueOrNull(i);
            return value == null ? 0L : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        public float GetFloat(int i)
        {
            object value = ValueOrNull(i);
            return value == null ? 0F : Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        public double GetDouble(int i)
        {
            object value = ValueOrNull(i);
            return value == null ? 0D : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public decimal GetDecimal(int i)
        {
            object value = ValueOrNull(i);
            return value == null ? 0M : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public DateTime GetDateTime(int i)
        {
            object value = ValueOrNull(i);
            // DateTime.MinValue stands for a database null here, so callers cannot tell it from a
            // stored minimum date; GetNullableDateTime keeps the difference.
            return value == null ? DateTime.MinValue : ToDateTime(value);
        }

        public Guid GetGuid(int i)
        {
            object value = ValueOrNull(i);
            return value == null ? Guid.Empty : ToGuid(value);
        }

        #endregion

        #region Getters by name (database null gives the empty value)

        public string GetString(string name)
        {
            // The ordinal is looked up on every call; a loop over many rows pays that lookup for
            // each column read.
            return GetString(_dataReader.GetOrdinal(name));
        }

        public bool GetBoolean(string name)
        {
            return GetBoolean(_dataReader.GetOrdinal(name));
        }

        public byte GetByte(string name)
        {
            return GetByte(_dataReader.GetOrdinal(name));
        }

        public short GetInt16(string name)
        {
            return GetInt16(_dataReader.GetOrdinal(name));
        }

        public int GetInt32(string name)
        {
            return GetInt32(_dataReader.GetOrdinal(name));
        }

        public long GetInt64(string name)
        {
            return GetInt64(_dataReader.GetOrdinal(name));
        }

        public decimal GetDecimal(string name)
        {
            return GetDecimal(_dataReader.GetOrdinal(name));
        }

        public DateTime GetDateTime(string name)
        {
            return GetDateTime(_dataReader.GetOrdinal(name));
        }

        public Guid GetGuid(string name)
        {
            return GetGuid(_dataReader.GetOrdinal(name));
        }

        #endregion

        #region Nullable getters by name (database null gives null)

        public string GetNullableString(string name)
        {
            // Unlike GetString(name), a null column gives null, not the empty string.
            object value = ValueOrNull(_dataReader.GetOrdinal(name));
            return value == null ? null : ToText(value);
        }

        public bool? GetNullableBoolean(string name)
        {
            object value = ValueOrNull(_dataReader.GetOrdinal(name));
            // The cast gives both branches of the conditional the type bool?, without which null
            // and bool have no common type.
            return value == null ? (bool?)null : ToBoolean(value);
        }

        public short? GetNullableInt16(string name)
        {
            object value = ValueOrNull(_dataReader.GetOrdinal(name));
            return value == null ? (short?)null : Convert.ToInt16(value, CultureInfo.InvariantCulture);
        }

        public int? GetNullableInt32(string name)
        {
            object value = ValueOrNull(_dataReader.GetOrdinal(name));
            return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public decimal? GetNullableDecimal(string name)
        {
            object value = ValueOrNull(_dataReader.GetOrdinal(name));
            return value == null ? (decimal?)null : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public DateTime? GetNullableDateTime(string name)
        {
            object value = ValueOrNull(_dataReader.GetOrdinal(name));
            return value == null ? (DateTime?)null : ToDateTime(value);
        }

        public Guid? GetNullableGuid(string name)
        {
            object value = ValueOrNull(_dataReader.GetOrdinal(name));
            return value == null ? (Guid?)null : ToGuid(value);
        }

        #endregion

        #region Conversions

        private static string ToText(object value)
        {
            // Without this branch Convert.ToString would return the type name of the array, not
            // its contents.
            if (value is byte[])
                return System.Text.Encoding.UTF8.GetString((byte[])value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Bit and small integer columns read as bool; text "1" and "0" too.
        /// </summary>
        private static bool ToBoolean(object value)
        {
            // Text is trimmed first, so " 1 " is true and "", " " and "0" are false; any other
            // text such as "True" or "false" goes to Convert.ToBoolean, and text like "yes" throws
            // FormatException. Numbers go straight to Convert, where any non-zero value is true.
            string text = value as string;
            if (text != null)
            {
                text = text.Trim();
                if (text == "1") return true;
                if (text == "0" || text.Length == 0) return false;
            }
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        private static DateTime ToDateTime(object value)
        {
            // DateTimeOffset does not implement IConvertible, so Convert.ToDateTime would throw;
            // taking DateTime keeps the clock time and drops the offset, so 10:00 at +02:00 reads
            // as 10:00 with an unspecified kind.
            if (value is DateTimeOffset)
                return ((DateTimeOffset)value).DateTime;
            // Text columns are parsed under invariant-culture rules, and text that is no date
            // throws FormatException.
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        private static Guid ToGuid(object value)
        {
            if (value is Guid)
                return (Guid)value;
            // The array must hold exactly 16 bytes or the Guid constructor throws
            // ArgumentException.
            if (value is byte[])
                return new Guid((byte[])value);
            // Any other value is formatted as text and parsed, which accepts the usual Guid forms
            // with or without hyphens and braces; anything else throws FormatException.
            return new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        #endregion
    }
}

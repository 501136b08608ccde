/*
 * Holds one read-only meter transaction row for a grid. The internal constructor fills it from a
 * reader positioned on a row: each column is loaded by name into a registered CSLA property, and
 * public getters read those properties back. The three date getters convert to local time on each
 * read through Function.ToLocalTime, while the stored value stays as it came from the reader.
 * Instances are built by AssetMeterTransactionGridInfoList, one per row of its stored procedure.
 */
using System;
using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    #region AssetMeterTransactionGridInfo

    /// <summary>
    /// AssetMeterTransactionGridInfo.
    /// </summary>
    [Serializable()]
    public class AssetMeterTransactionGridInfo : ReadOnlyBase<AssetMeterTransactionGridInfo>
    {

        #region Attributes
        /// <summary>
        /// Each field is registered once per type and serves as the key that LoadProperty writes to
        /// and GetProperty reads from.
        /// </summary>
        private static readonly PropertyInfo<int> MeterIDProperty = RegisterProperty<int>(c => c.MeterID);
        private static readonly PropertyInfo<int> MeterTransactionIDProperty = RegisterProperty<int>(c => c.MeterTransactionID);
        private static readonly PropertyInfo<int> ReadingProperty = RegisterProperty<int>(c => c.Reading);
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
		private static readonly PropertyInfo<bool> IsValidProperty = RegisterProperty<bool>(c => c.IsValid);
        private static readonly PropertyInfo<bool> IsOverrideProperty = RegisterProperty<bool>(c => c.IsOverride);
        private static readonly PropertyInfo<int> OffsetProperty = RegisterProperty<int>(c => c.Offset);
        private static readonly PropertyInfo<string> SourceDescProperty = RegisterProperty<string>(c => c.SourceDesc);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static readonly PropertyInfo<string> CreatedFullNameProperty = RegisterProperty<string>(c => c.CreatedFullName);
        private static readonly PropertyInfo<string> ModifiedFullNameProperty = RegisterProperty<string>(c => c.ModifiedFullName);
        #endregion

        #region Properties

        public int MeterID
        {
            get { return GetProperty(MeterIDProperty); }
        }
        public int MeterTransactionID
        {
            get { return GetProperty(MeterTransactionIDProperty); }
        }
        public int Reading
        {
            get { return GetProperty(ReadingProperty); }
        }
        public DateTime TransactionDate
        {
            // Conversion happens on every get, so reading this twice converts the stored value
            // twice, and the stored value itself never changes.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }
        public bool IsValid
        {
            get { return GetProperty(IsValidProperty); }
        }
        public bool IsOverride
        {
            get { return GetProperty(IsOverrideProperty); }
        }
        public int Offset
        {
            get { return GetProperty(OffsetProperty); }
        }
        public string SourceDesc
        {
            get { return GetProperty(SourceDescProperty); }
        }
        public DateTime CreatedDate
        {
            // Same rule as TransactionDate: the stored creation time is kept unconverted and only
            // the value handed out is local.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        public string CreatedFullName
        {
            get { return GetProperty(CreatedFullNameProperty); }
        }
        public string ModifiedFullName
        {
            get { return GetProperty(ModifiedFullNameProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so outside code cannot create an empty instance; populated objects come only
        /// from the reader constructor.
        /// </summary>
        private AssetMeterTransactionGridInfo()
        {
        }

        /// <summary>
        /// The reader must already be on a row (after a true Read()); otherwise the named column
        /// reads in Fetch fail.
        /// </summary>
        internal AssetMeterTransactionGridInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

        #region Fetch

        /// <summary>
        /// Reads each column by name, so the order of these calls does not matter, but every named
        /// column must exist in the result set or the read fails.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // LoadProperty sets the value directly, so the object stays read-only and exposes no
            // setters.
            LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
            LoadProperty(MeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(ReadingProperty, rdr.GetInt32("Reading"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(IsValidProperty, rdr.GetBoolean("IsValid"));
            LoadProperty(IsOverrideProperty, rdr.GetBoolean("IsOverride"));
            // SourceDesc is read by name from the reader like the other columns; only the order of
            // calls differs from the property declarations.
            LoadProperty(SourceDescProperty, rdr.GetString("SourceDesc"));
            LoadProperty(OffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedFullNameProperty, rdr.GetString("CreatedFullName"));
            LoadProperty(ModifiedFullNameProperty, rdr.GetString("ModifiedFullName"));

        }
        #endregion

    }
    #endregion
}

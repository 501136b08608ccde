/*
 * Read-only row holding one SA entry with its completion date and meter reading.
 * AssetSADoneInfoList builds each instance by passing a NullableDataReader, positioned on a row
 * from Asset.SADoneGet, to the internal constructor, and Fetch copies three columns into
 * registered properties.
 */
using System;
using Csla;
using Csla.Serialization;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetSADoneInfo : ReadOnlyBase<AssetSADoneInfo>
    {
        #region Properties

        private static readonly PropertyInfo<string> SAProperty = RegisterProperty<string>(c => c.SA);
        public string SA
        {
            get { return GetProperty(SAProperty); }
        }

        private static readonly PropertyInfo<DateTime> SADateDoneProperty = RegisterProperty<DateTime>(c => c.SADateDone);
        public DateTime SADateDone
        {
            // The stored value is kept exactly as read from DateDone, and Function.ToLocalTime
            // runs on every get, so callers see the converted value rather than the raw column.
            get { return Function.ToLocalTime(GetProperty(SADateDoneProperty)); }
        }

        private static readonly PropertyInfo<string> MeterReadingProperty = RegisterProperty<string>(c => c.MeterReading);
        public string MeterReading
        {
            get { return GetProperty(MeterReadingProperty); }
        }
        #endregion

        #region Constructor

        private AssetSADoneInfo() { }

        #endregion

        #region Data Access

        internal AssetSADoneInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        private void Fetch(NullableDataReader dr)
        {
            // The column is named Sa, not SA. The reader's current row must carry Sa, DateDone and
            // MeterReading.
            LoadProperty(SAProperty, dr.GetString("Sa"));
            LoadProperty(SADateDoneProperty, dr.GetDateTime("DateDone"));
            LoadProperty(MeterReadingProperty, dr.GetString("MeterReading"));
        }
        #endregion
    }
}

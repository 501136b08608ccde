using System;
using System.Data;
using System.Reflection;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// PM done details of an asset
    /// </summary>
    [Serializable]
    public class AssetPmDoneInfo : ReadOnlyBase<AssetPmDoneInfo>
    {
        #region Business Methods
        /// <summary>
        /// Pm No
        /// </summary>
        private static readonly PropertyInfo<string> PmProperty =
            RegisterProperty<string>(c => c.Pm);
        /// <summary>
        /// Pm No
        /// </summary>
        public string Pm
        {
            get { return GetProperty(PmProperty); }
        }

        /// <summary>
        /// Pm Date Done
        /// </summary>
        private static readonly PropertyInfo<DateTime> PmDateDoneProperty =
            RegisterProperty<DateTime>(c => c.PmDateDone);
        /// <summary>
        /// Pm Date Done
        /// </summary>
        public DateTime PmDateDone
        {
            // The value is stored as loaded and converted to local time on every read, so callers
            // always see local time.
            get { return Function.ToLocalTime(GetProperty(PmDateDoneProperty)); }
        }

        /// <summary>
        /// Meter Reading
        /// </summary>
        private static readonly PropertyInfo<string> MeterReadingProperty =
            RegisterProperty<string>(c => c.MeterReading);
        /// <summary>
        /// Meter Reading
        /// </summary>
        public string MeterReading
        {
            get { return GetProperty(MeterReadingProperty); }
        }
        #endregion

        /// <summary>
        /// Internal constructor 
        /// </summary>
        /// <param name="dr">Data Reader</param>
        internal AssetPmDoneInfo(NullableDataReader dr)
        {
            //Fetch database field values and initialize local variables
            Fetch(dr);
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        private AssetPmDoneInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Fetch object
        /// </summary>
        /// <param name="dr">Data Reader</param>
        private void Fetch(NullableDataReader dr)
        {
            // All three columns are read as required values; MeterReading is kept as text as it
            // comes from the row.
            LoadProperty<string>(PmProperty, dr.GetString("Pm"));
            LoadProperty<DateTime>(PmDateDoneProperty, dr.GetDateTime("DateDone"));
            LoadProperty(MeterReadingProperty, dr.GetString("MeterReading"));
        }
    }
}

/*
 * Holds one read-only asset work order row, filled once from a SafeDataReader that the caller has
 * already advanced to a row. AssetWorkOrderInfoList builds one per row of Maint.AssetWorkOrderGet,
 * and the internal constructor hands the reader straight to Fetch, which copies each column into a
 * registered property. Values are only loaded and never edited. Both date properties go through
 * Function.ToLocalTime on every read, not when they are loaded.
 */
using System;

using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class AssetWorkOrderInfo : DocumentInfo<AssetWorkOrderInfo>
    {
        #region Properties
        internal static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        internal static PropertyInfo<DateTime?> PromisedDateProperty = RegisterProperty<DateTime?>(c => c.PromisedDate);
        public DateTime? PromisedDate
        {
            // The stored value stays as it was read and is converted on each get; it is null when
            // Fetch skipped the column.
            get { return Function.ToLocalTime(GetProperty(PromisedDateProperty)); }
        }

        internal static PropertyInfo<byte[]> AssetThumbnailProperty = RegisterProperty<byte[]>(c => c.AssetThumbnail);
        public byte[] AssetThumbnail
        {
            get { return GetProperty(AssetThumbnailProperty); }
        }

        internal static PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License);
        public string License
        {
            get { return GetProperty(LicenseProperty); }
        }

        internal static PropertyInfo<short> YearProperty = RegisterProperty<short>(c => c.Year);
        public short Year
        {
            get { return GetProperty(YearProperty); }
        }

        internal static PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        internal static PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        internal static PropertyInfo<string> WorkOrderShopProperty = RegisterProperty<string>(c => c.WorkOrderShop);
        public string WorkOrderShop
        {
            get { return GetProperty(WorkOrderShopProperty); }
        }

        internal static PropertyInfo<string> YearMakeModelProperty = RegisterProperty<string>(c => c.YearMakeModel);
        public string YearMakeModel
        {
            // This has no column of its own: Fetch builds it from Year, Make and Model.
            get { return GetProperty(YearMakeModelProperty); }
        }

        internal static PropertyInfo<int> DocumentNumberProperty = RegisterProperty<int>(c => c.DocumentNumber);
        public int DocumentNumber
        {
            get { return GetProperty(DocumentNumberProperty); }
        }

        internal static PropertyInfo<DateTime> DateTimeInProperty = RegisterProperty<DateTime>(c => c.DateTimeIn);
        public DateTime DateTimeIn
        {
            get { return Function.ToLocalTime(GetProperty(DateTimeInProperty)); }
        }

        #endregion

        #region Constructors
        private AssetWorkOrderInfo()
        {
            /* Empty */
        }

        /// <summary>
        /// The reader must already be positioned on a row, because this constructor never calls
        /// Read.
        /// </summary>
        internal AssetWorkOrderInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(DateTimeInProperty, rdr.GetDateTime("DateTimeIn"));
            LoadProperty(DocumentNumberProperty, rdr.GetInt32("DocumentNumber"));

            // The value is assigned only when the indexer returns something other than null;
            // otherwise PromisedDate keeps its default of null.
            if (rdr["PromisedDate"] != null)
                LoadProperty(PromisedDateProperty, rdr.GetDateTime("PromisedDate"));

            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(LicenseProperty, rdr.GetString("License"));
            LoadProperty(MakeProperty, rdr.GetString("Make"));
            LoadProperty(ModelProperty, rdr.GetString("Model"));
            LoadProperty(YearProperty, rdr.GetInt16("Year"));
            LoadProperty(WorkOrderShopProperty, rdr.GetString("WorkOrderShop"));
            // Reads the three columns a second time and joins them with single spaces, e.g. Year
            // 2015, Make "Ford" and Model "Transit" give "2015 Ford Transit".
            LoadProperty(YearMakeModelProperty, string.Format("{0} {1} {2}", rdr.GetInt16("Year"), rdr.GetString("Make"), rdr.GetString("Model")));

            // A database NULL leaves AssetThumbnail null, so callers must check for null before
            // using the bytes; the cast expects the column to hold a byte array.
            if (rdr["AssetThumbnail"] != DBNull.Value)
                LoadProperty(AssetThumbnailProperty, (byte[])rdr["AssetThumbnail"]);
        }
        #endregion
    }
}

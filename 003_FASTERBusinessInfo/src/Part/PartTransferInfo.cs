/*
 * Loads one part transfer record as a read-only CSLA object, either by its ID through the data
 * portal or from a reader row that the list class supplies. GetInfo checks CanGetObject and hands
 * the ID to DataPortal.Fetch, which lands in DataPortal_Fetch(int). That method runs
 * Inventory.PartTransferGet for the ID and passes the first row to Fetch. The internal constructor
 * calls the same Fetch, so both paths fill the registered properties from the same column names.
 * The getters only read back loaded values, and the four date properties are converted to local
 * time on each read.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Part
{

    /// <summary>
    /// Read-only: values enter only through LoadProperty in Fetch, and no property has a public
    /// setter.
    /// </summary>
    [Serializable]
    public class PartTransferInfo : ReadOnlyBase<PartTransferInfo>
    {
        #region Static Methods

        /// <summary>
        /// Throws SecurityException before any database work when CanGetObject returns false.
        /// Otherwise the data portal creates an instance and calls DataPortal_Fetch with this ID,
        /// which throws if no row comes back.
        /// </summary>
        public static PartTransferInfo GetInfo(int PartTransferID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "PartTransferInfo"));

            return DataPortal.Fetch<PartTransferInfo>(PartTransferID);
        }

        #endregion

        /// <summary>
        /// Registered with an explicit friendly name, "PartTransfer ID", for CSLA to use as the
        /// display name. The lambda forms on FromPartID and ToPartID register by property name
        /// alone.
        /// </summary>
        private static readonly PropertyInfo<int> PartTransferIDProperty = RegisterProperty<int>(
            typeof(PartTransferInfo), new PropertyInfo<int>("PartTransferID", "PartTransfer ID"));

        private static readonly PropertyInfo<int> FromPartIDProperty =
            RegisterProperty<int>(c => c.FromPartID);

        private static readonly PropertyInfo<int> ToPartIDProperty =
            RegisterProperty<int>(partTransferInfo => partTransferInfo.ToPartID);

        private static readonly PropertyInfo<string> FromStoreroomProperty = RegisterProperty<string>(
            typeof(PartTransferInfo), new PropertyInfo<string>("FromStoreroom", "From Storeroom"));

        private static readonly PropertyInfo<string> ToStoreroomProperty = RegisterProperty<string>(
            typeof(PartTransferInfo), new PropertyInfo<string>("ToStoreroom", "To Storeroom"));

        private static readonly PropertyInfo<int> PartTransferStatusIDProperty = RegisterProperty<int>(
            typeof(PartTransferInfo), new PropertyInfo<int>("PartTransferStatusID", "PartTransferStatus ID"));

        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(
            typeof(PartTransferInfo), new PropertyInfo<decimal>("Qty", "Qty"));

        /// <summary>
        /// Nullable because Fetch loads these through GetNullableDateTime, so a row without an out
        /// or in date leaves null here.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> TransferOutDateProperty = RegisterProperty<DateTime?>(
            typeof(PartTransferInfo), new PropertyInfo<DateTime?>("TransferOutDate", "Transfer Date Out"));

        private static readonly PropertyInfo<DateTime?> TransferInDateProperty = RegisterProperty<DateTime?>(
            typeof(PartTransferInfo), new PropertyInfo<DateTime?>("TransferInDate", "Transfer Date In"));

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(
            typeof(PartTransferInfo), new PropertyInfo<string>("PartName", "Part Name"));

        private static readonly PropertyInfo<string> TransferInPartNumberProperty = RegisterProperty<string>(
            typeof(PartTransferInfo), new PropertyInfo<string>("TransferInPartNumber", "Transfer In PartNumber"));

        private static readonly PropertyInfo<string> TransferOutPartNumberProperty = RegisterProperty<string>(
            typeof(PartTransferInfo), new PropertyInfo<string>("TransferOutPartNumber", "Transfer Out PartNumber"));

        /// <summary>
        /// Loaded from the UnitMeasurement column, not from a column named UM.
        /// </summary>
        private static readonly PropertyInfo<string> UMProperty = RegisterProperty<string>(
            typeof(PartTransferInfo), new PropertyInfo<string>("UM", "UM"));

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(
            typeof(PartTransferInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        /// <summary>
        /// Non-nullable and read with GetDateTime, so the CreatedDate and ModifiedDate columns are
        /// expected to hold a value in every row.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(
            typeof(PartTransferInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(
            typeof(PartTransferInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(
            typeof(PartTransferInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        private static readonly PropertyInfo<string> TransferOutCommentProperty = RegisterProperty<string>(
            typeof(PartTransferInfo), new PropertyInfo<string>("TransferOutComment", "Transfer Out Comment"));

        private static readonly PropertyInfo<string> TransferInCommentProperty = RegisterProperty<string>(
            typeof(PartTransferInfo), new PropertyInfo<string>("TransferInComment", "Transfer In Comment"));




        /// <summary>
        /// Private and empty so that instances come only from the data portal, which creates the
        /// object before calling DataPortal_Fetch.
        /// </summary>
        private PartTransferInfo()
        { }

        /// <summary>
        /// Used when rows are read in bulk: PartTransferInfoList passes its open reader positioned
        /// on a row, and this copies that row without a database call of its own.
        /// </summary>
        internal PartTransferInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }



        #region DataPortal methods

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connManager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartTransferGet"))
            {
                cmd.Parameters.Add(connManager.CreateParameter("@p_PartTransferID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        // An unknown ID raises DataPortalException rather than returning an object
                        // filled with default values.
                        throw new DataPortalException(FASTER.Application.Common.ExceptionResources.PartTransferGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Maps reader columns onto the registered properties, so the column names must match what
        /// the procedure returns. Three of them differ from the property names: OutDate, InDate and
        /// UnitMeasurement. The part-number and comment columns are read with GetNullableString,
        /// while the storeroom, part name and unit columns are read with GetString.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            int i = rdr.GetInt32("PartTransferID");
            LoadProperty<int>(PartTransferIDProperty, i);
            LoadProperty<int>(FromPartIDProperty, rdr.GetInt32("FromPartID"));
            LoadProperty<int>(ToPartIDProperty, rdr.GetInt32("ToPartID"));
            LoadProperty<string>(FromStoreroomProperty, rdr.GetString("FromStoreroom"));
            LoadProperty<string>(ToStoreroomProperty, rdr.GetString("ToStoreroom"));
            LoadProperty<int>(PartTransferStatusIDProperty, rdr.GetInt32("PartTransferStatusID"));
            LoadProperty<DateTime?>(TransferOutDateProperty, rdr.GetNullableDateTime("OutDate"));
            LoadProperty<DateTime?>(TransferInDateProperty, rdr.GetNullableDateTime("InDate"));
            LoadProperty<string>(TransferInPartNumberProperty, rdr.GetNullableString("TransferInPartNumber"));
            LoadProperty<string>(TransferOutPartNumberProperty, rdr.GetNullableString("TransferOutPartNumber"));
            LoadProperty<decimal>(QtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty<string>(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty<string>(UMProperty, rdr.GetString("UnitMeasurement"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<string>(TransferOutCommentProperty, rdr.GetNullableString("TransferOutComment"));
            LoadProperty<string>(TransferInCommentProperty, rdr.GetNullableString("TransferInComment"));
        }
        #endregion


        #region Properties
        public int PartTransferID
        {
            get { return GetProperty<int>(PartTransferIDProperty); }
        }
        public int FromPartID
        {
            get { return GetProperty<int>(FromPartIDProperty); }
        }
        public int ToPartID
        {
            get { return GetProperty<int>(ToPartIDProperty); }
        }
        public string FromStoreroom
        {
            get { return GetProperty<string>(FromStoreroomProperty); }
        }
        public string ToStoreroom
        {
            get { return GetProperty<string>(ToStoreroomProperty); }
        }
        public int PartTransferStatusID
        {
            get { return GetProperty<int>(PartTransferStatusIDProperty); }
        }
        public decimal Qty
        {
            get { return GetProperty<decimal>(QtyProperty); }
        }
        public DateTime? TransferOutDate
        {
            // The loaded value is kept as read and passed through the ToLocalTime extension on
            // every get, so repeated reads do not compound the conversion.
            get { return GetProperty<DateTime?>(TransferOutDateProperty).ToLocalTime(); }
        }
        public DateTime? TransferInDate
        {
            get { return GetProperty<DateTime?>(TransferInDateProperty).ToLocalTime(); }
        }
        public string PartName
        {
            get { return GetProperty<string>(PartNameProperty); }
        }
        public string TransferInPartNumber
        {
            get { return GetProperty<string>(TransferInPartNumberProperty); }
        }
        public string TransferOutPartNumber
        {
            get { return GetProperty<string>(TransferOutPartNumberProperty); }
        }
        public string UM
        {
            get { return GetProperty<string>(UMProperty); }
        }
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }
        public DateTime CreatedDate
        {
            // Converted through Function.ToLocalTime on each read; the stored CreatedDate value
            // itself stays as loaded, and ModifiedDate below works the same way.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }
        public string TransferOutComment
        {
            get { return GetProperty<string>(TransferOutCommentProperty); }
        }
        public string TransferInComment
        {
            get { return GetProperty<string>(TransferInCommentProperty); }
        }
        #endregion

        #region SecurityHelper

        /// <summary>
        /// Returns true unconditionally, so the permission check in GetInfo never throws as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion


    }
}

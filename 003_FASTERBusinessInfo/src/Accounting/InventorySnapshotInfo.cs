/*
 * Loads a single inventory snapshot summary as a read-only CSLA object, holding line-item counts
 * and valuations for both the active items and all items. GetInfo passes the snapshot ID to the
 * data portal, which runs the Accounting.InventorySnapshotGet stored procedure in DataPortal_Fetch
 * and hands the first row to Fetch. The internal reader constructor reuses the same Fetch for a
 * caller that already holds a reader. Fetch fills every property from its own column except
 * CreatedUserName, which it looks up in a cached person record using the loaded CreatedUserID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using Csla;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class InventorySnapshotInfo : ReadOnlyBase<InventorySnapshotInfo>
    {
        #region Attributes

        /// <summary>
        /// Properties in this class are registered from lambdas, so CSLA takes each name from the
        /// expression rather than from a string literal.
        /// </summary>
        private static readonly PropertyInfo<int> InventorySnapshotIDProperty = RegisterProperty<int>(c => c.InventorySnapshotID);
        /// <summary>
        /// Gets Inventory Snapshot ID.
        /// </summary>
        /// <value>The Inventory Snapshot ID.</value>
        public int InventorySnapshotID
        {
            // Every getter in this class uses GetProperty, so CSLA's per-property read
            // authorization applies to each value.
            get { return GetProperty(InventorySnapshotIDProperty); }
        }

        private static readonly PropertyInfo<string> SnapshotTypeProperty = RegisterProperty<string>(c => c.SnapshotType);
        /// <summary>
        /// Gets Type of Inventory.
        /// </summary>
        /// <value>Type of Inventory.</value>
        public string SnapshotType
        {
            get { return GetProperty(SnapshotTypeProperty); }
        }

        private static readonly PropertyInfo<string> SnapshotFromProperty = RegisterProperty<string>(c => c.SnapshotFrom);
        /// <summary>
        /// Gets From / As of Date.
        /// </summary>
        /// <value>From / As of Date.</value>
        public string SnapshotFrom
        {
            // Held as a string exactly as GetString reads it from the SnapshotFrom column; no date
            // parsing happens here.
            get { return GetProperty(SnapshotFromProperty); }
        }

        private static readonly PropertyInfo<int> ActiveLineItemsProperty = RegisterProperty<int>(c => c.ActiveLineItems);
        /// <summary>
        /// Gets a count of Active Line Items.
        /// </summary>
        /// <value>The Count of Active Line Items.</value>
        public int ActiveLineItems
        {
            get { return GetProperty(ActiveLineItemsProperty); }
        }

        private static readonly PropertyInfo<decimal> ActiveValuationProperty = RegisterProperty<decimal>(c => c.ActiveValuation);
        /// <summary>
        /// Gets Total Valuation of Active Line Items.
        /// </summary>
        /// <value>Total Valuation.</value>
        public decimal ActiveValuation
        {
            get { return GetProperty(ActiveValuationProperty); }
        }

        private static readonly PropertyInfo<int> AllLineItemsProperty = RegisterProperty<int>(c => c.AllLineItems);
        /// <summary>
        /// Gets a count of All Line Items.
        /// </summary>
        /// <value>The Count of All Line Items.</value>
        public int AllLineItems
        {
            get { return GetProperty(AllLineItemsProperty); }
        }

        private static readonly PropertyInfo<decimal> AllValuationProperty = RegisterProperty<decimal>(c => c.AllValuation);
        /// <summary>
        /// Gets Total Valuation of All Line Items.
        /// </summary>
        /// <value>Total Valuation.</value>
        public decimal AllValuation
        {
            get { return GetProperty(AllValuationProperty); }
        }

        private static readonly PropertyInfo<int?> CreatedUserIDProperty = RegisterProperty<int?>(c => c.CreatedUserID);
        /// <summary>
        /// Gets User ID that created the Snapshot.
        /// </summary>
        /// <value>The User ID.</value>
        public int? CreatedUserID
        {
            // Nullable because Fetch reads it with GetNullableInt32. CreatedUserName is filled
            // only when this has a value.
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            // Converted with Function.ToLocalTime on each read, while the value loaded from the
            // CreatedDate column is kept as it was.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<string> CreatedUserNameProperty = RegisterProperty<string>(c => c.CreatedUserName);
        /// <summary>
        /// Gets User Name that created the Snapshot.
        /// </summary>
        /// <value>User Name.</value>
        public string CreatedUserName
        {
            // This is not a column of the snapshot result; Fetch derives it from the person cache.
            // With no CreatedUserID it stays at the property's registered default.
            get { return GetProperty(CreatedUserNameProperty); }
        }

        #endregion

        #region Constructors

        private InventorySnapshotInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// Fills the object from the reader's current row without calling Read, so the caller must
        /// advance the reader first.
        /// </summary>
        internal InventorySnapshotInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Gives CSLA the InventorySnapshotID as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(InventorySnapshotIDProperty);
        }

        #endregion

        #region Data Access
        public static bool CanGetObject()
        {
            // All users are allowed to retrieve an InventorySnapshot.
            return true;
        }

        public static InventorySnapshotInfo GetInfo(int inventorySnapshotID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "InventorySnapshotInfo"));

            // The int itself is the criteria, which makes the data portal call
            // DataPortal_Fetch(int). For example, GetInfo(42) sends @p_InventorySnapshotID = 42.
            return DataPortal.Fetch<InventorySnapshotInfo>(inventorySnapshotID);
        }
        
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager accessObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = accessObject.CreateCommand(CommandType.StoredProcedure, "Accounting.InventorySnapshotGet"))
                {
                    command.Parameters.Add(accessObject.CreateParameter("@p_InventorySnapshotID", criteria));
                    
                    using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read. If there is no row, the fetch throws a
                        // DataPortalException carrying the InventorySnapshotInfoGet resource
                        // message, so this path never returns an empty snapshot.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.InventorySnapshotInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(InventorySnapshotIDProperty, dr.GetInt32("InventorySnapshotID"));
            LoadProperty(SnapshotTypeProperty, dr.GetString("SnapshotType"));
            LoadProperty(SnapshotFromProperty, dr.GetString("SnapshotFrom"));
            LoadProperty(ActiveLineItemsProperty, dr.GetInt32("ActiveLineItems"));
            LoadProperty(ActiveValuationProperty, dr.GetDecimal("ActiveValuation"));
            LoadProperty(AllLineItemsProperty, dr.GetInt32("AllLineItems"));
            LoadProperty(AllValuationProperty, dr.GetDecimal("AllValuation"));
            LoadProperty(CreatedUserIDProperty, dr.GetNullableInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            // This check has to come after CreatedUserID is loaded, and when the ID is null no
            // person lookup is made. For example, CreatedUserID 15 leads to
            // PersonInfo.GetInfoByUserIDFromCache(15), and that record's FullName becomes
            // CreatedUserName.
            if (ReadProperty(CreatedUserIDProperty).HasValue)
            {
                LoadProperty(CreatedUserNameProperty, PersonInfo.GetInfoByUserIDFromCache(ReadProperty(CreatedUserIDProperty).Value).FullName);
            }
        }
        #endregion
    }
}

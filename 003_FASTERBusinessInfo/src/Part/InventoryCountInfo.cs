/*
 * Holds one read-only row of inventory count data for a part. It is loaded either by a single-part
 * fetch through the CSLA data portal, or by a list fetch that hands an open reader to an internal
 * constructor. GetInfo checks CanGetObject, and then DataPortal.Fetch calls DataPortal_Fetch,
 * which runs the InventoryCountInfoGet stored procedure for one part ID and passes the first row
 * to Fetch. Fetch copies each column into a registered property with LoadProperty, builds FullName
 * from the name parts, and reads PartStatus only when the caller says the row carries it. Every
 * public property is a getter, so values are set only inside Fetch.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Part
{
    [Serializable()]
    public class InventoryCountInfo : ReadOnlyBase<InventoryCountInfo>
    {
        #region Business Methods

        /// <summary>
        /// These properties are registered with an explicit name and label, and GetProperty and
        /// LoadProperty key on that name. The reader column is mapped separately in Fetch and can
        /// differ: AltLocation reads AlternateLocation, StockType reads PartStockTypeID, and
        /// LastInventoriedDate reads LastInventoried.
        /// </summary>
        private static readonly PropertyInfo<int?> PartIDProperty = RegisterProperty<int?>(typeof(InventoryCountInfo), new PropertyInfo<int?>("PartID", "Part ID"));
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(InventoryCountInfo), new PropertyInfo<string>("Storeroom", "Storeroom"));
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(InventoryCountInfo), new PropertyInfo<string>("PartNumber", "Part Number"));
        private static readonly PropertyInfo<int?> UnitOfIssueProperty = RegisterProperty<int?>(typeof(InventoryCountInfo), new PropertyInfo<int?>("UnitOfIssue", "Unit Of Issue"));
        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(typeof(InventoryCountInfo), new PropertyInfo<string>("BinLocation", "Bin Location"));
        private static readonly PropertyInfo<string> AltLocationProperty = RegisterProperty<string>(typeof(InventoryCountInfo), new PropertyInfo<string>("AltLocation", "Alt Location"));
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(InventoryCountInfo), new PropertyInfo<string>("PartName", "Part Name"));
        private static readonly PropertyInfo<DateTime?> LastInventoriedDateProperty = RegisterProperty<DateTime?>(typeof(InventoryCountInfo), new PropertyInfo<DateTime?>("LastInventoriedDate", "Last Inventoried Date"));
        private static readonly PropertyInfo<int?> InventoriedByProperty = RegisterProperty<int?>(typeof(InventoryCountInfo), new PropertyInfo<int?>("InventoriedBy", "Inventoried By"));
        private static readonly PropertyInfo<int?> StockTypeProperty = RegisterProperty<int?>(typeof(InventoryCountInfo), new PropertyInfo<int?>("StockType", "Stock Type"));
        private static readonly PropertyInfo<decimal?> CountProperty = RegisterProperty<decimal?>(typeof(InventoryCountInfo), new PropertyInfo<decimal?>("Count", "Count"));
        private static readonly PropertyInfo<int?> CycleNumberProperty = RegisterProperty<int?>(typeof(InventoryCountInfo), new PropertyInfo<int?>("CycleNumber", "Cycle Number"));
        private static readonly PropertyInfo<string> AdditionalCommentProperty = RegisterProperty<string>(typeof(InventoryCountInfo), new PropertyInfo<string>("AdditionalComment", "Additional Comment"));
        private static readonly PropertyInfo<decimal?> VarianceProperty = RegisterProperty<decimal?>(typeof(InventoryCountInfo), new PropertyInfo<decimal?>("Variance", "Variance"));
        private static readonly PropertyInfo<int?> AdjustmentReasonIDProperty = RegisterProperty<int?>(typeof(InventoryCountInfo), new PropertyInfo<int?>("AdjustmentReasonID", "Adjustment Reason ID"));
        /// <summary>
        /// These registrations take the name from the lambda's property rather than from a string,
        /// so the registered name follows the public property it points at.
        /// </summary>
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);
        private static readonly PropertyInfo<string> PartStockTypeDescProperty = RegisterProperty<string>(c => c.PartStockTypeDesc);
        private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        private static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);
        private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        /// <summary>
        /// FullName has no column of its own; Fetch composes it from the first name, middle initial
        /// and last name after those are loaded.
        /// </summary>
        private static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        private static readonly PropertyInfo<bool> IsTransactionExistsProperty = RegisterProperty<bool>(c => c.IsTransactionExists);
        /// <summary>
        /// PartStatus keeps its default of null unless Fetch was called with isPartStatus set to
        /// true.
        /// </summary>
        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(c => c.PartStatus);

        public int? PartID
        {
            get { return GetProperty(PartIDProperty); }
        }
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }
        public int? UnitOfIssue
        {
            get { return GetProperty(UnitOfIssueProperty); }
        }
        public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
        }
        public string AltLocation
        {
            get { return GetProperty(AltLocationProperty); }
        }
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }
        public DateTime? LastInventoriedDate
        {
            // Each read passes the loaded value through Function.ToLocalTime, while the stored
            // property keeps what the reader returned. PhysicalInventoryCriteria goes the other
            // way and uses Function.ToUtc for its date filters.
            get { return Function.ToLocalTime(GetProperty(LastInventoriedDateProperty)); }
        }
        public int? InventoriedBy
        {
            get { return GetProperty(InventoriedByProperty); }
        }
        public int? StockType
        {
            get { return GetProperty(StockTypeProperty); }
        }
        public decimal? Count
        {
            get { return GetProperty(CountProperty); }
        }
        public int? CycleNumber
        {
            get { return GetProperty(CycleNumberProperty); }
        }
        public string AdditionalComment
        {
            get { return GetProperty(AdditionalCommentProperty); }
        }
        public decimal? Variance
        {
            get { return GetProperty(VarianceProperty); }
        }
        public int? AdjustmentReasonID
        {
            get { return GetProperty(AdjustmentReasonIDProperty); }
        }
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }
        public string PartStockTypeDesc
        {
            get { return GetProperty(PartStockTypeDescProperty); }
        }
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
        }
        public string MiddleInitial
        {
            get { return GetProperty(MiddleInitialProperty); }
        }
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
        }
        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
        }
        /// <summary>
        /// This flag is loaded with GetBoolean rather than a nullable reader method, unlike the
        /// other columns.
        /// </summary>
        public bool IsTransactionExists
        {
            get { return GetProperty(IsTransactionExistsProperty); }
        }
        public string PartStatus
        {
            get
            {
                return GetProperty(PartStatusProperty);
            }
        }

        #endregion Business Methods

        #region " Constructors "
        /// <summary>
        /// The constructor is private, so instances come only from GetInfo through the data portal
        /// or from the internal reader constructors.
        /// </summary>
        private InventoryCountInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// List fetches whose rows have no PartStatus column use this constructor; it calls Fetch
        /// with isPartStatus false, so that column is not read.
        /// </summary>
        internal InventoryCountInfo(NullableDataReader dr)
        {
            this.Fetch(dr, false);
        }

        /// <summary>
        /// List fetches that pass true use this constructor, so Fetch also reads PartStatus from
        /// the current reader row.
        /// </summary>
        internal InventoryCountInfo(NullableDataReader dr, bool isPartStatus)
        {
            this.Fetch(dr, isPartStatus);
        }
        #endregion " Constructors "

        #region " Factory Methods "
        /// <summary>
        /// This returns true unconditionally, so the SecurityException branches that test it are
        /// not reached as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Checks CanGetObject, then asks the data portal for a new instance and calls
        /// DataPortal_Fetch with partID. A part with no matching row ends in the
        /// DataPortalException thrown there rather than in an empty object.
        /// </summary>
        public static InventoryCountInfo GetInfo(int partID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InventoryCountInfo"));

            return DataPortal.Fetch<InventoryCountInfo>(partID);
        }
        #endregion " Factory Methods "

        #region " Making it work "
        /// <summary>
        /// Runs InventoryCountInfoGet with the part ID on a connection from GetMultiTennantManager.
        /// The nested using blocks dispose the reader, then the command, then the connection,
        /// including when an exception is thrown.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.InventoryCountInfoGet"))
                {
                    cmd.Parameters.Add(connManager.CreateParameter("@p_PartID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is consumed, and any further rows are ignored. When
                        // no row comes back, it throws instead of leaving every property null.
                        if (dr.Read())
                        { this.Fetch(dr, false); }
                        else
                        { throw new DataPortalException(ExceptionResources.InventoryCountInfoGet, this); }
                    }
                }
            }
        }

        /// <summary>
        /// Reads only the row the reader is currently on, so the caller must already have called
        /// Read and got true. The nullable getters let database nulls load as null.
        /// </summary>
        private void Fetch(NullableDataReader dr, bool isPartStatus)
        {
            LoadProperty(PartIDProperty, dr.GetNullableInt32("PartID"));
            LoadProperty(AdjustmentReasonIDProperty, dr.GetNullableInt32("AdjustmentReasonID"));
            LoadProperty(StoreroomProperty, dr.GetNullableString("Storeroom"));
            LoadProperty(PartNumberProperty, dr.GetNullableString("PartNumber"));
            LoadProperty(UnitOfIssueProperty, dr.GetNullableInt32("UnitOfIssue"));
            LoadProperty(BinLocationProperty, dr.GetNullableString("BinLocation"));
            LoadProperty(AltLocationProperty, dr.GetNullableString("AlternateLocation"));
            LoadProperty(PartNameProperty, dr.GetNullableString("PartName"));
            LoadProperty(LastInventoriedDateProperty, dr.GetNullableDateTime("LastInventoried"));
            LoadProperty(InventoriedByProperty, dr.GetNullableInt32("InventoriedBy"));
            LoadProperty(StockTypeProperty, dr.GetNullableInt32("PartStockTypeID"));
            LoadProperty(CountProperty, dr.GetNullableDecimal("Count"));
            LoadProperty(CycleNumberProperty, dr.GetNullableInt32("CycleNumber"));
            LoadProperty(AdditionalCommentProperty, dr.GetNullableString("AdditionalComment"));
            LoadProperty(VarianceProperty, dr.GetNullableDecimal("Variance"));
            LoadProperty(UnitMeasureProperty, dr.GetNullableString("UnitMeasure"));
            LoadProperty(PartStockTypeDescProperty, dr.GetNullableString("PartStockTypeDesc"));
            LoadProperty(FirstNameProperty, dr.GetNullableString("FirstName"));
            LoadProperty(MiddleInitialProperty, dr.GetNullableString("MiddleInitial"));
            LoadProperty(LastNameProperty, dr.GetNullableString("LastName"));
            // ReadProperty returns the values just loaded. For example, "First", a null middle
            // initial and "Last" give "First Last", while a middle initial of "M" gives "First M
            // Last". A null first or last name formats as empty, which leaves a stray space.
            if (string.IsNullOrEmpty(ReadProperty(MiddleInitialProperty)))
            {
                LoadProperty(FullNameProperty, string.Format("{0} {1}", ReadProperty(FirstNameProperty), ReadProperty(LastNameProperty)));
            }
            else
            {
                LoadProperty(FullNameProperty, string.Format("{0} {1} {2}", ReadProperty(FirstNameProperty), ReadProperty(MiddleInitialProperty), ReadProperty(LastNameProperty)));
            }
            LoadProperty(IsTransactionExistsProperty, dr.GetBoolean("IsTransactionExists"));
            // The single-part fetch passes false, so objects returned by GetInfo always have
            // PartStatus null.
            if (isPartStatus)
            {
                LoadProperty(PartStatusProperty, dr.GetNullableString("PartStatus"));
            }
        }
        #endregion

    }
}

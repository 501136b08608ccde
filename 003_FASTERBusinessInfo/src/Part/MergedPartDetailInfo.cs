/*
 * Loads read-only merged part detail records through the CSLA data portal, either one record by
 * its ID or a whole list. GetInfo passes the ID to DataPortal_Fetch, which runs the
 * Inventory.MergedPartDetailGet stored procedure with that ID and copies the first row into
 * properties through Fetch. The list's DataPortal_Fetch runs the same procedure with no parameter
 * and builds one MergedPartDetailInfo per row through the internal reader constructor. Both paths
 * share Fetch, so its column names must match what the procedure returns. Values are set only
 * while loading and are read back through getter-only properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlTypes;

using Csla;

using FASTER.Application.Common;
namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Summary description for MergedPartDetail info
    /// </summary>
    [System.Serializable()]
    public class MergedPartDetailInfo : ReadOnlyBase<MergedPartDetailInfo>
    {
        #region Properties Name

        /// <summary>
        /// These registered CSLA descriptors back the public getters: Fetch fills them with
        /// LoadProperty and the getters read them with GetProperty. A new column therefore needs a
        /// descriptor here, a LoadProperty call in Fetch and a getter.
        /// </summary>
        private static readonly PropertyInfo<int> MergedPartDetailIDProperty = RegisterProperty<int>(c => c.MergedPartDetailID);
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(c => c.PartStatus);
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        private static readonly PropertyInfo<int> PartTypeIDProperty = RegisterProperty<int>(c => c.PartTypeID);
        private static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty<int>(c => c.PartStockTypeID);
        private static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty<string>(c => c.PartCategory);
        /// <summary>
        /// AccountID, VendorID and PartVarianceID are int? and are filled with GetNullableInt32, so
        /// they can hold no value, while the plain int descriptors are filled with GetInt32.
        /// </summary>
        private static readonly PropertyInfo<int?> AccountIDProperty = RegisterProperty<int?>(c => c.AccountID);
        private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(c => c.VendorID);
        private static readonly PropertyInfo<string> RepairTypeProperty = RegisterProperty<string>(c => c.RepairType);
        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(c => c.PartDesc);
        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(c => c.BinLocation);
        private static readonly PropertyInfo<string> AlternateLocationProperty = RegisterProperty<string>(c => c.AlternateLocation);
        private static readonly PropertyInfo<int?> PartVarianceIDProperty = RegisterProperty<int?>(c => c.PartVarianceID);
        private static readonly PropertyInfo<int> CycleNumberProperty = RegisterProperty<int>(c => c.CycleNumber);
        private static readonly PropertyInfo<bool> IsCycleDoneProperty = RegisterProperty<bool>(c => c.IsCycleDone);
        #endregion
        #region Constructors

        /// <summary>
        /// Private, so single instances come from GetInfo through the data portal, which can still
        /// create them.
        /// </summary>
        private MergedPartDetailInfo() { }

        /// <summary>
        /// MergedPartDetailInfoList uses this to build one item from the reader's current row. The
        /// caller must already have called Read, and this constructor does not advance the reader.
        /// </summary>
        internal MergedPartDetailInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        #region Overriden properties

        /// <summary>
        /// Gives the CSLA base the MergedPartDetailID as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(MergedPartDetailIDProperty);
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns true unconditionally, so the permission check in GetInfo does not throw as the
        /// code stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Asks the data portal to fetch by ID, and CSLA routes the int criteria to the private
        /// DataPortal_Fetch(Int32). If no row matches, the DataPortalException thrown there is what
        /// the caller sees.
        /// </summary>
        public static MergedPartDetailInfo GetInfo(Int32 mergedPartDetailID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MergedPartDetailInfo"));

            return DataPortal.Fetch<MergedPartDetailInfo>(mergedPartDetailID);
        }
        #endregion
        #region DataPortal

        /// <summary>
        /// Opens a tenant-scoped connection manager, runs the procedure for one ID and reads only
        /// the first row. The using blocks dispose the reader, command and manager in reverse
        /// order, even when Fetch fails or the throw leaves early.
        /// </summary>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = manager.CreateCommand(CommandType.StoredProcedure,"Inventory.MergedPartDetailGet" ))
                {
                    command.Parameters.Add(manager.CreateParameter("@p_MergedPartDetailID",criteria));
                    
                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // An empty result, for example an ID that matches no row, throws instead
                        // of returning an object filled with default values.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.MergedPartDetailInfoGet, this);
                    }
                }
            }
        }
        #endregion

        #region Fetch

        /// <summary>
        /// Copies one row into the properties by column name. The reader must already be positioned
        /// on a row, and every column name used here must exist in the procedure's result set.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(MergedPartDetailIDProperty, rdr.GetInt32("MergedPartDetailID"));
            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(PartStatusProperty, rdr.GetString("PartStatus"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(PartTypeIDProperty, rdr.GetInt32("PartTypeID"));
            LoadProperty(PartStockTypeIDProperty, rdr.GetInt32("PartStockTypeID"));
            // From here on, the columns read with the GetNullable methods are the ones treated as
            // possibly empty; the earlier GetString and GetInt32 reads are used for the required
            // fields.
            LoadProperty(PartCategoryProperty, rdr.GetNullableString("PartCategory"));
            LoadProperty(AccountIDProperty, rdr.GetNullableInt32("AccountID"));
            LoadProperty(VendorIDProperty, rdr.GetNullableInt32("VendorID"));
            LoadProperty(RepairTypeProperty, rdr.GetNullableString("RepairType"));
            LoadProperty(PartDescProperty, rdr.GetNullableString("PartDesc"));
            LoadProperty(BinLocationProperty, rdr.GetNullableString("BinLocation"));
            LoadProperty(AlternateLocationProperty, rdr.GetNullableString("AlternateLocation"));
            LoadProperty(PartVarianceIDProperty, rdr.GetNullableInt32("PartVarianceID"));
            // CycleNumber and IsCycleDone use the plain readers, like the key fields above.
            LoadProperty(CycleNumberProperty, rdr.GetInt32("CycleNumber"));
            LoadProperty(IsCycleDoneProperty, rdr.GetBoolean("IsCycleDone"));
        }
        #endregion
        #region Properties
        /// <summary>
        /// The properties have getters only, so values change only through a new fetch.
        /// </summary>
        public Int32 MergedPartDetailID
        {
            get
            {
                return GetProperty(MergedPartDetailIDProperty);
            }
        }
        public String PartNumber
        {
            get
            {
                return GetProperty(PartNumberProperty);
            }
        }
        public String Storeroom
        {
            get
            {
                return GetProperty(StoreroomProperty);
            }
        }
        public String PartStatus
        {
            get
            {
                return GetProperty(PartStatusProperty);
            }
        }
        public String PartName
        {
            get
            {
                return GetProperty(PartNameProperty);
            }
        }
        public int PartTypeID
        {
            get
            {
                return GetProperty(PartTypeIDProperty);
            }
        }
        public int PartStockTypeID
        {
            get
            {
                return GetProperty(PartStockTypeIDProperty);
            }
        }
        public String PartCategory
        {
            get
            {
                return GetProperty(PartCategoryProperty);
            }
        }
        public int? AccountID
        {
            get
            {
                return GetProperty(AccountIDProperty);
            }
        }
        public int? VendorID
        {
            get
            {
                return GetProperty(VendorIDProperty);
            }
        }
        public String RepairType
        {
            get
            {
                return GetProperty(RepairTypeProperty);
            }
        }
        public String PartDesc
        {
            get
            {
                return GetProperty(PartDescProperty);
            }
        }
        public String BinLocation
        {
            get
            {
                return GetProperty(BinLocationProperty);
            }
        }
        public String AlternateLocation
        {
            get
            {
                return GetProperty(AlternateLocationProperty);
            }
        }
        public int? PartVarianceID
        {
            get
            {
                return GetProperty(PartVarianceIDProperty);
            }
        }
        public int CycleNumber
        {
            get
            {
                return GetProperty(CycleNumberProperty);
            }
        }
        public bool IsCycleDone
        {
            get
            {
                return GetProperty(IsCycleDoneProperty);
            }
        }
        #endregion
    }
    #region Collection
    /// <summary>
    /// Summary description for MergedPartDetail list
    /// </summary>
    [Serializable()]
    public class MergedPartDetailInfoList : ReadOnlyListBase<MergedPartDetailInfoList, MergedPartDetailInfo>
    {
        #region Private Constructor
        /// <summary>
        /// Private, so lists are obtained through GetInfoList.
        /// </summary>
        private MergedPartDetailInfoList() { }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Fetches the whole list with no criteria, which CSLA routes to the parameterless
        /// DataPortal_Fetch.
        /// </summary>
        public static MergedPartDetailInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MergedPartDetailInfoList"));

            return DataPortal.Fetch<MergedPartDetailInfoList>();
        }
        #endregion

        #region DataPortal Methods

        /// <summary>
        /// Builds the list row by row from the procedure result. List-changed events are switched
        /// off so that Add raises no per-row notification, and IsReadOnly is lowered because the
        /// read-only base rejects Add while it is set.
        /// </summary>
        protected void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Unlike the single-item fetch, no @p_MergedPartDetailID parameter is added here,
                // and the list holds every row the procedure returns for this call.
                using (var command = dalManager.CreateCommand(CommandType.StoredProcedure,"Inventory.MergedPartDetailGet"))
                {
                    // Each Read moves to the next row, and the internal constructor copies that
                    // row through Fetch. A result with zero rows leaves the list empty instead of
                    // throwing.
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader()))
                        while (dataReader.Read())
                            Add(new MergedPartDetailInfo(dataReader));
                }
            }
            // Restoring the read-only flag and event raising after loading makes the list
            // immutable to callers. Both steps come after the using blocks, so they run once all
            // rows have been added.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
    #endregion
}

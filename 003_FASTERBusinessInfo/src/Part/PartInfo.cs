using System;
using System.Collections.Generic;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Data;

namespace FASTER.BusinessInfo.Part {
    /// <summary>
    /// Read-only snapshot of one inventory part row. Every instance is filled by Fetch from a row
    /// of Inventory.PartGet, either through the data portal or through the internal reader
    /// constructor used by PartInfoList.
    /// </summary>
    [Serializable]
    public class PartInfo : ReadOnlyBase<PartInfo> {
        #region Properties

        /// <summary>
        /// Properties declared with the long form register an explicit friendly name, which CSLA
        /// uses when it reports the property. The lambda form used further down takes its name from
        /// the member itself.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartInfo), new PropertyInfo<int>("PartID", "Part ID"));
        /// <summary>
        /// PartID
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("PartNumber", "Part Number"));
        /// <summary>
        /// Part Number
        /// </summary>
        public string PartNumber {
            get { return GetProperty(PartNumberProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("Storeroom", "Storeroom"));
        /// <summary>
        /// Storeroom
        /// </summary>
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        /// <summary>
        /// StoreroomDesc
        /// </summary>
        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("PartStatus", "Part Status"));
        /// <summary>
        /// PartStatus
        /// </summary>
        public string PartStatus
        {
            get { return GetProperty(PartStatusProperty); }
        }

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("PartName", "Part Name"));
        /// <summary>
        /// Part Name.
        /// </summary>
        public string PartName {
            get { return GetProperty(PartNameProperty); }
        }

        private static readonly PropertyInfo<int> PartTypeIDProperty = RegisterProperty<int>(typeof(PartInfo), new PropertyInfo<int>("PartTypeID", "Part Type ID"));
        /// <summary>
        /// Part Type ID.
        /// </summary>
        public int PartTypeID {
            get { return GetProperty(PartTypeIDProperty); }
        }

        private static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty<int>(typeof(PartInfo), new PropertyInfo<int>("PartStockTypeID", "Part Stock Type ID"));
        /// <summary>
        /// Part Stock Type ID.
        /// </summary>
        public int PartStockTypeID {
            get { return GetProperty(PartStockTypeIDProperty); }
        }

        private static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("PartCategory", "Part Category"));
        /// <summary>
        /// Part Category.
        /// </summary>
        public string PartCategory {
            get { return GetProperty(PartCategoryProperty); }
        }

        /// <summary>
        /// VendorID, AccountID and PartVarianceID are nullable because Fetch reads them with
        /// GetNullableInt32, so a database null reaches callers as null rather than as zero.
        /// </summary>
        private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(typeof(PartInfo), new PropertyInfo<int?>("VendorID", "Vendor ID"));
        /// <summary>
        /// Vendor ID.
        /// </summary>
        public int? VendorID {
            get { return GetProperty(VendorIDProperty); }
        }

        private static readonly PropertyInfo<int?> AccountIDProperty = RegisterProperty<int?>(typeof(PartInfo), new PropertyInfo<int?>("AccountID", "Account ID"));
        /// <summary>
        /// Account ID.
        /// </summary>
        public int? AccountID {
            get { return GetProperty(AccountIDProperty); }
        }

        private static readonly PropertyInfo<string> RepairTypeProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("RepairType", "Repair Type"));
        /// <summary>
        /// Repair Type.
        /// </summary>
        public string RepairType {
            get { return GetProperty(RepairTypeProperty); }
        }

        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("PartDesc", "Part Description"));
        /// <summary>
        /// Part Description.
        /// </summary>
        public string PartDesc {
            get { return GetProperty(PartDescProperty); }
        }

        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("BinLocation", "Bin Location"));
        /// <summary>
        /// Bin Location.
        /// </summary>
        public string BinLocation {
            get { return GetProperty(BinLocationProperty); }
        }

        private static readonly PropertyInfo<string> AlternateLocationProperty = RegisterProperty<string>(typeof(PartInfo), new PropertyInfo<string>("AlternateLocation", "Alternate Location"));
        /// <summary>
        /// Alternate Location.
        /// </summary>
        public string AlternateLocation {
            get { return GetProperty(AlternateLocationProperty); }
        }

        private static readonly PropertyInfo<int?> PartVarianceIDProperty = RegisterProperty<int?>(typeof(PartInfo), new PropertyInfo<int?>("PartVarianceID", "Part Variance ID"));
        /// <summary>
        /// Part Variance ID.
        /// </summary>
        public int? PartVarianceID {
            get { return GetProperty(PartVarianceIDProperty); }
        }

        private static readonly PropertyInfo<int> CycleNumberProperty = RegisterProperty<int>(typeof(PartInfo), new PropertyInfo<int>("CycleNumber", "Cycle Number"));
        /// <summary>
        /// Cycle Number.
        /// </summary>
        public int CycleNumber {
            get { return GetProperty(CycleNumberProperty); }
        }

        private static readonly PropertyInfo<bool> IsCycleDoneProperty = RegisterProperty<bool>(typeof(PartInfo), new PropertyInfo<bool>("IsCycleDone", "Is Cycle Done"));
        /// <summary>
        /// Is Cycle Done.
        /// </summary>
        public bool IsCycleDone {
            get { return GetProperty(IsCycleDoneProperty); }
        }

        /// <summary>
        /// UnitOfOrder, UnitOfIssue and UnitMultiplier are read with GetInt32, so the stored
        /// procedure has to return a value for each of them on every row.
        /// </summary>
        private static readonly PropertyInfo<int> UnitOfOrderProperty = RegisterProperty<int>(c => c.UnitOfOrder);
        /// <summary>
        /// UnitOfOrder
        /// </summary>
        public int UnitOfOrder
        {
            get { return GetProperty(UnitOfOrderProperty); }
        }

        private static readonly PropertyInfo<int> UnitOfIssueProperty = RegisterProperty<int>(c => c.UnitOfIssue);
        /// <summary>
        /// UnitOfIssue
        /// </summary>
        public int UnitOfIssue
        {
            get { return GetProperty(UnitOfIssueProperty); }
        }

        private static readonly PropertyInfo<int> UnitMultiplierProperty = RegisterProperty<int>(c => c.UnitMultiplier);
        /// <summary>
        /// UnitMultiplier
        /// </summary>
        public int UnitMultiplier
        {
            get { return GetProperty(UnitMultiplierProperty); }
        }

        private static readonly PropertyInfo<string> UnitOfOrderMeasureProperty = RegisterProperty<string>(c => c.UnitOfOrderMeasure);
        /// <summary>
        /// UnitOfOrderMeasure
        /// </summary>
        public string UnitOfOrderMeasure
        {
            get { return GetProperty(UnitOfOrderMeasureProperty); }
        }

        private static readonly PropertyInfo<string> UnitOfIssueMeasureProperty = RegisterProperty<string>(c => c.UnitOfIssueMeasure);
        /// <summary>
        /// UnitOfIssueMeasure
        /// </summary>
        public string UnitOfIssueMeasure
        {
            get { return GetProperty(UnitOfIssueMeasureProperty); }
        }

        private static readonly PropertyInfo<string> PartStockTypeDescProperty = RegisterProperty<string>(c => c.PartStockTypeDesc);
        /// <summary>
        /// PartStockTypeDesc
        /// </summary>
        public string PartStockTypeDesc
        {
            get { return GetProperty(PartStockTypeDescProperty); }
        }

        private static readonly PropertyInfo<string> PartTypeDescProperty = RegisterProperty<string>(c => c.PartTypeDesc);
        /// <summary>
        /// Gets PartTypeDesc.
        /// </summary>
        public string PartTypeDesc {
            get { return GetProperty(PartTypeDescProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The private constructor makes the data portal the only way to create an instance from
        /// outside the assembly.
        /// </summary>
        private PartInfo() { }

        /// <summary>
        /// Loads from a safe data reader.
        /// </summary>
        /// <param name="dr"></param>
        internal PartInfo(NullableDataReader dr) {
            Fetch(dr);
        }

        #endregion

        #region   Overrides for Identity;
        /// <summary>
        /// Returns the value of the CSLA object Id property.
        /// </summary>
        /// <returns>The identity value.</returns>
        protected override object GetIdValue() {
            return ReadProperty(PartIDProperty);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current principal has permissions to retrieve the object.
        /// </summary>
        /// <returns>true if the user has permissions; otherwise false.</returns>
        public static bool CanGetObject() {
            return true;
        }

        /// <summary>
        /// Retrieves a component from the database.
        /// </summary>
        /// <param name="partID">PartID</param>
        /// <returns>Part object</returns>
        public static PartInfo Get(int partID) {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartInfo).Name));

            // The int overload of DataPortal_Fetch runs for this call. It throws a
            // DataPortalException when no row matches the ID.
            return DataPortal.Fetch<PartInfo>(partID);
        }

        /// <summary>
        /// Retrieves an instance using the specified part number and storeroom.
        /// </summary>
        /// <param name="partNumber">The part number that specifies the part to retrieve.</param>
        /// <param name="storeroom">The storeroom to which the part must belong.</param>
        /// <param name="isLegacy">A value indicating whether the part is a legacy part.</param>
        /// <returns>An instance of <see cref="PartInfo"/> corresponding to the specified criteria.</returns>
        /// <exception cref="System.Security.SecurityException">Thrown when the user does not have permission to view the object.</exception>
        /// <exception cref="Csla.DataPortalException">Thrown when an error occurs during the data operation.</exception>
        public static PartInfo GetInfo(string partNumber, string storeroom, bool isLegacy = true) {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartInfo).Name));

            var criteria = new Criteria(partNumber, storeroom, isLegacy);
            return DataPortal.Fetch<PartInfo>(criteria);
        }
        #endregion


        #region Data Access

        private void DataPortal_Fetch(int criteria) {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartGet")) {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        if (dr.Read()) {
                            Fetch(dr);
                        } else {
                            // A missing part is reported as an exception here rather than as a
                            // null, so callers of Get never need to test for null.
                            throw new DataPortalException(ExceptionResources.PartInfoGet, this);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Fetches a part information based on the specified criteria.
        /// </summary>
        /// <param name="criteria">The criteria used to filter the data.</param>
        /// <exception cref="DataPortalException">Thrown when a part cannot be found and the criteria represents a legacy part.</exception>
        /// <remarks>
        /// This method uses the database to fetch the part information. It tries to find a part with the specified part number and storeroom.
        /// If no part is found and the criteria represents a legacy part, it throws an exception.
        /// </remarks>
        private void DataPortal_Fetch(Criteria criteria) {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartGet")) {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", criteria.PartNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", criteria.Storeroom));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        if (dr.Read()) {
                            Fetch(dr);
                        } else {
                            // When a non-legacy lookup finds nothing, this method returns normally
                            // and the object stays empty. Callers can test PartID == 0 to detect
                            // the miss.
                            if (criteria.IsLegacy)
                                throw new DataPortalException(ExceptionResources.PartInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The column names must match what Inventory.PartGet returns. GetInt32, GetString and
        /// GetBoolean are used for the columns that must always be present, and GetNullable* for
        /// the optional ones.
        /// </summary>
        private void Fetch(NullableDataReader dr) {
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartNumberProperty, dr.GetString("PartNumber"));
            LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            LoadProperty(StoreroomDescProperty, dr.GetString("StoreroomDesc"));
            LoadProperty(PartStatusProperty, dr.GetString("PartStatus"));
            LoadProperty(PartNameProperty, dr.GetString("PartName"));
            LoadProperty(PartTypeIDProperty, dr.GetInt32("PartTypeID"));
            LoadProperty(PartStockTypeIDProperty, dr.GetInt32("PartStockTypeID"));
            LoadProperty(PartCategoryProperty, dr.GetNullableString("PartCategory"));
            LoadProperty(AccountIDProperty, dr.GetNullableInt32("AccountID"));
            LoadProperty(VendorIDProperty, dr.GetNullableInt32("VendorID"));
            LoadProperty(RepairTypeProperty, dr.GetNullableString("RepairType"));
            LoadProperty(PartDescProperty, dr.GetNullableString("PartDesc"));
            LoadProperty(BinLocationProperty, dr.GetNullableString("BinLocation"));
            LoadProperty(AlternateLocationProperty, dr.GetNullableString("AlternateLocation"));
            LoadProperty(PartVarianceIDProperty, dr.GetNullableInt32("PartVarianceID"));
            LoadProperty(CycleNumberProperty, dr.GetInt32("CycleNumber"));
            LoadProperty(IsCycleDoneProperty, dr.GetBoolean("IsCycleDone"));
            LoadProperty(UnitMultiplierProperty, dr.GetInt32("UnitMultiplier"));
            LoadProperty(UnitOfIssueProperty, dr.GetInt32("UnitOfIssue"));
            LoadProperty(UnitOfOrderProperty, dr.GetInt32("UnitOfOrder"));
            LoadProperty(UnitOfIssueMeasureProperty, dr.GetString("UnitOfIssueMeasure"));
            LoadProperty(UnitOfOrderMeasureProperty, dr.GetString("UnitOfOrderMeasure"));
            LoadProperty(PartStockTypeDescProperty, dr.GetString("PartStockTypeDesc"));
            LoadProperty(PartTypeDescProperty, dr.GetString("PartTypeDesc"));
        }

        #endregion

        #region Get System Information

        [Serializable()]
        private class Criteria : CriteriaBase<Criteria> {
            public static readonly PropertyInfo<String> PartNumberProperty = RegisterProperty<String>(c => c.PartNumber);
            public String PartNumber {
                get { return ReadProperty(PartNumberProperty); }
                set { LoadProperty(PartNumberProperty, value); }
            }

            public static readonly PropertyInfo<String> StoreroomProperty = RegisterProperty<String>(c => c.Storeroom);
            public String Storeroom {
                get { return ReadProperty(StoreroomProperty); }
                set { LoadProperty(StoreroomProperty, value); }
            }

            public static readonly PropertyInfo<bool> IsLegacyProperty = RegisterProperty<bool>(c => c.IsLegacy);
            public bool IsLegacy {
                get { return ReadProperty(IsLegacyProperty); }
                set { LoadProperty(IsLegacyProperty, value); }
            }

            public Criteria(string partNumber, string storeroom, bool isLegacy) {
                PartNumber = partNumber;
                Storeroom = storeroom;
                IsLegacy = isLegacy;
            }

        }

        /// <summary>
        /// Gets the part ID of a part number within a given storeroom.
        /// </summary>
        /// <param name="partNumber">The number of the part in question.</param>
        /// <param name="storeroom">The ID of the warehouse that contains the part.</param>
        /// <returns>The PartID of the required part.</returns>
        public static int GetPartID(string partNumber, string storeroom) {
            return (DataPortal.Execute<GetPartIDCommand>(new GetPartIDCommand(partNumber, storeroom))).PartID;
        }

        /// <summary>
        /// Represents a command to retrieve part IDs based on a part number.
        /// </summary>
        /// <remarks>
        /// This class is marked as serializable to support serialization and deserialization, which is necessary for passing the command 
        /// across different application domains or networked environments.
        /// </remarks>
        [Serializable()]
        private class GetPartIDCommand : CommandBase<GetPartIDCommand> {

            private readonly string _partNumber;
            private readonly string _storeroom;
            private int _partID;
            public int PartID {
                get { return _partID; }
            }

            public GetPartIDCommand(string partNumber, string storeroom) {
                _partNumber = partNumber;
                _storeroom = storeroom;
            }

            protected override void DataPortal_Execute() {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartIDGet")) {
                        // A part number that is null, empty or only whitespace is left out of the
                        // parameters entirely, rather than being sent as an empty value. In that
                        // case only @p_Storeroom is passed to the procedure.
                        if (!string.IsNullOrWhiteSpace(_partNumber))
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", _partNumber));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", _storeroom));
                        var result = cmd.ExecuteScalar();
                        if (result != null) {
                            _partID = Convert.ToInt32(result);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Return a list of part IDs that match the part number by searching the entire inventory not limited to individual warehouses of the current company.
        /// </summary>
        /// <param name="partNumber">The number of the part in question.</param>
        /// <returns>The PartIDs matching the part number.</returns>
        public static List<int> GetPartIDs(string partNumber) {
            // Never returns null. The list is created in the command's constructor, so when
            // nothing matches the caller gets an empty list.
            return DataPortal.Execute<GetPartIDsCommand>(new GetPartIDsCommand(partNumber)).PartIDs;
        }

        /// <summary>
        /// Represents a command to get part IDs based on a specified part number.
        /// </summary>
        [Serializable()]
        private class GetPartIDsCommand : CommandBase<GetPartIDsCommand> {

            #region   Properties & Fields;

            public static readonly PropertyInfo<List<int>> PartIDsProperty = RegisterProperty<List<int>>(c => c.PartIDs);
            public List<int> PartIDs {
                get { return ReadProperty(PartIDsProperty); }
                private set { LoadProperty(PartIDsProperty, value); }
            }

            public static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
            public string PartNumber {
                get { return ReadProperty(PartNumberProperty); }
                private set { LoadProperty(PartNumberProperty, value); }
            }
    
            #endregion
    
            #region   Business Methods;

            public GetPartIDsCommand(string partNumber) {
                PartNumber = partNumber;
                // The list is created here, before the command is executed, so DataPortal_Execute
                // can add to it without checking for null.
                PartIDs = new List<int>();
            }

            protected override void DataPortal_Execute() {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.[PartIDsGet]")) {
                        
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", PartNumber));
    
                        // Unlike the other lookups, this one reads through SafeDataReader. Each
                        // row contributes only its PartID column.
                        using (var dr = new SafeDataReader(cmd.ExecuteReader(true))) {
                            while (dr.Read()) {
                                PartIDs.Add(dr.GetInt32("PartID"));
                            }
                        }    
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Gets the part number of a part using its PartID.
        /// </summary>
        /// <param name="partID">The ID of the part in question.</param>
        /// <returns>The number of the required part.</returns>
        public static string GetPartNumber(int partID) {
            return (DataPortal.Execute<GetPartNumberCommand>(new GetPartNumberCommand(partID))).PartNumber;
        }

        /// <summary>
        /// Represents a command to retrieve the part number associated with a specific part ID.
        /// </summary>
        /// <remarks>
        /// This class is marked as serializable, indicating that it can be serialized, 
        /// which is often required for use in distributed systems or for persistence.
        /// </remarks>
        [Serializable()]
        private class GetPartNumberCommand : CommandBase<GetPartNumberCommand> {

            private readonly int _partID;
            private string _partNumber;
            public string PartNumber {
                get { return _partNumber; }
            }

            public GetPartNumberCommand(int partID) {
                _partID = partID;
            }

            protected override void DataPortal_Execute() {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartNumberGet")) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", _partID));
                        var result = cmd.ExecuteScalar();
                        if (result != null) {
                            _partNumber = Convert.ToString(result);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the UnitPrice from the most recent completed PO for the supplied PartID
        /// </summary>
        /// <param name="partID">The ID of the part in question.</param>
        /// <param name="vendorID">The ID of the vendor that this part will be ordered from, or 0.</param>
        public static decimal GetLastReceiptUnitCost(int partID, int vendorID) {
            return (DataPortal.Execute<GetLastReceiptUnitCostCommand>(new GetLastReceiptUnitCostCommand(partID, vendorID))).UnitPrice;
        }

        /// <summary>
        /// Represents a command to get the unit cost of the last receipt for a specific part and vendor.
        /// </summary>
        [Serializable()]
        private class GetLastReceiptUnitCostCommand : CommandBase<GetLastReceiptUnitCostCommand> {

            private readonly int _partID;
            private readonly int _vendorID;
            private decimal _unitPrice;
            public decimal UnitPrice {
                get { return _unitPrice; }
            }


            public GetLastReceiptUnitCostCommand(int partID, int vendorID) {
                _partID = partID;
                _vendorID = vendorID;
            }

            protected override void DataPortal_Execute() {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartLastReceiptUnitCostGet")) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", _partID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));

                        var result = cmd.ExecuteScalar();
                        if (result != null) {
                            // This is a direct unbox rather than Convert.ToDecimal. A DBNull or an
                            // int result here throws instead of being converted.
                            _unitPrice = (decimal)result;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function indicates whether a part is a fuel inventory item.
        /// </summary>
        /// <param name="partID">The ID of the part in question.</param>
        public static bool IsFuelInventoryItem(int partID) {
            return (DataPortal.Execute<IsFuelInventoryItemCommand>(new IsFuelInventoryItemCommand(partID))).Result;
        }

        /// <summary>
        /// Represents a command to determine if a part is a fuel inventory item.
        /// </summary>
        [Serializable()]
        private class IsFuelInventoryItemCommand : CommandBase<IsFuelInventoryItemCommand> {

            private readonly int _partID;
            private bool _result;
            public bool Result {
                get { return _result; }
            }

            public IsFuelInventoryItemCommand(int partID) {
                _partID = partID;
            }

            protected override void DataPortal_Execute() {
                // The connection manager is opened but its value is not used here; only the using
                // scope remains around the two count queries.
                using (ZennotiaConnectionManager.GetMultiTennantManager()) {
                    // The || operator short-circuits, so the second count query is skipped
                    // whenever the pump table already has a reference to the part.
                    if (ForeignKeyInfoList.GetForeignKeyCount("PartID", "vendor.VendorFuelSitePump", _partID) > 0
                        || ForeignKeyInfoList.GetForeignKeyCount("PartID", "inventory.FuelTransaction", _partID) > 0) {
                        _result = true;
                    }
                }
            }
        }
        #endregion
    }
}

namespace FASTER.BusinessInfo.Maintenance
{
    using System;
    using System.Security;
    using System.Security.Permissions;
    using Csla;
    using FASTER.Application.Common;

    /// <summary>
    /// Maint.IssueWarrantyInfo (read only object).<br/>
    /// This is a generated base class of <see cref="IssueWarrantyInfo"/> business object.
    /// </summary>
    [Serializable]
    public class IssueWarrantyInfo : ReadOnlyBase<IssueWarrantyInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="IssueWarrantyID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> IssueWarrantyIDProperty = RegisterProperty<int>(typeof(IssueWarrantyInfo), new PropertyInfo<int>("IssueWarrantyID", "Issue Warranty ID"));

        /// <summary>
        /// Gets Issue Warranty ID.
        /// </summary>
        /// <value>The Issue Warranty ID.</value>
        public int IssueWarrantyID
        {
            get { return GetProperty(IssueWarrantyIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(typeof(IssueWarrantyInfo), new PropertyInfo<int?>("AssetID", "Asset ID"));

        /// <summary>
        /// Gets ID referencing an asset.
        /// </summary>
        /// <value>Describes the ID referencing asset.</value>
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PartID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(IssueWarrantyInfo), new PropertyInfo<int>("PartID", "Part ID"));

        /// <summary>
        /// Gets a value referencing to the unique part identifier.
        /// </summary>
        /// <value>The value referencing to the unique part identifier.</value>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(IssueWarrantyInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));

        /// <summary>
        /// Gets a value referencing to the unique vendor identifier.
        /// </summary>
        /// <value> The value referencing to the accountable vendor.</value>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="InQty"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> InQtyProperty = RegisterProperty<decimal>(typeof(IssueWarrantyInfo), new PropertyInfo<decimal>("InQty", "In Quantity"));

        /// <summary>
        /// Gets a value for In Quantity.
        /// </summary>
        /// <value>The value for In Quantity.</value>
        public decimal InQty
        {
            get { return GetProperty(InQtyProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OutQty"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> OutQtyProperty = RegisterProperty<decimal>(typeof(IssueWarrantyInfo), new PropertyInfo<decimal>("OutQty", "Out Quantity"));

        /// <summary>
        /// Gets a value for Out Quantity.
        /// </summary>
        /// <value>The value for Out Quantity.</value>
        public decimal OutQty
        {
            get { return GetProperty(OutQtyProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AvailableQty"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> AvailableQtyProperty = RegisterProperty<decimal>(typeof(IssueWarrantyInfo), new PropertyInfo<decimal>("AvailableQty", "Available Quantity"));

        /// <summary>
        /// Gets a value representing the part or assets available quantity.
        /// </summary>
        /// <value>The available quantity.</value>
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="UnderWarrantyQty"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> UnderWarrantyQtyProperty = RegisterProperty<decimal>(typeof(IssueWarrantyInfo), new PropertyInfo<decimal>("UnderWarrantyQty", "Under Warranty Quantity"));

        /// <summary>
        /// Gets a value representing the quantity under warranty.
        /// </summary>
        /// <value>Under Warranty Quantity.</value>
        public decimal UnderWarrantyQty
        {
            get { return GetProperty(UnderWarrantyQtyProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PartsIssueID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> PartsIssueIDProperty = RegisterProperty<int>(typeof(IssueWarrantyInfo), new PropertyInfo<int>("partsIssueID", "parts Issue ID"));

        /// <summary>
        /// Gets a value referencing to the unique maintenance document for parts identifier.
        /// </summary>
        /// <value>The value referencing to the unique maintenance document for parts identifier.</value>
        public int PartsIssueID
        {
            get { return GetProperty(PartsIssueIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about child <see cref="WarrantyDateCycleInfo"/> property.
        /// </summary>
        private static readonly PropertyInfo<WarrantyDateCycleInfo> WarrantyDateCycleInfoProperty = RegisterProperty<WarrantyDateCycleInfo>(typeof(IssueWarrantyInfo), new PropertyInfo<WarrantyDateCycleInfo>("WarrantyDateCycleInfo", "Warranty Date Cycle Info"));

        /// <summary>
        /// Gets the Warranty Date Cycle Info.
        /// </summary>
        /// <value>Represents Warranty Date Cycle Info</value>
        public WarrantyDateCycleInfo WarrantyDateCycleInfo
        {
            get
            {
                return GetProperty(WarrantyDateCycleInfoProperty);
            }
        }
        /// <summary>
        /// Maintains metadata about child <see cref="WarrantyMeterCycleInfo"/> property.
        /// </summary>
        private static readonly PropertyInfo<WarrantyMeterCycleInfo> WarrantyMeterCycleInfoProperty = RegisterProperty<WarrantyMeterCycleInfo>(typeof(IssueWarrantyInfo), new PropertyInfo<WarrantyMeterCycleInfo>("WarrantyMeterCycleInfo", "Warranty Meter Cycle Info"));

        /// <summary>
        /// Gets the Warranty Meter Cycle Info.
        /// </summary>
        /// <value>Represents Warranty Meter Cycle Info</value>
        public WarrantyMeterCycleInfo WarrantyMeterCycleInfo
        {
            get
            {
                return GetProperty(WarrantyMeterCycleInfoProperty);
            }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Prevents a default instance of the <see cref="IssueWarrantyInfo"/> class from being created.
        /// </summary>
        private IssueWarrantyInfo()
        {
            /* require use of factory method */
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IssueWarrantyInfo"/> class.<br/>
        /// Factory method. Loads a <see cref="IssueWarrantyInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        internal IssueWarrantyInfo(NullableDataReader rdr)
        {
            // Used when a parent list builds items from an already positioned reader. Cycles are
            // always loaded, which costs two extra queries per row.
            this.Fetch(rdr, true);
        }
        #endregion

        #region Exists Methods

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns><c>true</c> if this instance can get object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="IssueWarrantyInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="issueWarrantyID">The IssueWarrantyID.</param>
        /// <returns>A reference to the fetched <see cref="IssueWarrantyInfo"/> object.</returns>
        public static IssueWarrantyInfo GetInfo(int issueWarrantyID)
        {
            // CanGetObject currently always returns true. The check remains as the single place
            // where view permission is enforced for every factory.
            if (!IssueWarrantyInfo.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IssueWarrantyInfo"));
            }

            return DataPortal.Fetch<IssueWarrantyInfo>(issueWarrantyID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IssueWarrantyInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="issueWarrantyID">The IssueWarrantyID.</param>
        /// <param name="isChild">Whether the child warranty cycles are loaded.</param>
        /// <returns>A reference to the fetched <see cref="IssueWarrantyInfo"/> object.</returns>
        public static IssueWarrantyInfo GetInfo(int issueWarrantyID, bool isChild)
        {
            if (!IssueWarrantyInfo.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IssueWarrantyInfo"));
            }

            // Wraps the ID so that the IsChildCriteria fetch runs. With isChild false, both cycle
            // properties come back null.
            return DataPortal.Fetch<IssueWarrantyInfo>(new IsChildCriteria(issueWarrantyID, isChild));
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IssueWarrantyInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="partID">The PartID.</param>
        /// <param name="assetID">The AssetID.</param>
        /// <param name="documentID">The DocumentID.</param>
        /// <returns>A reference to the fetched <see cref="IssueWarrantyInfo"/> object.</returns>
        public static IssueWarrantyInfo GetInfo(int partID, int? assetID, int documentID)
        {
            if (!IssueWarrantyInfo.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IssueWarrantyInfo"));
            }

            // Routes to the IssueWarrantyGet fetch that matches on part, asset and document, with
            // cycles always loaded.
            return DataPortal.Fetch<IssueWarrantyInfo>(new IssueWarrantyCriteria(partID, assetID, documentID));
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IssueWarrantyInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="partID">The PartID.</param>
        /// <param name="assetID">The AssetID.</param>
        /// <param name="documentID">The DocumentID.</param>
        /// <returns>A reference to the fetched <see cref="IssueWarrantyInfo"/> object.</returns>
        public static IssueWarrantyInfo GetUnderWarrantyQtyInfo(int partID, int? assetID, int documentID)
        {
            if (!IssueWarrantyInfo.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IssueWarrantyInfo"));
            }

            // Routes to the under-warranty quantity fetch. The result carries only the quantity
            // and the two IDs described there.
            return DataPortal.Fetch<IssueWarrantyInfo>(new Criteria(partID, assetID, documentID));
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// Loads a <see cref="IssueWarrantyInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Issue Warranty ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.IssueWarrantyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr, true);
                        }
                        else
                        {
                            // No matching row is treated as an error, so GetInfo never returns an
                            // empty object from this path.
                            throw new DataPortalException(ExceptionResources.IssueWarrantyInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same procedure and parameter as the fetch by ID. The only difference is that the caller
        /// chooses whether the cycle lookups run. Passing false saves the two extra round trips.
        /// </summary>
        private void DataPortal_Fetch(IsChildCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.IssueWarrantyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", criteria.IssueWarrantyID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr, criteria.IsChild);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IssueWarrantyInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Looks up the warranty by part, asset and document instead of by ID. AssetID may be null
        /// and is passed through as is. This fetch always loads the cycles.
        /// </summary>
        private void DataPortal_Fetch(IssueWarrantyCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.IssueWarrantyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria.PartID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr, true);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IssueWarrantyInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This fetch calls a different procedure and loads only UnderWarrantyQty, PartsIssueID and
        /// IssueWarrantyID. Every other property keeps its default (zero, null or empty). If no row
        /// comes back, nothing is thrown, unlike the other fetches. The caller then gets an object
        /// whose UnderWarrantyQty is 0.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.IssueUnderWarrantyQtyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria.PartID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.LoadProperty(UnderWarrantyQtyProperty, dr.GetDecimal("UnderWarrantyQty"));
                            this.LoadProperty(PartsIssueIDProperty, dr.GetInt32("PartsIssueID"));
                            this.LoadProperty(IssueWarrantyIDProperty, dr.GetInt32("issuewarrantyID"));
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Maps one reader row onto the object. UnderWarrantyQty and PartsIssueID are not read
        /// here, so objects built through this path leave them at 0. When isChild is false, the two
        /// cycle properties remain null and no extra queries are made.
        /// </summary>
        private void Fetch(NullableDataReader rdr, bool isChild)
        {
            this.LoadProperty(IssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            this.LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            this.LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            this.LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            this.LoadProperty(InQtyProperty, rdr.GetDecimal("InQty"));
            this.LoadProperty(OutQtyProperty, rdr.GetDecimal("OutQty"));
            this.LoadProperty(AvailableQtyProperty, rdr.GetDecimal("AvailableQty"));

            if (isChild)
            {
                // The ID passed here is read again from the row rather than taken from the
                // criteria. The row lookup by part/asset/document therefore still loads the cycles
                // that belong to the matched warranty.
                this.LoadChild(rdr.GetInt32("IssueWarrantyID"));
            }
        }
        /// <summary>
        /// Loads both warranty cycles for the given IssueWarrantyID, each in its own try block. A
        /// failure on the date cycle therefore never prevents the meter cycle from loading.
        /// </summary>
        private void LoadChild(int issueWarrantyID)
        {
            try
            {
                this.LoadProperty(WarrantyDateCycleInfoProperty, WarrantyDateCycleInfo.GetInfo(issueWarrantyID));
            }
            catch (Exception e)
            {
                // A missing date cycle is tolerated. When the failure's message contains the
                // WarrantyDateCycleInfoGet resource text, it is swallowed and the property stays
                // unset (null). Any other failure is rethrown, wrapped with that same resource.
                if (!e.Message.Contains(ExceptionResources.WarrantyDateCycleInfoGet.ToString()))
                    throw new DataPortalException(ExceptionResources.WarrantyDateCycleInfoGet, e, null);
            }

            try
            {
                this.LoadProperty(WarrantyMeterCycleInfoProperty, WarrantyMeterCycleInfo.GetInfo(issueWarrantyID));
            }
            catch (Exception e)
            {
                // The same rule applies to the meter cycle. A "not found" message leaves
                // WarrantyMeterCycleInfo null, and any other error is wrapped and rethrown. The
                // two lookups are independent, so an asset can end up with a date cycle, a meter
                // cycle, both or neither.
                if (!e.Message.Contains(ExceptionResources.WarrantyMeterCycleInfoGet.ToString()))
                    throw new DataPortalException(ExceptionResources.WarrantyMeterCycleInfoGet, e, null);
            }


        }
        #endregion

        #region Nested class

        /// <summary>
        /// Criteria for the under-warranty quantity query. Its type, not its contents, routes the
        /// call to the IssueUnderWarrantyQtyGet fetch.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int? _assetID = 0;
            private readonly int _partID;
            private readonly int _documentID;
            public int? AssetID
            {
                get
                {
                    return _assetID;
                }
            }
            public int PartID
            {
                get
                {
                    return _partID;
                }
            }
            public int DocumentID
            {
                get
                {
                    return _documentID;
                }
            }
            /// <summary>
            /// The constructor always assigns every field, including a null asset ID.
            /// </summary>
            public Criteria(
                int partID, int? assetID, int documentID)
            {
                _assetID = assetID;
                _partID = partID;
                _documentID = documentID;
            }
        }
        /// <summary>
        /// Same fields as Criteria, but a separate type so that the data portal routes it to the
        /// IssueWarrantyGet fetch by part/asset/document.
        /// </summary>
        [Serializable]
        private class IssueWarrantyCriteria
        {
            private readonly int? _assetID = 0;
            private readonly int _partID;
            private readonly int _documentID;
            public int? AssetID
            {
                get
                {
                    return _assetID;
                }
            }
            public int PartID
            {
                get
                {
                    return _partID;
                }
            }
            public int DocumentID
            {
                get
                {
                    return _documentID;
                }
            }
            public IssueWarrantyCriteria(
                int partID, int? assetID, int documentID)
            {
                _assetID = assetID;
                _partID = partID;
                _documentID = documentID;
            }
        }

        /// <summary>
        /// Carries the warranty ID together with the flag that decides whether the child cycles are
        /// loaded.
        /// </summary>
        [Serializable]
        private class IsChildCriteria
        {
            private readonly int _issueWarrantyID;
            private readonly bool _isChild;
            public int IssueWarrantyID
            {
                get
                {
                    return _issueWarrantyID;
                }
            }
            public bool IsChild
            {
                get
                {
                    return _isChild;
                }
            }
            public IsChildCriteria(int issueWarrantyID, bool isChild)
            {
                _issueWarrantyID = issueWarrantyID;
                _isChild = isChild;
            }
        }
        #endregion
    }
}

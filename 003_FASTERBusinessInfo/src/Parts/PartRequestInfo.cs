/*
 * Read-only CSLA business object that holds one part request row, along with its repair, asset,
 * storeroom, technician and assignee details, loaded from the Maint.PartRequestGet stored
 * procedure. The three static factories each call DataPortal.Fetch with a different criteria type
 * (a plain int, IncludeAllStatusCriteria or WebServiceCriteria), and the data portal routes each
 * one to the DataPortal_Fetch overload whose parameter type matches. Those overloads read only the
 * first row of the result. FetchWebService loads a core subset of columns, while Fetch runs
 * FetchWebService first and then loads the rest and builds the derived display strings. The
 * internal constructors fill an instance straight from a reader that the caller has already
 * positioned on a row, without a database call of their own. Every property setter is private, so
 * values are only set while one of these fetch paths runs.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using System.Linq.Expressions;


namespace FASTER.BusinessInfo.Parts
{
    /// <summary>
    /// Serializable so the data portal can move the object between tiers. Because it derives from
    /// ReadOnlyBase, callers only read the loaded values.
    /// </summary>
    [Serializable()]
    public class PartRequestInfo : ReadOnlyBase<PartRequestInfo>
    {
        #region Constructors
        /// <summary>
        /// Parameterless and private so the data portal can create an empty instance before calling
        /// a DataPortal_Fetch overload, while outside callers must use the factory methods.
        /// </summary>
        private PartRequestInfo()
        {

        }

        /// <summary>
        /// construct from the {sproc ...}
        /// </summary>
        /// <param name="dr"></param>
        internal PartRequestInfo(NullableDataReader dr, int checkCuPermission = 0)
        {
            // Only the value 1 turns on the serial number check in Fetch; 0 and any other number
            // load SerialNumber unmasked. A call with just a reader, or with an int argument,
            // binds to this overload and loads the full column set, so the reader must expose
            // every column that Fetch reads.
            Fetch(dr, checkCuPermission == 1);
        }

        /// <summary>
        /// A bool argument binds to this overload instead of the int one. Whatever its value, only
        /// the FetchWebService subset of columns is loaded, and properties outside that subset keep
        /// their registered defaults.
        /// </summary>
        internal PartRequestInfo(NullableDataReader dr, bool isWebService)
        {
            // The reader must already be on a row; this constructor neither calls Read nor checks
            // for an empty result.
            FetchWebService(dr);
        }
        #endregion

        #region Authorization rules
        /// <summary>
        /// Determines whether the current user is allowed to create this object
        /// </summary>
        /// <returns>True if the user is allowed to create the object; otherwise, false</returns>
        public static bool CanGetObject()
        {
            // Always true, so the permission checks in the factory methods never throw as the code
            // stands. Any rule added here applies to all three factories at once.
            return true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every property follows the same pattern: a registered PropertyInfo, a getter through
        /// GetProperty, and a private setter through LoadProperty. LoadProperty stores the value
        /// directly, so the fetch methods can fill fields even though callers can't set them.
        /// </summary>
        public static readonly PropertyInfo<int> PartRequestIDProperty = RegisterProperty<int>(c => c.PartRequestID);
        public int PartRequestID
        {
            get { return GetProperty(PartRequestIDProperty); }
            private set { LoadProperty(PartRequestIDProperty, value); }
        }

        public static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            private set { LoadProperty(RepairIDProperty, value); }
        }

        public static readonly PropertyInfo<int?> PartIDProperty = RegisterProperty<int?>(c => c.PartID);
        public int? PartID
        {
            get { return GetProperty(PartIDProperty); }
            private set { LoadProperty(PartIDProperty, value); }
        }

        public static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            private set { LoadProperty(TechnicianIDProperty, value); }
        }

        public static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(c => c.PartDesc);
        public string PartDesc
        {
            get { return GetProperty(PartDescProperty); }
            private set { LoadProperty(PartDescProperty, value); }
        }

        public static readonly PropertyInfo<string> RequestCommentProperty = RegisterProperty<string>(c => c.RequestComment);
        public string RequestComment
        {
            get { return GetProperty(RequestCommentProperty); }
            private set { LoadProperty(RequestCommentProperty, value); }
        }

        public static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            private set { LoadProperty(StoreroomProperty, value); }
        }

        public static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(c => c.StoreroomDesc);
        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
            private set { LoadProperty(StoreroomDescProperty, value); }
        }

        public static readonly PropertyInfo<string> StoreroomDescExProperty = RegisterProperty<string>(c => c.StoreroomDescEx);
        public string StoreroomDescEx
        {
            get { return GetProperty(StoreroomDescExProperty); }
            private set { LoadProperty(StoreroomDescExProperty, value); }
        }

        public static readonly PropertyInfo<decimal> RequestedQtyProperty = RegisterProperty<decimal>(c => c.RequestedQty);
        public decimal RequestedQty
        {
            get { return GetProperty(RequestedQtyProperty); }
            private set { LoadProperty(RequestedQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> IssuedQtyProperty = RegisterProperty<decimal>(c => c.IssuedQty);
        public decimal IssuedQty
        {
            get { return GetProperty(IssuedQtyProperty); }
            private set { LoadProperty(IssuedQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> NetIssuedQtyProperty = RegisterProperty<decimal>(c => c.NetIssuedQty);
        public decimal NetIssuedQty
        {
            get { return GetProperty(NetIssuedQtyProperty); }
            private set { LoadProperty(NetIssuedQtyProperty, value); }
        }

        public static readonly PropertyInfo<int> RequestPartStatusIDProperty = RegisterProperty<int>(c => c.RequestPartStatusID);
        public int RequestPartStatusID
        {
            get { return GetProperty(RequestPartStatusIDProperty); }
            private set { LoadProperty(RequestPartStatusIDProperty, value); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }


        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        public DateTime CreatedDate
        {
            // The stored value is the DateTime read from the reader, unconverted;
            // Function.ToLocalTime is applied on every read, so callers always get the converted
            // value and the backing field never changes.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        public static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            private set { LoadProperty(PartNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
            private set { LoadProperty(PartNameProperty, value); }
        }

        public static readonly PropertyInfo<decimal> AvailableQtyProperty = RegisterProperty<decimal>(c => c.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            private set { LoadProperty(AvailableQtyProperty, value); }
        }

        public static readonly PropertyInfo<string> RequestPartStatusProperty = RegisterProperty<string>(c => c.RequestPartStatus);
        public string RequestPartStatus
        {
            get { return GetProperty(RequestPartStatusProperty); }
            private set { LoadProperty(RequestPartStatusProperty, value); }
        }

        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            private set { LoadProperty(DocumentIDProperty, value); }
        }

        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            private set { LoadProperty(AssetIDProperty, value); }
        }

        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            private set { LoadProperty(AssetNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber);
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            private set { LoadProperty(SerialNumberProperty, value); }
        }

        public static readonly PropertyInfo<int> YearProperty = RegisterProperty<int>(c => c.Year);
        public int Year
        {
            get { return GetProperty(YearProperty); }
            private set { LoadProperty(YearProperty, value); }
        }


        public static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        public string Make
        {
            get { return GetProperty(MakeProperty); }
            private set { LoadProperty(MakeProperty, value); }
        }

        public static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            private set { LoadProperty(ModelProperty, value); }
        }

        public static readonly PropertyInfo<DateTime?> LastNotifiedDateProperty = RegisterProperty<DateTime?>(c => c.LastNotifiedDate);
        public DateTime? LastNotifiedDate
        {
            // Same conversion as CreatedDate, but on a nullable value. The field stays null when
            // the column was DBNull or when the object was loaded through FetchWebService, which
            // never reads this column.
            get { return Function.ToLocalTime(GetProperty(LastNotifiedDateProperty)); }
            private set { LoadProperty(LastNotifiedDateProperty, value); }
        }

        public static readonly PropertyInfo<string> RepairDescProperty = RegisterProperty<string>(c => c.RepairDesc);
        public string RepairDesc
        {
            get { return GetProperty(RepairDescProperty); }
            private set { LoadProperty(RepairDescProperty, value); }
        }

        public static readonly PropertyInfo<string> RepairDescExProperty = RegisterProperty<string>(c => c.RepairDescEx);
        public string RepairDescEx
        {
            get { return GetProperty(RepairDescExProperty); }
            private set { LoadProperty(RepairDescExProperty, value); }
        }

        public static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
            private set { LoadProperty(FirstNameProperty, value); }
        }

        public static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
            private set { LoadProperty(LastNameProperty, value); }
        }

        public static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);
        public string MiddleInitial
        {
            get { return GetProperty(MiddleInitialProperty); }
            private set { LoadProperty(MiddleInitialProperty, value); }
        }

        public static readonly PropertyInfo<string> ModifiedUserFirstNameProperty = RegisterProperty<string>(c => c.ModifiedUserFirstName);
        public string ModifiedUserFirstName
        {
            get { return GetProperty(ModifiedUserFirstNameProperty); }
            private set { LoadProperty(ModifiedUserFirstNameProperty, value); }
        }

        public static readonly PropertyInfo<string> ModifiedUserMiddleNameProperty = RegisterProperty<string>(c => c.ModifiedUserMiddleName);
        public string ModifiedUserMiddleName
        {
            get { return GetProperty(ModifiedUserMiddleNameProperty); }
            private set { LoadProperty(ModifiedUserMiddleNameProperty, value); }
        }

        public static readonly PropertyInfo<string> ModifiedUserLastNameProperty = RegisterProperty<string>(c => c.ModifiedUserLastName);
        public string ModifiedUserLastName
        {
            get { return GetProperty(ModifiedUserLastNameProperty); }
            private set { LoadProperty(ModifiedUserLastNameProperty, value); }
        }

        /// <summary>
        /// Loaded only by Fetch. A nonzero FillQty column is also what makes Fetch load
        /// LatestFillDateTime.
        /// </summary>
        public static PropertyInfo<decimal> FillQtyProperty = RegisterProperty<decimal>(c => c.FillQty);


        public decimal FillQty
        {
            get { return GetProperty(FillQtyProperty); }
            private set { LoadProperty(FillQtyProperty, value); }
        }

        public static readonly PropertyInfo<string> RequestedByProperty = RegisterProperty<string>(c => c.RequestedBy);
        public string RequestedBy
        {
            get { return GetProperty(RequestedByProperty); }
            private set { LoadProperty(RequestedByProperty, value); }
        }

        public static readonly PropertyInfo<string> RequestedByExProperty = RegisterProperty<string>(c => c.RequestedByEx);
        public string RequestedByEx
        {
            get { return GetProperty(RequestedByExProperty); }
            private set { LoadProperty(RequestedByExProperty, value); }
        }

        public static readonly PropertyInfo<string> ModifiedByProperty = RegisterProperty<string>(c => c.ModifiedBy);
        public string ModifiedBy
        {
            get { return GetProperty(ModifiedByProperty); }
            private set { LoadProperty(ModifiedByProperty, value); }
        }

        public static readonly PropertyInfo<string> ModifiedByExProperty = RegisterProperty<string>(c => c.ModifiedByEx);
        public string ModifiedByEx
        {
            get { return GetProperty(ModifiedByExProperty); }
            private set { LoadProperty(ModifiedByExProperty, value); }
        }

        public static readonly PropertyInfo<DateTime?> LatestFillDateTimeProperty = RegisterProperty<DateTime?>(c => c.LatestFillDateTime);
        public DateTime? LatestFillDateTime
        {
            // Stays null unless Fetch saw a nonzero FillQty. When it does hold a value, the getter
            // converts it through Function.ToLocalTime like the other dates.
            get { return Function.ToLocalTime(GetProperty(LatestFillDateTimeProperty)); }
            private set { LoadProperty(LatestFillDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<string> ItemNameRequestCommentProperty = RegisterProperty<string>(c => c.ItemNameRequestComment);
        public string ItemNameRequestComment
        {
            get { return GetProperty(ItemNameRequestCommentProperty); }
            private set { LoadProperty(ItemNameRequestCommentProperty, value); }
        }

        public static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            private set { LoadProperty(AssetOrganizationProperty, value); }
        }

        public static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
            private set { LoadProperty(MaintShopProperty, value); }
        }

        public static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
            private set { LoadProperty(MaintShopDescProperty, value); }
        }

        public static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(c => c.BinLocation);
        public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
            private set { LoadProperty(BinLocationProperty, value); }
        }

        public static readonly PropertyInfo<decimal> CancelQtyProperty = RegisterProperty<decimal>(c => c.CancelQty);
        public decimal CancelQty
        {
            get { return GetProperty(CancelQtyProperty); }
            private set { LoadProperty(CancelQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> CancelledQtyProperty = RegisterProperty<decimal>(c => c.CancelledQty);
        public decimal CancelledQty
        {
            get { return GetProperty(CancelledQtyProperty); }
            private set { LoadProperty(CancelledQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> ReturnQtyProperty = RegisterProperty<decimal>(c => c.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            private set { LoadProperty(ReturnQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> ReturnedQtyProperty = RegisterProperty<decimal>(c => c.ReturnedQty);
        public decimal ReturnedQty
        {
            get { return GetProperty(ReturnedQtyProperty); }
            private set { LoadProperty(ReturnedQtyProperty, value); }
        }

        public static readonly PropertyInfo<string> NapaStoreNumberProperty = RegisterProperty<string>(c => c.NapaStoreNumber);
        public string NapaStoreNumber
        {
            get { return GetProperty(NapaStoreNumberProperty); }
            private set { LoadProperty(NapaStoreNumberProperty, value); }
        }

        public static readonly PropertyInfo<int?> AssigneeIDProperty = RegisterProperty<int?>(c => c.AssigneeID);
        public int? AssigneeID
        {
            get { return GetProperty(AssigneeIDProperty); }
            private set { LoadProperty(AssigneeIDProperty, value); }
        }

        public static readonly PropertyInfo<string> AssigneeFirstNameProperty = RegisterProperty<string>(c => c.AssigneeFirstName);
        public string AssigneeFirstName
        {
            get { return GetProperty(AssigneeFirstNameProperty); }
            private set { LoadProperty(AssigneeFirstNameProperty, value); }
        }

        public static readonly PropertyInfo<string> AssigneeLastNameProperty = RegisterProperty<string>(c => c.AssigneeLastName);
        public string AssigneeLastName
        {
            get { return GetProperty(AssigneeLastNameProperty); }
            private set { LoadProperty(AssigneeLastNameProperty, value); }
        }

        public static readonly PropertyInfo<string> AssigneeMiddleInitialProperty = RegisterProperty<string>(c => c.AssigneeMiddleInitial);
        public string AssigneeMiddleInitial
        {
            get { return GetProperty(AssigneeMiddleInitialProperty); }
            private set { LoadProperty(AssigneeMiddleInitialProperty, value); }
        }

        /// <summary>
        /// Built by Fetch from the assignee first and last name columns only; the middle initial is
        /// left out. It is an empty string when either name is blank.
        /// </summary>
        public static readonly PropertyInfo<string> AssigneeFullNameProperty = RegisterProperty<string>(c => c.AssigneeFullName);

        public string AssigneeFullName
        {
            get { return GetProperty(AssigneeFullNameProperty); }
            private set { LoadProperty(AssigneeFullNameProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Passing a plain int selects DataPortal_Fetch(int), which loads the full column set and
        /// throws when no row matches the ID.
        /// </summary>
        public static PartRequestInfo GetInfo(int partRequestID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequestInfo"));

            return DataPortal.Fetch<PartRequestInfo>(partRequestID);
        }

        public static PartRequestInfo GetInfoIncludingAllStatus(int partRequestID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequestInfo"));

            return DataPortal.Fetch<PartRequestInfo>(new IncludeAllStatusCriteria(partRequestID));
        }

        /// <summary>
        /// Wrapping the ID in WebServiceCriteria selects the overload that loads only the
        /// FetchWebService subset of columns.
        /// </summary>
        public static PartRequestInfo GetInfoForWebService(int partRequestID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequestInfo"));

            return DataPortal.Fetch<PartRequestInfo>(new WebServiceCriteria(partRequestID));
        }

        #endregion

        #region Data Access - Select

        /// <summary>
        /// Wraps only the ID; its type alone makes the data portal pick the web service fetch
        /// overload. It is serializable so it can travel with the request through the data portal.
        /// </summary>
        [Serializable]
        private class WebServiceCriteria
        {
            private readonly int _partRequestID;
            public int PartRequestID
            {
                get
                {
                    return _partRequestID;
                }
            }

            public WebServiceCriteria(int partRequestID)
            {
                _partRequestID = partRequestID;
            }
        }

        /// <summary>
        /// Holds the same single ID as WebServiceCriteria, but as a separate type, because the data
        /// portal tells the two fetch paths apart by criteria type, not by content.
        /// </summary>
        [Serializable]
        private class IncludeAllStatusCriteria
        {
            private readonly int _partRequestID;
            public int PartRequestID
            {
                get
                {
                    return _partRequestID;
                }
            }

            public IncludeAllStatusCriteria(int partRequestID)
            {
                _partRequestID = partRequestID;
            }
        }

        /// <summary>
        /// Loads the full record for one ID. Fetch is called with false, so SerialNumber is copied
        /// without the permission check on this path.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cmgr.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    // @p_IsExactMatch is passed as true on all three fetch paths, so each one asks
                    // the procedure for the given ID as an exact match.
                    command.Parameters.Add(cmgr.CreateParameter("@p_PartRequestID", criteria));
                    command.Parameters.Add(cmgr.CreateParameter("@p_IsExactMatch", true));

                    // The nested using blocks dispose the reader, then the command, then the
                    // connection manager, even when Fetch or the throw below exits early.
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read; if the procedure returns more rows, they are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr, false);
                        }
                        else
                        {
                            // No matching row is an error on this path, so callers of GetInfo
                            // never receive an empty object.
                            throw new DataPortalException(ExceptionResources.PartRequestInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same procedure call and same throw on an empty result as the int overload, but only the
        /// reduced column set is loaded, so the columns beyond it need not be read.
        /// </summary>
        private void DataPortal_Fetch(WebServiceCriteria WebServiceCriteria)
        {
            using (var cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cmgr.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    command.Parameters.Add(cmgr.CreateParameter("@p_PartRequestID", WebServiceCriteria.PartRequestID));
                    command.Parameters.Add(cmgr.CreateParameter("@p_IsExactMatch", true));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            FetchWebService(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartRequestInfoGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Unlike the other two overloads, an empty result is not an error here. The method simply
        /// returns, and the factory hands back an instance whose properties keep their registered
        /// defaults.
        /// </summary>
        private void DataPortal_Fetch(IncludeAllStatusCriteria includeAllStatusCriteria)
        {
            using (var cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cmgr.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    command.Parameters.Add(cmgr.CreateParameter("@p_PartRequestID", includeAllStatusCriteria.PartRequestID));
                    command.Parameters.Add(cmgr.CreateParameter("@p_IsExactMatch", true));
                    // Passed only on this path; it is the one parameter that distinguishes this
                    // call from the other two fetches.
                    command.Parameters.Add(cmgr.CreateParameter("@p_IncludePartsVendorIssued", true));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // Fetch is called with its default checkCuPermission of false, so
                            // SerialNumber is copied unmasked.
                            Fetch(dr);
                        }
                        return;
                    }
                }
            }
        }        

        /// <summary>
        /// Loads the core columns shared by every path; Fetch calls it first and builds on its
        /// results. The columns read through plain GetString, GetInt32 and GetDecimal are expected
        /// to be non-null, while PartDesc, RequestComment, PartNumber, PartName, PartID and
        /// AssigneeID go through the nullable readers.
        /// </summary>
        private void FetchWebService(NullableDataReader dr)
        {
            LoadProperty(PartRequestIDProperty, dr.GetInt32("PartRequestID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(PartDescProperty, dr.GetNullableString("PartDesc"));
            LoadProperty(RequestCommentProperty, dr.GetNullableString("RequestComment"));
            LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            LoadProperty(RequestedQtyProperty, dr.GetDecimal("RequestedQty"));
            LoadProperty(IssuedQtyProperty, dr.GetDecimal("IssuedQty"));
            // Assigning through the private setter has the same effect as LoadProperty, since the
            // setter calls LoadProperty.
            NetIssuedQty = dr.GetDecimal("NetIssuedQty");
            LoadProperty(PartNumberProperty, dr.GetNullableString("PartNumber"));
            LoadProperty(PartNameProperty, dr.GetNullableString("PartName"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            RepairDesc = dr.GetString("RepairDesc");            
            // RepairID is read from the row only to build this label; the RepairID property itself
            // is loaded later by Fetch, so on the web service path it stays 0. With RepairID 42
            // and RepairDesc "Brake job", this gives "[42] Brake job".
            RepairDescEx = string.Format("[{0}] {1}", dr.GetInt32("RepairID"), dr.GetString("RepairDesc"));
            LoadProperty(TechnicianIDProperty, dr.GetInt32("TechnicianID"));
            // PartID stays null when the column is DBNull. Fetch later checks this value when it
            // chooses ItemNameRequestComment.
            LoadProperty(PartIDProperty, dr.GetNullableInt32("PartID"));
            LoadProperty(RequestPartStatusIDProperty, dr.GetInt32("RequestPartStatusID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(AssigneeIDProperty, dr.GetNullableInt32("AssigneeID")); 
        }

        /// <summary>
        /// Runs FetchWebService and then loads the rest of the row. Later steps read properties
        /// that earlier steps loaded, so the order of the statements matters. When
        /// checkCuPermission is true, SerialNumber goes through CheckCuPermisson; otherwise it is
        /// copied as is.
        /// </summary>
        private void Fetch(NullableDataReader dr, bool checkCuPermission = false)
        {
            // This must come first: the StoreroomDescEx and ItemNameRequestComment steps below
            // read Storeroom and PartID, which only FetchWebService loads.
            FetchWebService(dr);

            LoadProperty(RepairIDProperty, dr.GetInt32("RepairID"));            
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(AvailableQtyProperty, dr.GetDecimal("AvailableQty"));
            LoadProperty(FillQtyProperty, dr.GetDecimal("FillQty"));
            LoadProperty(StoreroomDescProperty, dr.GetString("StoreroomDesc"));
            // Combines the Storeroom value loaded by FetchWebService with the StoreroomDesc loaded
            // just above; moving this line above either load would put a default in the text. For
            // example, Storeroom "S1" and StoreroomDesc "Main store" give "S1 [Main store]".
            LoadProperty(StoreroomDescExProperty, string.Format("{0} [{1}]", ReadProperty(StoreroomProperty), ReadProperty(StoreroomDescProperty)));
            LoadProperty(RequestPartStatusProperty, dr.GetString("RequestPartStatus"));
            LoadProperty(DocumentIDProperty, dr.GetInt32("DocumentID"));

            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            // Goes through the private setter, so it is stored the same way as the LoadProperty
            // calls. On the permission path the result may be an empty string.
            SerialNumber = checkCuPermission ? CheckCuPermisson(dr) : dr.GetString("SerialNumber");
            // The column is read as a 16-bit integer and widened to the int property.
            LoadProperty(YearProperty, dr.GetInt16("Year"));
            LoadProperty(MakeProperty, dr.GetString("Make"));
            LoadProperty(ModelProperty, dr.GetString("Model"));
            LoadProperty(LastNotifiedDateProperty, dr.GetNullableDateTime("LastNotifiedDate"));

            LoadProperty(FirstNameProperty, dr.GetString("FirstName"));
            // A DBNull middle initial is skipped rather than loaded, so the property keeps its
            // registered default.
            if (!dr.IsDBNull("MiddleInitial"))
            {
                LoadProperty(MiddleInitialProperty, dr.GetString("MiddleInitial"));
            }

            LoadProperty(LastNameProperty, dr.GetString("LastName"));

            // The full name is computed once and reused for both the plain and the bracketed
            // label. For TechnicianID 7 and the name "Ann B Cole", RequestedByEx becomes "[7] Ann
            // B Cole".
            string technicianFullName = FullName(dr, true);
            RequestedBy = technicianFullName;
            RequestedByEx = string.Format("[{0}] {1}", dr.GetInt32("TechnicianID"), technicianFullName);
            // Built from the ModifiedUser name columns of the row, not from the technician
            // columns; ModifiedByEx prefixes it with the ModifiedUserID column in the same
            // bracketed form.
            string modifiedUserFullName = FullName(dr, false);
            ModifiedBy = modifiedUserFullName;
            ModifiedByEx = string.Format("[{0}] {1}", dr.GetInt32("ModifiedUserID"), modifiedUserFullName);

            // The FillQty column is read again here and compared with zero. With a FillQty of 0,
            // LatestFillDateTime is left null even if the row has a date.
            if (dr.GetDecimal("FillQty") != 0)
            {
                LoadProperty(LatestFillDateTimeProperty, dr.GetNullableDateTime("LatestFillDateTime"));
            }
            // The DBNull check runs first and short-circuits, so the comparison only sees a loaded
            // PartID. A PartID of 0 or less counts as having no part, and the request comment is
            // shown instead of the part name.
            if(!dr.IsDBNull("PartID") && ReadProperty(PartIDProperty) > 0)
            {
                // PartName is read with GetString here, while FetchWebService reads the same
                // column with GetNullableString.
                LoadProperty(ItemNameRequestCommentProperty, dr.GetString("PartName"));
            }
            else
            {
                LoadProperty(ItemNameRequestCommentProperty, dr.GetNullableString("RequestComment"));
            }

            LoadProperty(AssetOrganizationProperty, dr.GetString("AssetOrganization"));
            LoadProperty(MaintShopProperty, dr.GetString("MaintShop"));
            LoadProperty(MaintShopDescProperty, dr.GetString("MaintShopDesc"));

            // Each assignee name part is loaded only when its column is non-null, so an unassigned
            // request leaves all three at their registered defaults.
            if (!dr.IsDBNull("AssigneeFirstName"))
            {
                LoadProperty(AssigneeFirstNameProperty, dr.GetString("AssigneeFirstName"));
            }
            if (!dr.IsDBNull("AssigneeMiddleInitial"))
            {
                LoadProperty(AssigneeMiddleInitialProperty, dr.GetString("AssigneeMiddleInitial"));
            }
            if (!dr.IsDBNull("AssigneeLastName"))
            {
                LoadProperty(AssigneeLastNameProperty, dr.GetString("AssigneeLastName"));
            }
            // Starts empty so AssigneeFullName is always assigned, even when the assignee columns
            // are missing or blank.
            var fullName = string.Empty;
            // Both names must be non-blank; with only one of them present, the full name stays
            // empty rather than showing half a name. For example, "Dana" and "Lee" give "Dana
            // Lee".
            if(!string.IsNullOrWhiteSpace(dr.GetNullableString("AssigneeFirstName")) && !string.IsNullOrWhiteSpace(dr.GetNullableString("AssigneeLastName")))
            {
                fullName = dr.GetString("AssigneeFirstName") + " " + dr.GetString("AssigneeLastName");
            }
            AssigneeFullName = fullName;

            // The remaining columns are read with non-nullable getters, so the procedure must
            // return values for them on every path that calls Fetch.
            BinLocation = dr.GetString("BinLocation");

            // The four quantity columns are copied as they are; no totals are derived from them
            // here.
            CancelQty = dr.GetDecimal("CancelQty");
            CancelledQty = dr.GetDecimal("CancelledQty");
            ReturnQty = dr.GetDecimal("ReturnQty");
            ReturnedQty = dr.GetDecimal("ReturnedQty");

            NapaStoreNumber = dr.GetString("NapaStoreNumber");
        }

        /// <summary>
        /// Decides which serial number the object exposes. For rows flagged IsCuAsset, the serial
        /// is kept only when the integrations permission check passes and otherwise becomes an
        /// empty string; other rows always get the stored serial.
        /// </summary>
        private string CheckCuPermisson(NullableDataReader dr)
        {
            string serialNumber = string.Empty;
            // IsCuAsset is read with GetBoolean, so the column must be present and non-null
            // whenever this method runs.
            if (dr.GetBoolean("IsCuAsset"))
            {
                //Check Integration permission in case of CU asset
                serialNumber = IntegrationsPermission.Check(IntegrationsPerm.SeeCuSystemFullSerialNumber, true) ? dr.GetString("SerialNumber") : String.Empty;
            }
            else
            {
                // Non-CU assets skip the permission check entirely.
                serialNumber = dr.GetString("SerialNumber");
            }
            return serialNumber;
        }

        
        /// <summary>
        /// Builds a display name from one of two sets of name columns: the technician set when
        /// isTechnician is true, and the ModifiedUser set otherwise. The middle part is included
        /// only when it is non-blank, with single spaces between the parts.
        /// </summary>
        private string FullName(NullableDataReader dr, bool isTechnician)
        {
            string name = string.Empty;
            if(isTechnician)
            {
                // A null or whitespace-only middle initial gives "First Last" without a double
                // space; otherwise the result is "First M Last", for example "Ann B Cole".
                if (string.IsNullOrWhiteSpace(dr.GetNullableString("MiddleInitial")))
                {
                    name = dr.GetString("FirstName") + " " + dr.GetString("LastName");
                }
                else
                {
                    name = dr.GetString("FirstName") + " " + dr.GetString("MiddleInitial") + " " + dr.GetString("LastName");
                }  
            }
            else
            {
                // Same rule as the technician branch, using ModifiedUserMiddleName,
                // ModifiedUserFirstName and ModifiedUserLastName from the row.
                if (string.IsNullOrWhiteSpace(dr.GetNullableString("ModifiedUserMiddleName")))
                {
                    name = dr.GetString("ModifiedUserFirstName") + " " + dr.GetString("ModifiedUserLastName");
                }
                else
                {
                    name = dr.GetString("ModifiedUserFirstName") + " " + dr.GetString("ModifiedUserMiddleName") + " " + dr.GetString("ModifiedUserLastName");
                }
            }

            return name;
        }

        #endregion

    }
}

/*
 * Loads read-only lists of part-list records through CSLA's data portal, using one of three fetch
 * paths. Each static GetInfoList overload checks CanGetObject and then hands DataPortal.Fetch a
 * different criteria object: an object array holding the user ID, a private Criteria, or a public
 * SearchCriteria. Every DataPortal_Fetch overload turns off list-change events, lifts read-only,
 * runs a stored procedure through the multi-tenant connection manager, adds one PartListInfo per
 * row, and then restores both flags. SearchCriteria is a mutable holder of filter values, and
 * SetCommandParameters maps it onto procedure parameters.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// This is a Read Only DataCollection Class.

    /// </summary>
    [Serializable()]
    public class PartListInfoList : Csla.ReadOnlyListBase<PartListInfoList, PartListInfo>
    {
        #region AUTHORIZATION
        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.

        /// </returns>
        public static bool CanGetObject()
        {
            // The method has no condition and always returns true, so the SecurityException
            // branches in the factory methods are never reached as the code stands.
            return true;
        }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="PartListInfoList"/> class.
        /// </summary>
        private PartListInfoList()
        {
        }

        #endregion

        #region FACTORY METHODS

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static PartListInfoList GetInfoList(int userIDForSelectingOrganization)
        {
            // The permission check runs before any data access, and the exception message is
            // formatted with the class name.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListInfoList"));
            // The user ID is wrapped in a one-element object array and used as the fetch criteria.
            PartListInfoList infoList = DataPortal.Fetch<PartListInfoList>(new object[] { userIDForSelectingOrganization });
            return infoList;
        }

        /// <summary>
        /// Gets the part list info list.
        /// </summary>
        /// <param name="userIDForSelectingOrganization">User ID For Selecting Organization.</param>
        /// <param name="partListID">Part List ID.</param>
        /// <param name="isFromWOPartList">Whether part is from the work order or not, If so then we need to refresh from the parts data for its editing.</param>
        /// <param name="documentID">The document ID for which we are editing the work order parts.</param>
        /// <param name="repairID">The repair ID for which we are fethcing the part details.</param>
        /// <returns></returns>
        public static PartListInfoList GetInfoList(int userIDForSelectingOrganization, int? partListID, bool isFromWOPartList, int? documentID, int? repairID = null)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListInfoList"));
            // All five arguments are bundled into the private Criteria. When the caller omits
            // repairID it defaults to null, so no @p_RepairID parameter is sent.
            PartListInfoList infoList = DataPortal.Fetch<PartListInfoList>(new Criteria(userIDForSelectingOrganization, partListID, isFromWOPartList, documentID, repairID));
            return infoList;
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static PartListInfoList GetInfoList(SearchCriteria searchCriteria)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListInfoList"));
            // The caller's SearchCriteria instance is handed to the data portal unchanged. Which
            // filters apply depends entirely on which of its properties are set.
            PartListInfoList infoList = DataPortal.Fetch<PartListInfoList>(searchCriteria);
            return infoList;
        }
        #endregion



        #region DATA ACCESS

        #region FETCH
        /// <summary>
        /// Called when [fetch].
        /// </summary>
        /// <param name="singleCriteria">The single criteria.</param>
        private void DataPortal_Fetch(int singleCriteria)
        {
            // Events are suppressed and read-only is lifted so that Add can fill the list without
            // a change notification per row. Both flags are set back once loading finishes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The manager is created with a null argument and disposed when this using block ends,
            // so the connection lives only for this fetch.
            using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // No parameters are added on this path, so the procedure runs with whatever
                // defaults it declares.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row's constructor also receives the user ID that was passed in
                            // as the criteria.
                            Add(new PartListInfo(dr, singleCriteria));
                        }
                    }
                }
            }
            // Read-only is restored only after the last row is added, so callers receive a list
            // they cannot modify. Events are re-enabled last.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Called when [fetch].
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The procedure is chosen by IsFromWOPartList: false uses Inventory.PartListGet,
                // and true switches to Inventory.WorkOrderPartListGet.
                var procName = "Inventory.PartListGet";
                if (criteria.IsFromWOPartList)
                {
                    procName = "Inventory.WorkOrderPartListGet";
                }
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, procName))
                {
                    // The part list ID is sent only when it has a value. When it is null the
                    // parameter is omitted rather than sent as null.
                    if (criteria.PartListID.HasValue)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", criteria.PartListID));
                    }

                    // DocumentID is sent only on the work-order path. For example,
                    // IsFromWOPartList false with DocumentID 5 runs PartListGet with no
                    // @p_DocumentID parameter, so the 5 is ignored.
                    if (criteria.IsFromWOPartList)
                    {
                        if (criteria.DocumentID.HasValue)
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID.Value));
                        }
                    }

                    // RepairID is sent to whichever procedure was chosen, but only when it has a
                    // value.
                    if (criteria.RepairID.HasValue)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria.RepairID.Value));
                    }
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Unlike the other two fetch paths, the row constructor here also gets
                            // the work-order flag, so rows can be built differently for work-order
                            // results.
                            Add(new PartListInfo(dr, criteria.UserID, criteria.IsFromWOPartList));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Called when [fetch].
        /// </summary>
        /// <param name="searchCriteria">The search criteria.</param>
        private void DataPortal_Fetch(SearchCriteria searchCriteria)
        {

            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListGet"))
                {
                    // All search parameters must be on the command before ExecuteReader runs,
                    // which is why this call comes first.
                    SetCommandParameters(ctx, cmd, searchCriteria);
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Only the user ID from the search criteria reaches each row. The
                            // other fields are used only as procedure parameters.
                            Add(new PartListInfo(dr, searchCriteria.UserID));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }


        /// <summary>
        /// All fifteen search parameters are added on every call, with null for any absent value.
        /// This differs from the Criteria path, which leaves out absent values. The criteria's
        /// UserID is never sent as a parameter.
        /// </summary>
        private void SetCommandParameters(FASTER.Application.Common.ZennotiaConnectionManager ctx, FASTER.Application.Common.CommandWrapper cmd, SearchCriteria searchCriteria)
        {
            // The HasValue test returns the same nullable value either way, so an unset ID reaches
            // CreateParameter as null.
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", (searchCriteria.RepairGroupID.HasValue) ? searchCriteria.RepairGroupID : null));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", (searchCriteria.RepairComponentID.HasValue) ? searchCriteria.RepairComponentID : null));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RelationByID", (searchCriteria.RelationByID.HasValue) ? searchCriteria.RelationByID : null));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", (searchCriteria.Year.HasValue) ? searchCriteria.Year : null));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", (searchCriteria.MakeID.HasValue) ? searchCriteria.MakeID : null));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", (searchCriteria.ModelID.HasValue) ? searchCriteria.ModelID : null));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineID", (searchCriteria.EngineID.HasValue) ? searchCriteria.EngineID : null));
            // IsNullOrEmpty maps both null and "" to null, so an empty text box and an unset
            // property filter the same way. For example, AssetNumber "" is sent as null.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber",
                                                    (string.IsNullOrEmpty(searchCriteria.AssetNumber)) ? null : searchCriteria.AssetNumber));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber",
                                                   (string.IsNullOrEmpty(searchCriteria.PartNumber)) ? null : searchCriteria.PartNumber));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartName",
                                                        (string.IsNullOrEmpty(searchCriteria.PartName)) ? null : searchCriteria.PartName));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom",
                                                   (string.IsNullOrEmpty(searchCriteria.Storeroom)) ? null : searchCriteria.Storeroom));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetClass",
                                                    (string.IsNullOrEmpty(searchCriteria.AssetClass)) ? null : searchCriteria.AssetClass));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization",
                                                    (string.IsNullOrEmpty(searchCriteria.Organization)) ? null : searchCriteria.Organization));
            // ExactMatchFlag is non-nullable, so it is always sent as true or false. When it was
            // never set, it is false.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatchFlag", searchCriteria.ExactMatchFlag));
            // IsObselete is passed straight through as a nullable bool. It can be null only when
            // it was left unset on an instance built with the parameterless constructor.
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObselete", (searchCriteria.IsObselete)));

        }
        #endregion



        #region Criteria CLASS

        /// <summary>
        /// The nested class is marked serializable because it travels as the fetch criteria through
        /// the data portal. It is immutable once constructed.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            /// <summary>
            /// These fields are readonly and set once in the constructor. The nullable ones use
            /// null to mean "do not send this parameter".
            /// </summary>
            private readonly int _userID;
            private readonly int? _partListID;
            private readonly int? _documentID;
            /// <summary>
            /// This flag selects both the stored procedure and whether DocumentID is used.
            /// </summary>
            private readonly bool _isFromWOPartList;
            private readonly int? _repairID;
            #region Properties

            public int UserID
            {
                get { return _userID; }
            }

            public int? PartListID
            {
                get { return _partListID; }
            }


            public int? DocumentID
            {
                get { return _documentID; }
            }

            public bool IsFromWOPartList
            {
                get { return _isFromWOPartList; }
            }


            public int? RepairID
            {
                get { return _repairID; }
            }

            #endregion

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="userID">The user ID.</param>
            /// <param name="partListID">Part List ID.</param>
            /// <param name="documentID">The document ID for which we are editing the work order parts.</param>
            /// <param name="isFromWOPartList">Whether part is from the work order or not, If so then we need to refresh from the parts data for its editing.</param>
            /// <param name="repairID">The repair ID for which we are fethcing the part details.</param>
            public Criteria(int userID, int? partListID, bool isFromWOPartList, int? documentID, int? repairID)
            {
                // The constructor takes isFromWOPartList before documentID, so the factory call
                // must pass its arguments in that same order.
                _userID = userID;
                _partListID = partListID;                
                _isFromWOPartList = isFromWOPartList;
                _documentID = documentID;
                _repairID = repairID;
            }
        }
        #endregion

        #endregion    
    }



    /// <summary>
    /// Search Criteria
    /// </summary>    
    [Serializable()]
    public class SearchCriteria
    {
        /// <summary>
        /// UserID is used only when building PartListInfo rows. SetCommandParameters does not send
        /// it to the procedure.
        /// </summary>
        private int _userID;
        private int? _repairGroupID;
        private int? _repairComponentID;
        private int? _relationByID;
        private short? _year;
        private int? _makeID;
        private int? _modelID;
        private int? _engineID;
        /// <summary>
        /// These string filters treat null and empty the same way when the parameters are built.
        /// </summary>
        private string _assetClass;
        private string _assetNumber;
        private string _partNumber;
        private string _partName;
        private string _storeroom;
        private string _organization;
        private bool _exactMatchFlag;
        /// <summary>
        /// This is nullable, unlike the constructor's isObselete argument, so only property setters
        /// or the parameterless constructor can leave it null.
        /// </summary>
        private bool? _isObselete;

        /// <summary>
        /// The plain get/set properties below have no validation, so any value, including negative
        /// IDs, goes straight to the procedure.
        /// </summary>
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
        public int? RepairGroupID
        {
            get { return _repairGroupID; }
            set { _repairGroupID = value; }
        }
        public int? RepairComponentID
        {
            get { return _repairComponentID; }
            set { _repairComponentID = value; }
        }
        public int? RelationByID
        {
            get { return _relationByID; }
            set { _relationByID = value; }
        }
        public short? Year
        {
            get { return _year; }
            set { _year = value; }
        }
        public int? MakeID
        {
            get { return _makeID; }
            set { _makeID = value; }
        }

        public int? ModelID
        {
            get { return _modelID; }
            set { _modelID = value; }
        }

        public int? EngineID
        {
            get { return _engineID; }
            set { _engineID = value; }
        }
        public string AssetNumber
        {
            get { return _assetNumber; }
            set { _assetNumber = value; }
        }
        /// <summary>
        /// The setter stores the value as given. Trimming or empty-string handling happens only
        /// later, in SetCommandParameters.
        /// </summary>
        public string PartNumber
        {
            get { return _partNumber; }
            set
            {
                _partNumber = value;
            }
        }

        public string PartName
        {
            get { return _partName; }
            set
            {
                _partName = value;
            }
        }
        public string Storeroom
        {
            get { return _storeroom; }
            set
            {
                _storeroom=value;
            }
        }
        public string AssetClass
        {
            get { return _assetClass; }
            set { _assetClass = value; }
        }

        public string Organization
        {
            get { return _organization; }
            set { _organization = value; }
        }

        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
            set { _exactMatchFlag = value; }
        }

        public bool? IsObselete
        {
            get { return _isObselete; }
            set { _isObselete = value; }
        }

        /// <summary>
        /// The parameterless constructor leaves UserID at 0, ExactMatchFlag false and every other
        /// field null, so a search built this way sends all filters as null.
        /// </summary>
        public SearchCriteria() { }
        /// <summary>
        /// creates an instance with given parameters
        /// </summary>
        /// <param name="year"></param>
        /// <param name="repairGroupID"></param>
        /// <param name="repairComponentID"></param>
        /// <param name="makeID"></param>
        /// <param name="modelID"></param>
        /// <param name="engineID"></param>
        public SearchCriteria(int userID, int? repairGroupID, int? repairComponentID, int? relationByID, short? year, int? makeID, int? modelID, int? engineID, string assetClass, string assetNumber, string partNumber, string partName, string storeroom, string organization, bool exactMatchFlag, bool isObselete)
        {            
            // The constructor's argument order differs from the field order, with assetClass
            // coming before assetNumber. Callers must follow the signature, because several
            // adjacent arguments share a type and a swap would still compile.
            _userID = userID;
            _repairGroupID = repairGroupID;
            _repairComponentID = repairComponentID;
            _relationByID = relationByID;
            _year = year;
            _makeID = makeID;
            _modelID = modelID;
            _engineID = engineID;
            _assetClass = assetClass;
            _assetNumber = assetNumber;
            _partNumber = partNumber;
            _partName = partName;
            _storeroom = storeroom;
            _organization = organization;
            _exactMatchFlag = exactMatchFlag;
            // The non-nullable isObselete converts implicitly to bool?, so instances made with
            // this constructor always send a true or false value for @p_IsObselete.
            _isObselete = isObselete;

        }
    }
}

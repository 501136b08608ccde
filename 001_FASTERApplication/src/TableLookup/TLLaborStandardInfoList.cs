/*
 * Loads read-only lists of labor standards through several factory methods, each passing no
 * criteria, a bool, or its own criteria type to the Csla data portal. The portal routes each call
 * to the DataPortal_Fetch overload with that parameter type. Every fetch opens the connection
 * manager, runs a stored procedure, and turns each row into a TLLaborStandardInfo through its
 * internal reader constructors, unlocking the list and muting change events while rows are added.
 * The paged search also returns a total count through an output parameter, which it hands back on
 * its criteria object. A separate command returns a total count on its own.
 */
using System;
using System.Security.Permissions;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Web;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLLaborStandardInfoList (read only list).
    /// </summary>
    [Serializable]
    public class TLLaborStandardInfoList : ReadOnlyListBase<TLLaborStandardInfoList, TLLaborStandardInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Returns true unconditionally, so the security checks in the factories that call it never
        /// throw as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so that lists come only from the factories; the data portal still creates the
        /// instance through it.
        /// </summary>
        private TLLaborStandardInfoList()
        { /* require use of factory methods */ }

        public static TLLaborStandardInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborStandardInfoList"));
            // With no criteria, the portal calls the parameterless DataPortal_Fetch, which sets no
            // procedure parameters and adds every row returned.
            return DataPortal.Fetch<TLLaborStandardInfoList>();
        }

        public static TLLaborStandardInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborStandardInfoList"));
            // A bare bool routes to DataPortal_Fetch(bool), which sends it as @p_IsObsolete and
            // nothing else.
            return DataPortal.Fetch<TLLaborStandardInfoList>(isObsolete);
        }

        /// <summary>
        /// this is done for grid table lookups.You need to have the grid, search container
        /// view factory, view model factory,sprocs, data reader method in the DAL with a 
        /// specific name
        /// </summary>
        public static TLLaborStandardInfoList GetInfoList(bool isObsolete, int repairGroupID, int classID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborStandardInfoList"));
            // The arguments are repair group then class, matching the Criteria constructor; the
            // five-argument overloads below take class first, so callers must watch the order.
            return DataPortal.Fetch<TLLaborStandardInfoList>(new Criteria(isObsolete, repairGroupID,classID));
        }

        /// <summary>
        /// this is done for identifying the complex type for mapping and populating
        /// the list .you need to have the grid, search container
        /// view factory, view model factory,sprocs, data reader method in the DAL with a 
        /// specific name
        /// </summary>
        public static TLLaborStandardInfoList GetInfoList(bool isObsolete, int classID, int repairGroupID, int repairComponentID, int repairActionID)
        {
            // Uses the LaborStandardCriteria constructor that takes a bool, so LaborStandardID
            // stays null and goes to the procedure as DBNull.
            return DataPortal.Fetch<TLLaborStandardInfoList>(new LaborStandardCriteria(classID, repairGroupID, repairComponentID, repairActionID, isObsolete));
        }

        public static TLLaborStandardInfoList GetInfoList(int classID, int repairGroupID, int repairComponentID, int repairActionID, int? laborStandardID)
        {
            // Uses the constructor that takes an int?, so IsObsolete stays null and is sent as
            // DBNull; a null laborStandardID is also sent as DBNull.
            return DataPortal.Fetch<TLLaborStandardInfoList>(new LaborStandardCriteria(classID, repairGroupID, repairComponentID, repairActionID, laborStandardID));
        }
        
        public static TLLaborStandardInfoList GetInfoListLabor(int pageNum, int pageSize,
            string sortExpression, string laborStandardDesc,  int? classIDRadComboBoxInput,
            int? repairGroupIDRadComboBoxInput, int? repairComponentIDRadComboBoxInput, int? repairActionIDRadComboBoxInput,
            out int? total)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborStandardInfoList"));
            var criteria = new LaborStandardSearchCriteria(pageNum, pageSize, sortExpression, laborStandardDesc, classIDRadComboBoxInput, repairGroupIDRadComboBoxInput, repairComponentIDRadComboBoxInput, repairActionIDRadComboBoxInput);
            var list = DataPortal.Fetch<TLLaborStandardInfoList>(criteria);
            // Reads back from the same criteria instance that was passed to Fetch, where
            // DataPortal_Fetch(LaborStandardSearchCriteria) stored the output value.
            total = criteria.total;
            return list;
        }

        internal static TLLaborStandardInfoList NewTLLaborStandardInfoList()
        {
            // Creates the list as a child object through the portal rather than fetching it, so no
            // procedure runs here.
            return DataPortal.CreateChild<TLLaborStandardInfoList>();
        }

        public static int GetTotalRecords()
        {
            // Runs TotalRecordsCommand through the portal and returns its count, which is 0 when
            // the procedure returns no scalar.
            return DataPortal.Execute<TotalRecordsCommand>(new TotalRecordsCommand()).TotalRecords;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// IsReadOnly is cleared because a read-only Csla list rejects Add. List-changed events are
        /// turned off so that bound controls are not notified once per row. Both settings are
        /// restored after the reader is done.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLLaborStandardInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLLaborStandardInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            IsReadOnly = false;
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", criteria.RepairGroupID));
                    if (criteria.ClassID != 0)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ClassID", criteria.ClassID));
                    }
                    else
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ClassID", null));
                    }
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLLaborStandardInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// An immutable carrier for the three-argument GetInfoList; it is serializable so that the
        /// portal can move it.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _repairGroupID;
            private readonly int _classID;
            private readonly bool _isObsolete;

            public int RepairGroupID
            {
                get { return _repairGroupID; }

            }

            public int ClassID
            {
                get { return _classID; }

            }

            public bool IsObsolete
            {
                get { return _isObsolete; }

            }

            public Criteria(bool isObsolete, int repairGroupID, int classID)
            {
                _isObsolete = isObsolete;
                _repairGroupID = repairGroupID;
                _classID = classID;
            }
        
        }
        /// <summary>
        /// One type serves two lookups. The constructor used decides whether IsObsolete or
        /// LaborStandardID is set, and the other stays null, which
        /// DataPortal_Fetch(LaborStandardCriteria) sends as DBNull.
        /// </summary>
        [Serializable]
        private class LaborStandardCriteria
        {
            private readonly int _classID;
            private readonly int _repairGroupID;
            private readonly int _repairComponentID;
            private readonly int _repairActionID;
            private readonly bool? _isObsolete;
            private readonly int? _laborStandardID;
            public int ClassID
            {
                get { return _classID; }

            }

            public int RepairGroupID
            {
                get { return _repairGroupID; }

            }

            public int RepairComponentID
            {
                get { return _repairComponentID; }

            }

            public int RepairActionID
            {
                get { return _repairActionID; }

            }

            public bool? IsObsolete
            {
                get { return _isObsolete; }

            }

            public int? LaborStandardID
            {
                get { return _laborStandardID; }

            }

            public LaborStandardCriteria(int classID, int repairGroupID, int repairComponentID, int repairActionID, int? laborStandardID)
            {
                _classID = classID;
                _repairGroupID = repairGroupID;
                _repairComponentID = repairComponentID;
                _repairActionID = repairActionID;
                _laborStandardID = laborStandardID;
            }

            public LaborStandardCriteria(int classID, int repairGroupID, int repairComponentID, int repairActionID, bool isObsolete)
            {
                _classID = classID;
                _repairGroupID = repairGroupID;
                _repairComponentID = repairComponentID;
                _repairActionID = repairActionID;
                _isObsolete = isObsolete;
            }
        }
        /// <summary>
        /// Holds the paging, sorting and filter inputs of GetInfoListLabor. Every input is
        /// nullable, so the fetch can tell "no value" apart from a real one.
        /// </summary>
        [Serializable]
        private class LaborStandardSearchCriteria
        {
            private readonly int? _pageNum;
            private readonly int? _pageSize;
            private readonly int? _classIDRadComboBoxInput;
            private readonly int? _repairGroupIDRadComboBoxInput;
            private readonly int? _repairComponentIDRadComboBoxInput;
            private readonly int? _repairActionIDRadComboBoxInput;
            private readonly string _sortExpression;
            private readonly string _laborStandardDesc;            

            public int? pageNum
            {
                get { return _pageNum; }

            }

            /// <summary>
            /// The one writable member: the search fetch stores the procedure's output count here
            /// so that GetInfoListLabor can return it.
            /// </summary>
            public int total { get; set; }

            public int? pageSize
            {
                get { return _pageSize; }

            }

            public string sortExpression
            {
                get { return _sortExpression; }

            }

            public string laborStandardDesc
            {
                get { return _laborStandardDesc; }

            }
            public int? classIDRadComboBoxInput
            {
                get { return _classIDRadComboBoxInput; }
            }


            public int? repairGroupIDRadComboBoxInput
            {
                get { return _repairGroupIDRadComboBoxInput; }
            }


            public int? repairComponentIDRadComboBoxInput
            {
                get { return _repairComponentIDRadComboBoxInput; }
            }


            public int? repairActionIDRadComboBoxInput
            {
                get { return _repairActionIDRadComboBoxInput; }
            }

            public LaborStandardSearchCriteria(int? pageNum, int? pageSize,
                string sortExpression, string laborStandardDesc, int? classIDRadComboBoxInput, int? repairGroupIDRadComboBoxInput, int? repairComponentIDRadComboBoxInput, int? repairActionIDRadComboBoxInput)
            {
                _pageNum = pageNum;
                _pageSize = pageSize;
                // A null or empty sort expression leaves the field null, and the fetch then sends
                // DBNull for it.
                if (!String.IsNullOrEmpty(sortExpression))
                {
                    _sortExpression = sortExpression;
                }
                _laborStandardDesc = laborStandardDesc;
                _classIDRadComboBoxInput = classIDRadComboBoxInput;
                _repairGroupIDRadComboBoxInput = repairGroupIDRadComboBoxInput;
                _repairComponentIDRadComboBoxInput = repairComponentIDRadComboBoxInput;
                _repairActionIDRadComboBoxInput = repairActionIDRadComboBoxInput;
            }

        }

        [Serializable]
        private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
        {

            /// <summary>
            /// Starts at 0 and stays 0 if the procedure returns no scalar.
            /// </summary>
            private int _totalRecords = 0;

            public int TotalRecords
            {
                get { return _totalRecords; }
            }

            protected override void DataPortal_Execute()
            {
                const string commandText = "faster.TLLaborStandardGet";

                using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, commandText))
                    {                        
                        cmd.Parameters.Add(cm.CreateParameter("@p_GetTotalRecords", true));
                        var count = cmd.ExecuteScalar();
                        // The (int) cast is an unboxing, so it succeeds only when the procedure's
                        // scalar is a 32-bit integer.
                        if (count != null) _totalRecords = (int)count;
                    }
                }
            }
        }      

        /// <summary>
        /// Each optional input is sent either as its value or as DBNull, so the procedure always
        /// gets the full parameter set, with DBNull meaning "not given".
        /// </summary>
        private void DataPortal_Fetch(LaborStandardSearchCriteria laborStandardSearchCriteria)
        {
            IsReadOnly = false;
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardGet"))
                {
                    // A null page number also takes this branch, because a null int? compares
                    // unequal to 0; only an explicit 0 becomes DBNull. The page size check below
                    // behaves the same way.
                    if (laborStandardSearchCriteria.pageNum != 0)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_PageNum", laborStandardSearchCriteria.pageNum));
                    }
                    else
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_PageNum", System.DBNull.Value));
                    }
                    if (laborStandardSearchCriteria.pageSize != 0)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_PageSize", laborStandardSearchCriteria.pageSize));
                    }
                    else
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_PageSize", System.DBNull.Value));
                    }
                    // An empty sort expression cannot reach here from the constructor, which
                    // stores null instead, but both null and empty map to DBNull.
                    if ((laborStandardSearchCriteria.sortExpression != null) &&
                            (laborStandardSearchCriteria.sortExpression != string.Empty))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_SortExpression", laborStandardSearchCriteria.sortExpression));
                    }
                    else
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_SortExpression", System.DBNull.Value));
                    }
                    // An empty description filter is treated like a missing one and sent as
                    // DBNull.
                    if ((laborStandardSearchCriteria.laborStandardDesc != null) &&
                            (laborStandardSearchCriteria.laborStandardDesc != string.Empty))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_LaborStandardDesc", laborStandardSearchCriteria.laborStandardDesc));
                    }
                    else
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_LaborStandardDesc", System.DBNull.Value));
                    }
                    // Class and repair group fall back to DBNull only for null or 0, so a negative
                    // ID is still sent. Component and action below use > 0 instead, so
                    // classIDRadComboBoxInput -1 is sent as -1, while
                    // repairComponentIDRadComboBoxInput -1 is sent as DBNull.
                    if ((laborStandardSearchCriteria.classIDRadComboBoxInput != null) && (laborStandardSearchCriteria.classIDRadComboBoxInput != 0))
                        cmd.Parameters.Add(cm.CreateParameter("@p_classID", laborStandardSearchCriteria.classIDRadComboBoxInput));
                    else
                        cmd.Parameters.Add(cm.CreateParameter("@p_classID", System.DBNull.Value));

                    if ((laborStandardSearchCriteria.repairGroupIDRadComboBoxInput != null) && (laborStandardSearchCriteria.repairGroupIDRadComboBoxInput != 0))
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", laborStandardSearchCriteria.repairGroupIDRadComboBoxInput));
                    else
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", System.DBNull.Value));

                    if (laborStandardSearchCriteria.repairComponentIDRadComboBoxInput != null && laborStandardSearchCriteria.repairComponentIDRadComboBoxInput > 0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", laborStandardSearchCriteria.repairComponentIDRadComboBoxInput));
                    else
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", System.DBNull.Value));

                    if (laborStandardSearchCriteria.repairActionIDRadComboBoxInput != null && laborStandardSearchCriteria.repairActionIDRadComboBoxInput > 0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairActionID", laborStandardSearchCriteria.repairActionIDRadComboBoxInput));
                    else
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairActionID", System.DBNull.Value));

                    // Declared before execution as an Int32 output, so the procedure can write the
                    // total count into it.
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_GetTotalRecords", DbType.Int32));
                    // Reads rows with SafeDataReader, which selects the TLLaborStandardInfo
                    // constructor that always loads RepairGroupDesc and loads component and action
                    // descriptions only with their IDs.
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLLaborStandardInfo(dr));
                        }
                    }

                    // Read after the reader's using block has closed it, because ADO.NET fills
                    // output parameters only once the reader is closed. The value is written back
                    // to the criteria object for GetInfoListLabor.
                    laborStandardSearchCriteria.total = Convert.ToInt32(cmd.Parameters["@p_GetTotalRecords"].Value);
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Uses a different procedure, keyed by class, repair group, component and action. Those
        /// four are sent as given, even when 0, while IsObsolete and LaborStandardID are sent as
        /// DBNull when null.
        /// </summary>
        private void DataPortal_Fetch(LaborStandardCriteria criteria)
        {
            IsReadOnly = false;
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardGetByLaborStandardDetails"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_ClassID", criteria.ClassID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", criteria.RepairGroupID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", criteria.RepairComponentID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairActionID", criteria.RepairActionID));
                    if (criteria.IsObsolete.HasValue)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    }
                    else
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", System.DBNull.Value));
                    }
                    if (criteria.LaborStandardID.HasValue)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_LaborStandardID", criteria.LaborStandardID.Value));
                    }
                    else
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_LaborStandardID", System.DBNull.Value));
                    }

                    // Rows go through the NullableDataReader constructor, so the description
                    // columns load only if the result has more than eight columns.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLLaborStandardInfo(dr));
                        }
                    }
                }
            }
            // Locks the list again and turns events back on, so the finished list rejects changes
            // and notifies bound controls normally.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion


    }
}

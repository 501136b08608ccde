/*
 * Loads the notes of one repair as a read-only list, optionally filtered by pending flag and
 * subject. Each factory builds a Criteria and hands it to the data portal. DataPortal_Fetch sends
 * the criteria as parameters of Maint.RepairNoteGet and wraps every returned row in a
 * RepairNoteInfo. GetRepairNoteInfoList asks for non-pending notes and
 * GetPendingRepairNoteInfoList for pending ones. GetAllRepairNoteInfoList takes the caller's
 * criteria as given and skips the CanGetObject check.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Repair note information for the specified repair id
    /// </summary>
    [Serializable()]
    public class RepairNoteInfoList : ReadOnlyListBase<RepairNoteInfoList, RepairNoteInfo>
    {
        /// <summary>
        /// Public so callers of GetAllRepairNoteInfoList can build their own filter, and
        /// serializable so it can cross the data portal.
        /// </summary>
        [Serializable()]
        public class Criteria
        {
            private readonly int _repairID;
            /// <summary>
            /// The constructor always assigns this field, so the value passed in, null included, is
            /// what the fetch sees.
            /// </summary>
            private readonly System.Nullable<bool> _isPending = false;            
            private readonly string _repairNoteSubject;
            private readonly bool _isExactMatch;

            public int RepairID { get { return _repairID; } }
            public System.Nullable<bool> IsPending { get { return _isPending; } }
            public string RepairNoteSubject { get { return _repairNoteSubject; } }
            public bool IsExactMatch { get { return _isExactMatch; } }

            public Criteria(int repairID, System.Nullable<bool> isPending, bool isExactMatch = false, string repairNoteSubject = null)
            {
                _repairID = repairID;
                _isPending = isPending;                
                _isExactMatch = isExactMatch;
                _repairNoteSubject = repairNoteSubject;
            }
        }

        #region Factory Methods

        private RepairNoteInfoList() 
        { /* Require use of factory methods */ }

        /// <summary>
        /// Check if user can get the list.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method to retrieve RepairNoteInfoList
        /// </summary>
        public static RepairNoteInfoList GetRepairNoteInfoList(int repairID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairNoteInfoList"));

            return DataPortal.Fetch<RepairNoteInfoList>(new Criteria(repairID, false));
        }

        public static RepairNoteInfoList GetPendingRepairNoteInfoList(int repairID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairNoteInfoList"));

            return DataPortal.Fetch<RepairNoteInfoList>(new Criteria(repairID, true));
        }

        public static RepairNoteInfoList GetAllRepairNoteInfoList(RepairNoteInfoList.Criteria criteria)
        {
            // Unlike the other two factories, this one does not call CanGetObject. A null
            // IsPending in the caller's criteria leaves the pending parameter out of the procedure
            // call.
            return DataPortal.Fetch<RepairNoteInfoList>(criteria);
        }

        #endregion

        #region Common Methods

        /// <summary>
        /// Loads a RepairNoteInfoList from the project database
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // While rows are added, list-changed events are suppressed and the list is unlocked;
            // both are restored once loading ends.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairNoteGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", criteria.RepairID));

                    // A null IsPending sends no @p_IsPending parameter, so the procedure runs with
                    // whatever it does when that parameter is absent.
                    if(criteria.IsPending.HasValue)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_IsPending", criteria.IsPending));
                    }

                    cmd.Parameters.Add(cm.CreateParameter("@p_IsExactMatch", criteria.IsExactMatch));

                    // A null or empty subject sends no subject parameter.
                    if (criteria.RepairNoteSubject != null && !string.IsNullOrEmpty(criteria.RepairNoteSubject))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairNoteSubject", criteria.RepairNoteSubject));
                    }

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new RepairNoteInfo(rdr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}

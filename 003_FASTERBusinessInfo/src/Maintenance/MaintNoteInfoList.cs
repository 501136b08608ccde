/*
 * Builds a read-only list of maintenance notes for one document, fetched through the CSLA data
 * portal with either a bare document ID or a search Criteria. The portal picks the
 * DataPortal_Fetch overload by criteria type, and both overloads call the same stored procedure.
 * Each MaintNoteInfo is built from the current reader row through its internal constructor. Every
 * note in the list therefore gets the same creator and modifier resolution as a single-note fetch.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class MaintNoteInfoList : ReadOnlyListBase<MaintNoteInfoList, MaintNoteInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Returns true in every case, so both factory methods always reach the data portal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods

        private MaintNoteInfoList()
        { /* require use of factory methods */ }

        public static MaintNoteInfoList GetInfoList(int documentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MaintNoteInfoList"));

            return DataPortal.Fetch<MaintNoteInfoList>(documentID);

        }

        /// <summary>
        /// Bundles the document ID with the search text and match mode so they travel to the portal
        /// as one criteria value and select DataPortal_Fetch(Criteria).
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _documentID;
            /// <summary>
            /// The constructor always replaces this initializer with its argument, so a null
            /// searchString is passed on as null.
            /// </summary>
            private readonly string _searchString = String.Empty;
            private readonly bool _isExactMatch;

            public int DocumentID { get { return _documentID; } }
            public  string SearchString { get { return _searchString; } }
            public bool IsExactMatch { get { return _isExactMatch; } }

            public Criteria(int documentID, string searchString, bool isExactMatch)
            {
                _documentID = documentID;
                _searchString = searchString;
                _isExactMatch = isExactMatch;
            }
        }

        public static MaintNoteInfoList GetInfoList(int documentID, string searchString, bool isExactMatch)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MaintNoteInfoList"));

            return DataPortal.Fetch<MaintNoteInfoList>(new Criteria(documentID, searchString, isExactMatch));

        }

        /// <summary>
        /// Unlocks the list for loading, because ReadOnlyListBase rejects Add while IsReadOnly is
        /// true. Change events stay silent until all rows are in.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.MaintNoteGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_DocumentID", criteria));
                    using (var dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            MaintNoteInfo obj = new MaintNoteInfo(dr);
                            this.Add(obj);
                        }
                    }
                }
            }

            // Relocks the list after loading; when the procedure returns no rows, the list is
            // empty but still read-only.
            IsReadOnly = true; RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Sends the search string and exact-match flag alongside the document ID. How they filter
        /// the notes is decided by the procedure, not by this code.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.MaintNoteGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    command.Parameters.Add(connMgr.CreateParameter("@p_SearchString", criteria.SearchString));
                    command.Parameters.Add(connMgr.CreateParameter("@p_IsExactMatch", criteria.IsExactMatch));                   
                    using (var dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add( new MaintNoteInfo(dr)); 
                        }
                    }
                }
            }

            // Restores the read-only state and list notifications in the same order as the int
            // overload.
            IsReadOnly = true; RaiseListChangedEvents = true;

        }

        #endregion
    }
}

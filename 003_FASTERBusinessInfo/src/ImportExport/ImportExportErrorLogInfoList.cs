/*
 * Loads a read-only list of import/export error log records. One GetInfoList overload takes no
 * arguments, and the other filters by user ID and the IsImport flag. Each passes its argument, if
 * any, to DataPortal.Fetch, which runs the matching DataPortal_Fetch. Both call
 * faster.ImportExportErrorLogGet, the filtered one adding @p_UserID and @p_IsImport, and build one
 * ImportExportErrorLogInfo per row through that class's internal reader constructor. While rows
 * are added, the list is unlocked and change events are off; both are restored afterwards. A
 * result with no rows gives an empty list.
 */
using System;
using FASTER.Application.Common;
using Csla;
using System.Data.SqlClient;
using System.Data;
using FASTER.BusinessInfo.ImportExport;
using System.Security;

namespace FASTER.BusinessInfo.ImportExport
{
    [Serializable()]
    public class ImportExportErrorLogInfoList : ReadOnlyListBase<ImportExportErrorLogInfoList, ImportExportErrorLogInfo>
    {
        #region constructors

        private ImportExportErrorLogInfoList()
        { /* require use of factory methods */ }
        
        #endregion

        #region factory methods

        /// <summary>
        /// Because this returns true, the SecurityException checks in both GetInfoList overloads
        /// pass.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static ImportExportErrorLogInfoList GetInfoList()
        {
            if (!ImportExportErrorLogInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(ImportExportErrorLogInfoList).Name));

            return DataPortal.Fetch<ImportExportErrorLogInfoList>();
        }

        public static ImportExportErrorLogInfoList GetInfoList(int userID, bool isImport)
        {
            if (!ImportExportErrorLogInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(ImportExportErrorLogInfoList).Name));

            return DataPortal.Fetch<ImportExportErrorLogInfoList>(new Criteria(userID, isImport));
        }

        #endregion

        #region DataPortal

        private void DataPortal_Fetch(Criteria criteria)
        {
            // Turns off the ListChanged event for each Add; it is turned back on once loading
            // ends.
            this.RaiseListChangedEvents = false;
            // ReadOnlyListBase refuses Add while IsReadOnly is true, so the list is unlocked
            // before rows are added and locked again at the end.
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.UserID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsImport", criteria.IsImport));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            this.Add(new ImportExportErrorLogInfo(dr));
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Runs the procedure with no parameters, so any filtering is left to the procedure's own
        /// defaults.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogGet"))
                {                    
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            this.Add(new ImportExportErrorLogInfo(dr));
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// Private and immutable; it carries the user ID and IsImport filter to the data portal,
        /// which picks DataPortal_Fetch(Criteria) by its type.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            #region Constructors

            public Criteria(int userID, bool isImport)
            {
                _userID = userID;
                _isImport = isImport;
            }

            #endregion

            #region Properties

            private readonly int _userID;
            public int UserID { get { return _userID; } }

            private readonly bool _isImport;
            public bool IsImport { get { return _isImport; } }

            #endregion
        }
    }
}

/*
 * Loads one page of repair schedule grid rows, in an order chosen by the caller, into a read-only
 * list, and separately counts the rows available for paging. GetInfoList passes the CanGetObject
 * check, which as written always returns true, then packs page index, page size and sort into a
 * Criteria that the data portal hands to DataPortal_Fetch. That method calls the grid stored
 * procedure and builds one TLRepairScheduleGridInfo per returned row. GetTotalRecords runs a
 * separate command object against the same procedure, sending only a total-records flag, and
 * returns its scalar.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLRepairScheduleGridInfoList : ReadOnlyListBase<TLRepairScheduleGridInfoList, TLRepairScheduleGridInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="TLRepairScheduleGridInfoList"/> collection based on a given criteria.
        /// </summary>
        public static TLRepairScheduleGridInfoList GetInfoList(int pageIndex, int pageSize, string sortExpression)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairScheduleGridInfoList"));

            return DataPortal.Fetch<TLRepairScheduleGridInfoList>(new Criteria(pageIndex, pageSize, sortExpression));
        }

        #endregion

        #region Constructor

        private TLRepairScheduleGridInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(Criteria criteria)
        {

            // Change notifications are switched off and the list is unlocked so that Add can run
            // while loading without firing an event per row; both are restored after the reader is
            // done.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Faster.TLRepairScheduleGridGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageSize", criteria.PageSize));
                    // PageIndex is sent unchanged as the page number, so whether paging starts at
                    // zero or one is settled by the procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageNum", criteria.PageIndex));
                    // SortExpression is null here when the caller passed an empty string, because
                    // the Criteria constructor skips storing it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SortExpression", criteria.SortExpression));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each row's columns are read by name inside the
                            // TLRepairScheduleGridInfo constructor.
                            this.Add(new TLRepairScheduleGridInfo(dr));
                        }
                    }
                }
            }

            // Relocking comes before notifications are switched back on, so listeners only ever
            // see the finished, read-only list.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        public static int GetTotalRecords()
        {
            TotalRecordsCommand cmd = new TotalRecordsCommand();
            // DataPortal.Execute returns the executed command, which may be a different instance
            // from the one passed in, so the count is read from the returned object.
            cmd = DataPortal.Execute(cmd);
            return cmd.TotalRecords;
        }

        #endregion

        #region Nested types

        [Serializable]
        private class Criteria
        {
            private int _pageIndex;
            public int PageIndex
            {
                get { return _pageIndex; }
                set { _pageIndex = value; }
            }
            private int _pageSize;
            public int PageSize
            {
                get { return _pageSize; }
                set { _pageSize = value; }
            }
            private string _sortExpression;
            public string SortExpression
            {
                get { return _sortExpression; }
                set { _sortExpression = value; }
            }

            public Criteria(int pageIndex, int pageSize, string sortExpression)
            {
                _pageIndex = pageIndex;
                _pageSize = pageSize;
                // Only a non-empty value is stored: for example, "Schedule DESC" is kept, while ""
                // leaves the field null; a null argument is stored as null.
                if (sortExpression != string.Empty)
                    _sortExpression = sortExpression;
            }
        }

        [Serializable]
        private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
        {
            int _totalRecords = 0;

            public int TotalRecords
            {
                get { return _totalRecords; }
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Faster.TLRepairScheduleGridGet"))
                    {
                        // Only the total-records flag is sent, with no page or sort parameters, so
                        // the count does not depend on paging.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_GetTotalRecords", true));
                        object result = cmd.ExecuteScalar();
                        // A null scalar leaves the count at its initial 0; any other result is
                        // cast straight to int.
                        if (result != null)
                            _totalRecords = (int)result;
                    }
                }
            }
        }

        #endregion
    }
}

/*
 * Loads holidays as a read-only list of TLHolidayInfo items through the data portal, either all
 * rows or those for a start and end date. Both fetch paths call faster.TLHolidayGet and build one
 * item per reader row. While the rows are added, change events are switched off and the read-only
 * flag is lifted.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;

using Csla;
using Csla.Data;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLHolidayInfoList (read only list).<br/>
    /// </summary>
    [Serializable]
    public class TLHolidayInfoList : ReadOnlyListBase<TLHolidayInfoList, TLHolidayInfo>
    {

        #region Factory Methods

        /// <summary>
        /// Private, so lists come only from the GetInfoList overloads.
        /// </summary>
        private TLHolidayInfoList() { /* require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLHolidayInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLHolidayInfoList"));
            return DataPortal.Fetch<TLHolidayInfoList>();
        }

        /// <summary>
        /// Wraps the bounds in DateTimeCriteria, which routes the call to
        /// DataPortal_Fetch(DateTimeCriteria). The parameterless overload reaches
        /// DataPortal_Fetch().
        /// </summary>
        public static TLHolidayInfoList GetInfoList(DateTime start, DateTime end)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLHolidayInfoList"));
            return DataPortal.Fetch<TLHolidayInfoList>(new DateTimeCriteria(start, end));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Carries the date range through the data portal. It is Serializable so it can be sent
        /// along with the fetch request.
        /// </summary>
        [Serializable]
        private class DateTimeCriteria
        {
            private readonly DateTime _Start;
            private readonly DateTime _End;

            public DateTime Start
            {
                // Values are kept as given and converted to UTC on read, matching the UTC form of
                // stored holiday dates.
                get { return Function.ToUtc(_Start); }
            }

            public DateTime End
            {
                get { return Function.ToUtc(_End); }
            }

            public DateTimeCriteria(DateTime start, DateTime end)
            {
                _Start = start;
                _End = end;
            }
        }
        
        private void DataPortal_Fetch()
        {

            // Events are off so bound controls are not notified once per added item. IsReadOnly is
            // lifted because a read-only list refuses Add.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayGet"))
                {
                    // No parameters are set, and every returned row becomes an item.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLHolidayInfo(dr));
                        }
                    }
                }
            }
            // Restored once all rows are added, with events turned back on last.
            IsReadOnly = true;

            RaiseListChangedEvents = true;
        }      

        private void DataPortal_Fetch(DateTimeCriteria criteria)
        {

            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayGet"))
                {
                    // Both bounds are sent to the procedure in UTC.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Start", criteria.Start));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_End", criteria.End));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLHolidayInfo(dr));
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

using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only list of schedule entries, either all rows or only those with a given obsolete
    /// flag.
    /// </summary>
    [Serializable()]
    public class TLRepairScheduleInfoList : ReadOnlyListBase<TLRepairScheduleInfoList, TLRepairScheduleInfo>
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
        /// Factory method. Loads a <see cref="TLRepairScheduleInfoList"/> collection.
        /// </summary>
        public static TLRepairScheduleInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairScheduleInfoList"));

            return DataPortal.Fetch<TLRepairScheduleInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLRepairScheduleInfoList"/> based on given a IsObsolete value.
        /// </summary>
        /// <param name="isObsolete">The Is Obsolete value.</param>
        public static TLRepairScheduleInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairScheduleInfoList"));

            return DataPortal.Fetch<TLRepairScheduleInfoList>(isObsolete);
        }
        #endregion

        #region Constructor

        private TLRepairScheduleInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLRepairScheduleInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {

            // Events are suppressed and the list is unlocked for the duration of the load, then
            // locked again so callers cannot modify it.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are passed, so the procedure's own defaults decide which rows come
                // back.
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLRepairScheduleInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLRepairScheduleInfoList"/> collection from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The IsObsolete value.</param>
        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleGet"))
                {
                    // Only the obsolete flag is sent; true returns obsolete entries, false the
                    // active ones, as filtered by the procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                    
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLRepairScheduleInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}

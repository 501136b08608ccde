/*
 * Builds a read-only list of labor-rate rows from the faster.TLLaborRateGet stored procedure,
 * either unfiltered or filtered by an obsolete flag. The public GetInfoList overloads check
 * CanGetObject and then call DataPortal.Fetch, which runs the DataPortal_Fetch overload whose
 * parameter list matches what was passed: nothing or a bool. Each fetch unlocks the list and
 * silences change events, adds one TLLaborRateInfo per reader row, then locks the list and turns
 * events back on.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Csla;
    using Csla.DataPortalClient;
    using Csla.Data;
    using FASTER.Application.Common;

    /// <summary>
    /// TLLaborRateInfoList (ReadOnly list).
    /// </summary>
    /// <remarks>
    /// This class is a list of <see cref="TLLaborRateInfo"/> collection.
    /// </remarks>
    [Serializable]
    public class TLLaborRateInfoList : ReadOnlyListBase<TLLaborRateInfoList, TLLaborRateInfo>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TLLaborRateInfoList"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private TLLaborRateInfoList()
        {
        }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLLaborRateInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLLaborRateInfoList"/> collection.</returns>
        public static TLLaborRateInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborRateInfoList"));
            return DataPortal.Fetch<TLLaborRateInfoList>();
        }

        public static TLLaborRateInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborRateInfoList"));
            // The bool is passed as the fetch criteria, so DataPortal runs DataPortal_Fetch(bool);
            // both true and false filter the rows rather than either one meaning all rows.
            return DataPortal.Fetch<TLLaborRateInfoList>(isObsolete);
        }
        #endregion

        #region DataPortal_Fetch
        private void DataPortal_Fetch()
        {
            // Change events are off while rows are added, so bound controls are not refreshed once
            // per row; they are turned back on only after the reader is done.
            this.RaiseListChangedEvents = false;
            // The list must be unlocked here because ReadOnlyListBase rejects Add while IsReadOnly
            // is true; it is locked again once loading ends.
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateGet"))
            {
                // An empty result gives an empty list rather than an exception, unlike the
                // single-row fetches in TLLaborRateInfo.
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        // The item's internal constructor reads the columns of the row the reader
                        // is on now.
                        this.Add(new TLLaborRateInfo(dr));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateGet"))
            {
                // This is the same procedure as the unfiltered fetch, with @p_IsObsolete as its
                // only parameter.
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        this.Add(new TLLaborRateInfo(dr));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}

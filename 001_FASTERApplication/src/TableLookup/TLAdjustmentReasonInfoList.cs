using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// FASTER.Application.TLAdjustmentReasonInfoList (read only list).
    /// </summary>
    [Serializable]
    public class TLAdjustmentReasonInfoList : ReadOnlyListBase<TLAdjustmentReasonInfoList, TLAdjustmentReasonInfo>
    {
        #region -- Constructor --

        /// <summary>
        /// Prevents a default instance of the <see cref="TLAdjustmentReasonInfoList"/> class from being created.
        /// </summary>
        private TLAdjustmentReasonInfoList()
        {
            /* Require use of factory methods */
        }

        #endregion -- Constructor --

        #region -- Authorization --

        /// <summary>
        /// Determines whether current user can get a <see cref="TLAdjustmentReasonInfoList"/> object.
        /// </summary>
        /// <returns><c>true</c> if get is allowed; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion -- Authorization --

        #region -- Factory Methods --

        /// <summary>
        /// Factory method. Loads a <see cref="TLAdjustmentReasonInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLAdjustmentReasonInfoList"/> collection.</returns>
        public static TLAdjustmentReasonInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAdjustmentReasonInfoList"));

            return DataPortal.Fetch<TLAdjustmentReasonInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAdjustmentReasonInfoList"/> collection filtered by the obsolete flag.
        /// </summary>
        /// <param name="isObsolete">The IsObsolete filter value.</param>
        /// <returns>A reference to the fetched <see cref="TLAdjustmentReasonInfoList"/> collection.</returns>
        public static TLAdjustmentReasonInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAdjustmentReasonInfoList"));

            return DataPortal.Fetch<TLAdjustmentReasonInfoList>(isObsolete);
        }

        #endregion -- Factory Methods --

        #region -- Data Portal Methods --

        /// <summary>
        /// Loads a <see cref="TLAdjustmentReasonInfoList"/> collection from the data source.
        /// The fetch stored procedure is executed to retrieve the object data.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // List-change events are suppressed and the read-only lock lifted only while the rows
            // are being added, then restored once the list is full.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAdjustmentReasonGet"))
                {
                    // No parameter is passed, so the stored procedure returns every reason,
                    // obsolete ones included.
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An empty result leaves an empty list rather than raising an error.
                        while (rdr.Read())
                        {
                            this.Add(new TLAdjustmentReasonInfo(rdr));
                        }
                    }
                }
            }
            // If the read throws, the list is left writable with events suppressed, but it is not
            // returned to the caller in that case.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLAdjustmentReasonInfoList"/> collection from the data source.
        /// The fetch stored procedure is executed to retrieve the object data.
        /// </summary>
        /// <param name="criteria">The IsObsolete parameter of the TLAdjustmentReasonInfoList to fetch.</param>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAdjustmentReasonGet"))
                {
                    // The obsolete flag filters the rows, so passing false lists only reasons
                    // still in use.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new TLAdjustmentReasonInfo(rdr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion -- Data Portal Methods --
    }
}

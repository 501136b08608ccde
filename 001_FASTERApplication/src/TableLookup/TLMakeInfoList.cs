/*
 * Loads a read-only list of TLMakeInfo rows from the faster.TLMakeGet procedure through the CSLA
 * data portal. It returns either every row or only the rows whose IsObsolete column equals a given
 * flag. Each factory checks CanGetObject, and the data portal then runs the parameterless or the
 * bool DataPortal_Fetch. Neither fetch sends parameters; the bool overload filters the rows inside
 * its read loop. Each load unlocks the list and mutes change events, adds one TLMakeInfo per kept
 * row, then locks the list and restores the events.
 */
using System;
using System.Data;
using System.Linq;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
    /// <summary>
    /// TLMakeInfoList (read only list).<br/>
    /// </summary>
    [Serializable]
    public class TLMakeInfoList : ReadOnlyListBase<TLMakeInfoList, TLMakeInfo>
    {
        #region Constructors

        private TLMakeInfoList() { }

        #endregion

        #region Viewing Authorization

        /// <summary>
        /// Determines whether the CanGetObject is allowed
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Always returns true, so the guards in both factories never throw as written.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Retrieves the requested list of <see cref="TLMakeInfoList"/> objects.
        /// </summary>
        public static TLMakeInfoList GetInfoList()
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLMakeInfoList"));

            return DataPortal.Fetch<TLMakeInfoList>();
        }

        /// <summary>
        /// Factory method. Retrieves the requested list of <see cref="TLMakeInfoList"/> objects.
        /// </summary>
        public static TLMakeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLMakeInfoList"));

            // The bool routes to DataPortal_Fetch(bool), which filters rows in code instead of
            // passing the flag to the procedure.
            return DataPortal.Fetch<TLMakeInfoList>(isObsolete);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLMakeInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            // Add is rejected while the list is read-only, so it has to be unlocked before rows
            // are loaded.
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeGet")) {
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    while (rdr.Read()) {
                        // One TLMakeInfo is created per row, and its constructor reads the
                        // reader's current row.
                        this.Add(new TLMakeInfo(rdr));
                    }
                }
            }

            // The list is locked again before events resume, so callers receive a list that cannot
            // be added to.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLMakeInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeGet")) {
                // The procedure is called without parameters, so every row comes back and the loop
                // below discards the ones that do not match.
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    while (rdr.Read()) {
                        // Client side criteria check.
                        if (rdr.GetBoolean("IsObsolete").Equals(criteria)) {
                            // For example, criteria false keeps rows whose IsObsolete is false and
                            // skips obsolete ones; if no row matches, the list stays empty.
                            this.Add(new TLMakeInfo(rdr));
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

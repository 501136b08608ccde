/*
 * Loads lists of labor shift read-only objects, all from the TLLaborShiftGet procedure with
 * different parameters. The three factory overloads take no argument, a bool, or a string, and the
 * data portal picks the matching DataPortal_Fetch by that type. Each fetch unlocks the list, adds
 * one item per returned row through the item's internal reader constructor, and then locks the
 * list again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Csla;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// List of TL Labor Shift Info (read only object).
    /// </summary>
    [Serializable]
	public class TLLaborShiftInfoList : ReadOnlyListBase<TLLaborShiftInfoList, TLLaborShiftInfo>
    {
        private TLLaborShiftInfoList() { /* require use of factory method */ }

        #region Authorization Rules

        /// <summary>
        /// Determines if the user has View permission for this type of business object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always returns true, so none of the factory methods throws SecurityException as
            // written.
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Gets a list of TL Labor Shift Info objects.
        /// </summary>
        public static TLLaborShiftInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborShiftInfoList"));
			return DataPortal.Fetch<TLLaborShiftInfoList>();
        }

        /// <summary>
        /// Gets a list of TL Labor Shift Info objects.
        /// </summary>
        public static TLLaborShiftInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborShiftInfoList"));
			return DataPortal.Fetch<TLLaborShiftInfoList>(isObsolete);
        }

        /// <summary>
        /// Gets a list of TL Labor Shift Info objects.
        /// </summary>
        /// <param name="laborShiftIDList">Labor Shift ID list.</param>
        public static TLLaborShiftInfoList GetInfoList(string laborShiftIDList)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborShiftInfoList"));
            // A string argument routes to the ID-list fetch rather than to the bool overload.
            return DataPortal.Fetch<TLLaborShiftInfoList>(laborShiftIDList);
        }
        #endregion

        #region Data Portal

        /// <summary>
        /// Sends no parameters, so which rows come back is decided by the procedure alone.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change notifications and the read-only lock are both lifted for the load, because
            // the list's Add is refused while IsReadOnly is true. Turning notifications off also
            // keeps bound listeners from reacting to every row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
				using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftGet"))
                {
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes its own item. An empty result simply leaves the
                            // list empty; unlike the single-item fetch, nothing is thrown.
                            Add(new TLLaborShiftInfo(dr));
                        }
                    }
                }
            }
            // The lock is restored before notifications come back on, so listeners only ever see a
            // finished, read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

		private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftGet"))
                {
					// The caller's flag is passed straight through as @p_IsObsolete.
					cm.Parameters.Add(cn.CreateParameter("@p_IsObsolete", criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLLaborShiftInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(string laborShiftIDList)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftGet"))
                {
                    // The ID list string is passed as is; its format is whatever the procedure
                    // parses.
                    cm.Parameters.Add(cn.CreateParameter("@p_LaborShiftIDList", laborShiftIDList));
                    // This overload always sends @p_IsObsolete as false, whereas the bool overload
                    // lets the caller choose the value.
                    cm.Parameters.Add(cn.CreateParameter("@p_IsObsolete", false));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLLaborShiftInfo(dr));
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

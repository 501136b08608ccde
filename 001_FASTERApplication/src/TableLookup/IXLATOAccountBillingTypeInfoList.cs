/*
 * Builds a read-only list of every account billing type returned by
 * faster.IXLATOAccountBillingTypeGet when it is called with no parameters. GetInfoList hands the
 * request to DataPortalCache.DataPortalFetch. The parameterless DataPortal_Fetch then adds one
 * IXLATOAccountBillingTypeInfo per row while the list is temporarily writable and silent.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOAccountBillingTypeInfoList : ReadOnlyListBase<IXLATOAccountBillingTypeInfoList, IXLATOAccountBillingTypeInfo>
    {
        #region Constructors

        private IXLATOAccountBillingTypeInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can get an object.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;

        }

        /// <summary>
        /// Gets all information on the desired AccountBillingType.
        /// </summary>
        public static IXLATOAccountBillingTypeInfoList GetInfoList()
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountBillingTypeInfoList"));

            return DataPortalCache.DataPortalFetch<IXLATOAccountBillingTypeInfoList>();
        }

        #endregion

        #region Server-side Code

        /// <summary>
        /// Load the list from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Adding requires IsReadOnly to be false. Turning off list-changed events keeps bound
            // consumers from seeing one event per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountBillingTypeGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An empty result simply leaves the list empty.
                        while (dr.Read())
                        {
                            this.Add(new IXLATOAccountBillingTypeInfo(dr));
                        }
                    }
                }

            }
            // The list is locked again before notifications resume, but only when every row loaded
            // without an exception.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        #endregion

    }
}

/*
 * Read-only collection of IXLATOStateInfo items, loaded either without a filter or for one country
 * ID. Each GetInfoList overload checks CanGetObject and goes through Common.DataPortalCache; the
 * int overload passes the country ID, which leads to the matching DataPortal_Fetch overload. Both
 * fetches call faster.IXLATOStateGet, the filtered one adding @p_CountryID. Each adds one item per
 * returned row through the item's internal reader constructor.
 */
using System;
using System.Security.Principal;
using Csla;
using System.Security;
using System.Data.SqlClient;
using System.Data;
using System.Xml.Serialization;
using Common = FASTER.Application.Common;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOStateInfoList : ReadOnlyListBase<IXLATOStateInfoList, IXLATOStateInfo>
    {
        #region Factory methods

        private IXLATOStateInfoList()
        { /* Require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATOStateInfoList GetInfoList()
        {

            if (!IXLATOStateInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOStateInfoList"));


            // No criteria is passed, so the parameterless DataPortal_Fetch runs.
            return Common.DataPortalCache.DataPortalFetch<IXLATOStateInfoList>();
        }

        public static IXLATOStateInfoList GetInfoList(int countryID)
        {

            if (!IXLATOStateInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOStateInfoList"));


            // The country ID travels as typed criteria and selects DataPortal_Fetch(int).
            return Common.DataPortalCache.DataPortalFetch<IXLATOStateInfoList, int>(countryID);

        }

        #endregion

        #region Data Access - Create Read Update Delete

        [Csla.RunLocal]
        private void DataPortal_Fetch()
        {
            // Change events stay off and Add is allowed until the loop ends; then both flags are
            // restored.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // No parameter is added here, unlike in the country-filtered fetch below.
                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOStateGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Every row adds one item; an empty result gives an empty list rather than
                        // an error.
                        while (dr.Read())
                        {
                            this.Add(new IXLATOStateInfo(dr));
                        }

                    }

                }

            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }
        /// <summary>
        /// Retrieves the states for given country ID and caches them.  
        /// </summary>
        /// <param name="criteria">
        /// This is the country ID to retrieve states for.
        /// </param>
        /// <remarks>
        /// WARNING: DO NOT CACHE FILTERED BUSINESS OBJECTS THAT DO NOT HAVE A KEY.
        /// </remarks>
        [Csla.RunLocal]
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOStateGet"))
                {
                    // The country ID is the only parameter sent; a country with no rows gives an
                    // empty list.
                    cmd.Parameters.Add(cnm.CreateParameter("@p_CountryID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new IXLATOStateInfo(dr));
                        }

                    }

                }

            }

            // Restoring read-only mode last means callers cannot add or remove items in the
            // returned list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        #endregion
    }
}

#region Using Directives

using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

#endregion

/******************************************************
 * TLAvailabilityInfoList - Readonly DataBased Object Pattern Used
 * 
 * In keeping with standard readonly templated criteria:
 * 
 * 1) Objects used for querying the database must conclude with the
 * "Criteria" suffix.
 * 2) GetList or GetList(param) overloaded factory methods, using one or more criteria.
 * 
 *****************************************************/

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLAvailabilityInfoList
    /// </summary>
    [Serializable()]
    public class TLAvailabilityInfoList : ReadOnlyListBase<TLAvailabilityInfoList, TLAvailabilityInfo>
    {
        #region  Constructors & Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAvailabilityInfoList"/> class.
        /// </summary>
        private TLAvailabilityInfoList()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Returns true if the user has row(s) to view
        /// </summary>
        /// <returns>True if Authroized</returns>
        public static bool CanGetObject()
        {
            // Always true, so the checks in the factory methods never throw as the code stands.
            return true; // All Are Allowed to View
        }

        /// <summary>
        /// Factory method. Returns a readonly TLAvailabilityInfoList collection.
        /// </summary>
        public static TLAvailabilityInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(
                    ExceptionResources.ObjectViewNotAllowed, "TLAvailabilityInfoList"));

            return DataPortal.Fetch<TLAvailabilityInfoList>();
        }

        /// <summary>
        /// Unlike the single-object fetch, the filter is a plain bool, so there is no "either flag"
        /// option; use the parameterless GetInfoList for that.
        /// </summary>
        public static TLAvailabilityInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(
                    ExceptionResources.ObjectViewNotAllowed, "TLAvailabilityInfoList"));

            return DataPortal.Fetch<TLAvailabilityInfoList>(isObsolete);
        }
        #endregion

        #region  DataPortal (internal) methods

        private void DataPortal_Fetch()
        {
            // Notifications are turned off and the list opened for writing only while loading;
            // both are restored at the end so callers see a read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Sends no parameters, so the procedure returns every row and each becomes one
                // item.
                using (CommandWrapper wrapper = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(wrapper.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TLAvailabilityInfo(dr));
                        }
                    }
                }
            }
            // These lines are skipped if the query throws, but the data portal then returns no
            // list, so the half-built state is never seen.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper wrapper = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(wrapper.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Rows are filtered here after the whole unfiltered result is read, so
                            // every row is still transferred from the database.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                Add(new TLAvailabilityInfo(dr));
                            }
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

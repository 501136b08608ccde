/*
 * Builds read-only collections of address type summaries by running the get stored procedure
 * without parameters and turning each returned row into a TLAddressTypeInfo. GetInfoList with no
 * argument keeps every row. The bool overload reaches the second fetch method and keeps only rows
 * whose IsObsolete column equals the argument. Both fetch methods unlock the list, fill it and
 * lock it again.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLAddressTypeInfoList :
      ReadOnlyListBase<TLAddressTypeInfoList, TLAddressTypeInfo>
    {

        #region Constructor

        private TLAddressTypeInfoList() { }

        #endregion

        #region AuthorizationRule
        /// <summary>
        /// Returns true if current logged in user has proper permission to read or view an object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so both factory methods pass their check for every
            // caller.
            return true;        
        }
        #endregion

        #region FactoryMethods

        /// <summary>
        /// Factory method. Loads a list of <see cref="TLAddressTypeInfo"/> objects.
        /// </summary>
        /// <returns>A reference to the requested list.</returns>
        public static TLAddressTypeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLAddressTypeInfoList"));

            return DataPortal.Fetch<TLAddressTypeInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a list of <see cref="TLAddressTypeInfo"/> objects.
        /// </summary>
        /// <returns>A reference to the requested list.</returns>
        public static TLAddressTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLAddressTypeInfoList"));

            // Passing the bool makes the data portal call DataPortal_Fetch(bool) instead of the
            // parameterless overload.
            return DataPortal.Fetch<TLAddressTypeInfoList>(isObsolete);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // Change notifications are paused and the read-only lock lifted so Add can be called
            // while loading; both are restored after the reader is drained.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are added, so the list receives every row the procedure returns;
                // an empty result leaves an empty list.
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAddressTypeGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLAddressTypeInfo(dr));
                        }
                    }
                }
            }

            // Locking again after loading stops callers from adding or removing items.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAddressTypeGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Filtering happens here rather than in the query: GetInfoList(false)
                            // reads all rows but adds only those with IsObsolete false.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                this.Add(new TLAddressTypeInfo(dr));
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

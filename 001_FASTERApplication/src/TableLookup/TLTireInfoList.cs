/*
 * Loads read-only tire items by calling `faster.TLTireGet` with no parameters and wrapping each
 * returned row in a `TLTireInfo`. One overload keeps every row; the other keeps only the rows
 * whose `IsObsolete` flag equals the given value, filtering on the client. Both open the list for
 * adding and suppress change events while loading, then restore both settings.
 */
using System;
using System.Linq;
using System.Security;
using System.Security.Principal;
using Csla;
using Csla.Serialization;
using System.Data;
using Csla.Data;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLTireInfoList : ReadOnlyListBase<TLTireInfoList, TLTireInfo>
    {
        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLTireInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLTireInfoList"));

            // The call without criteria is routed to the parameterless `DataPortal_Fetch`.
            return DataPortal.Fetch<TLTireInfoList>();
        }

        public static TLTireInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLTireInfoList"));

            // The bool criteria is routed to `DataPortal_Fetch(bool)`; `true` returns only
            // obsolete tires, and `false` returns only current ones.
            return DataPortal.Fetch<TLTireInfoList>(isObsolete);
        }

        #endregion

        /// <summary>
        /// Load list from from data source
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are off so that adding items does not raise one notification per row.
            // `IsReadOnly` is cleared because `Add` is not allowed on a read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireGet"))
                {
                    // Call Stored Procedure.
                    using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An empty result gives an empty list rather than an error.
                        while (dr.Read())
                        {
                            Add(new TLTireInfo(dr));
                        }
                    }
                }
            }

            // Both flags are restored only after the reader and connection have been disposed. If
            // an exception is thrown while loading, this line is never reached.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Load list from from data source
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireGet"))
                {
                    // Call Stored Procedure.
                    using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Every row is read from the database, and rows whose flag differs
                            // from the criteria are skipped here.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLTireInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Keeps construction private so that lists come only from the data portal through the
        /// factory methods.
        /// </summary>
        private TLTireInfoList() { }
    }
}

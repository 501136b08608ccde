/*
 * Read-only collection of TLAccountSeparatorInfo items loaded from the Get stored procedure,
 * either unfiltered or filtered by the obsolete flag. The two GetInfoList overloads pass either no
 * criteria or a bool to DataPortal.Fetch, which picks the matching DataPortal_Fetch overload. Each
 * overload turns every returned row into a new item.
 */
using System;
using System.Security;
using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	#region TLAccountSeparatorInfoList

	/// <summary>
	/// TLAccountSeparatorInfoList collection.
	/// </summary>
	[Serializable]
	public class TLAccountSeparatorInfoList : ReadOnlyListBase<TLAccountSeparatorInfoList, TLAccountSeparatorInfo>
	{
        /// <summary>
        /// Private so callers must use GetInfoList.
        /// </summary>
        private TLAccountSeparatorInfoList()
		{ /* Require use of factory method */ }


        /// <summary>
        /// Determines whether this user can retrieve a TLAccountSeparatorInfo collection.
        /// </summary>
        public static bool CanGetObject()
		{
			return true;
		}

        /// <summary>
        /// Returns existing TLAccountSeparatorInfoList objects.
        /// </summary>
        public static TLAccountSeparatorInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountSeparatorInfoList"));

            // With no criteria, DataPortal runs the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<TLAccountSeparatorInfoList>();
        }

        /// <summary>
        /// Returns existing TLAccountSeparatorInfoList objects.
        /// </summary>
        public static TLAccountSeparatorInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountSeparatorInfoList"));

            // The bool criteria sends the call to DataPortal_Fetch(bool), which passes it to the
            // procedure as the obsolete filter.
            return DataPortal.Fetch<TLAccountSeparatorInfoList>(isObsolete);
        }

		#region DataPortal
        private void DataPortal_Fetch()
        {
            // A read-only list rejects Add, so it is opened for the load. Change events are muted
            // so that loading many rows does not raise one event per item.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountSeparatorGet"))
                {
                    // No parameters are added, so the procedure is called without a filter.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLAccountSeparatorInfo(dr));
                        }
                    }
                }
            }
            
            // The list is locked again and events restored only after the reader is exhausted,
            // matching the order in which they were turned off.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountSeparatorGet"))
                {
                    // The obsolete flag is the only parameter here, so the procedure filters by it
                    // alone.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLAccountSeparatorInfo(dr));
                        }
                    }
                }
            }
            
            // Restores the read-only state and change events after loading, as in the
            // parameterless overload.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


		#endregion
	}

	#endregion
}

using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only list of all "other charge" types, optionally filtered by obsolete status.
    /// </summary>
    [Serializable]
    public class TLOtherChargeTypeInfoList : ReadOnlyListBase<TLOtherChargeTypeInfoList, TLOtherChargeTypeInfo>
    {
		#region Factory Methods
        
	    private TLOtherChargeTypeInfoList()
        { /* require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLOtherChargeTypeInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherChargeTypeInfoList"));
			return DataPortal.Fetch<TLOtherChargeTypeInfoList>();
		}
        public static TLOtherChargeTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherChargeTypeInfoList"));
            return DataPortal.Fetch<TLOtherChargeTypeInfoList>(isObsolete);
        }

        #endregion

		#region Data Access
        /// <summary>
        /// Called by the server-side DataPortal to retrieve
        /// (fetch) An existing object from the database, based on
        /// parameters in criteria.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Immutable collections are create as IsReadOnly = false
            // operations then set the IsReadOnly property to true before returning
            RaiseListChangedEvents = false;
            // The list has to be writable while it is filled and is locked again at the end.
            // List-changed events stay off until then.
            IsReadOnly = false;

            // Get the current connection
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Called with no parameters, so every type is returned.
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeGet"))
                {
                    // Get data from the database
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Populate collection
                        while (rdr.Read())
                            Add(new TLOtherChargeTypeInfo(rdr));
                    }
                }
            }
            // Restored only on success. If the reader throws, the list is never returned to the
            // caller.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// The filter is applied in memory. All rows are read, and only those whose IsObsolete
        /// equals criteria are kept, so false gives the active types.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            // Immutable collections are create as IsReadOnly = false
            // operations then set the IsReadOnly property to true before returning
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // Get the current connection
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeGet"))
                {
                    // Get data from the database
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Populate collection
                        while (rdr.Read())
                            if (rdr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLOtherChargeTypeInfo(rdr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
		#endregion
	}
}

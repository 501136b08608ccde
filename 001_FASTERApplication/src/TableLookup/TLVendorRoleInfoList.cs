using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLVendorRoleInfoList (read only list).
    /// </summary>
    /// <remarks>
    /// This is a generated <see cref="TLVendorRoleInfoList"/> business object.
    /// This class is a root collection named <see cref="TLVendorRoleInfoList"/> which can contain item with the type of <see cref="TLVendorRoleInfo"/>.
    /// </remarks>
    [Serializable()]
    public class TLVendorRoleInfoList : ReadOnlyListBase<TLVendorRoleInfoList, TLVendorRoleInfo>
    {
        #region Authorization Rules
        #endregion
        #region Factory Methods


        private TLVendorRoleInfoList()
        { /* Require use of factory method */ }

        /// <summary>
        /// Checks if the current user can retrieve TLVendorRoleInfoList's properties.
        /// </summary>
        /// <returns>A value indicating whether the user can get the object.</returns>
        public static bool CanGetObject()
        {
            return true;        // all users have permission
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLVendorRoleInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLVendorRoleInfoList"/> object.</returns>
        public static TLVendorRoleInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVendorRoleInfoList"));

            return DataPortal.Fetch<TLVendorRoleInfoList>();
        }
        /// <summary>
        /// Factory method. Loads a <see cref="TLVendorRoleInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLVendorRoleInfoList"/> object.</returns>
        public static TLVendorRoleInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVendorRoleInfoList"));

            return DataPortal.Fetch<TLVendorRoleInfoList>(isObsolete);
        }
        #endregion
        #region Data Access

        private void DataPortal_Fetch()
        {
            // List-change events are off and the list is made writable only while loading, then
            // both are restored so callers get a read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are passed, so the procedure is expected to return every vendor
                // role.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorRoleGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLVendorRoleInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        
        /// <summary>
        /// Filters in memory: true keeps only obsolete roles, false only active ones. All rows are
        /// still read from the database.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorRoleGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // The filter reads the column before the item is built, so skipped
                            // rows are never turned into TLVendorRoleInfo objects.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                this.Add(new TLVendorRoleInfo(dr));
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

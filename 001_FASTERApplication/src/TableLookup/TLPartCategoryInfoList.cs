using System;
using System.Data;
using System.Collections.Generic;

using Csla;

using FASTER.Application.Common;

using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLPartCategoryInfoList (read only object).
    /// </summary>
    [Serializable]
    public class TLPartCategoryInfoList : ReadOnlyListBase<TLPartCategoryInfoList, TLPartCategoryInfo>
    {
        #region Business Methods

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>A value indicating if the user can get the object.</returns>
        public static bool CanGetObject()
        {
            // Always true, so the factory guards below never throw as written.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a list of TLPartCategoryInfo objects based on given criteria.
        /// </summary>
        /// <returns>List of TLPartCategoryInfo objects.</returns>
        public static TLPartCategoryInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCategoryInfoList"));

            // The parameterless overload returns every category, obsolete or not.
            return DataPortal.Fetch<TLPartCategoryInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a list of TLPartCategoryInfo objects based on given criteria.
        /// </summary>
        /// <returns>List of TLPartCategoryInfo objects.</returns>
        public static TLPartCategoryInfoList GetInfoList(bool isObselete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCategoryInfoList"));

            // The flag is passed as the data portal criteria, which selects the
            // DataPortal_Fetch(bool) overload below.
            return DataPortal.Fetch<TLPartCategoryInfoList>(isObselete);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLPartCategoryInfoList"/> class.
        /// </summary>
        private TLPartCategoryInfoList() { }      // prevent direct creation

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Fetch a readonly object using execution among 4 business tier.
        /// </summary>
        private void DataPortal_Fetch()
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryGet"))
            {
                // Change events are silenced and the list is unlocked only while loading; Add
                // would throw while IsReadOnly is true.
                RaiseListChangedEvents = false;
                IsReadOnly = false;

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                        Add(new TLPartCategoryInfo(dr));
                }

                // Re-locking must run after the reader loop; if a row throws, the list is left
                // writable with events off, but the failed fetch is not returned to the caller.
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }

        /// <summary>
        /// Fetch a readonly object using execution among 4 business tier.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryGet"))
            {
                RaiseListChangedEvents = false;
                IsReadOnly = false;

                // No parameter is sent, so every category is read and filtered here in memory
                // rather than in the database.
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                        if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            Add(new TLPartCategoryInfo(dr));
                }

                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }

        #endregion
    }
}

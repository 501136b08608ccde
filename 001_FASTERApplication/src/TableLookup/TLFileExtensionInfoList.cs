/*
 * Holds a read-only list of file-extension info rows, loaded either with no parameter or with the
 * obsolete flag as the stored procedure's only parameter. Both fetch paths read every returned row
 * in order. Each builds one TLFileExtensionInfo per row through its reader constructor and adds it
 * while the list is temporarily writable.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLFileExtensionInfoList : ReadOnlyListBase<TLFileExtensionInfoList, TLFileExtensionInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Can the user retrieve the TLFileExtensionInfoList?
        /// </summary>
        /// <returns>A value indicating whether the user can retrieve the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so lists are obtained only through GetInfoList.
        /// </summary>
        private TLFileExtensionInfoList()
        {
        }

        /// <summary>
        /// Gets a list of file extensions config
        /// </summary>
        /// <returns></returns>
        public static TLFileExtensionInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFileExtensionInfoList"));

            // With no criteria the data portal calls the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<TLFileExtensionInfoList>();
        }

        /// <summary>
        /// Gets the obsolete file extensions config
        /// </summary>
        /// <param name="isObsolete"></param>
        /// <returns></returns>
        public static TLFileExtensionInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFileExtensionInfoList"));

            // The bool criteria makes the data portal call DataPortal_Fetch(bool).
            return DataPortal.Fetch<TLFileExtensionInfoList>(isObsolete);
        }
        #endregion

        #region Data Portal

        /// <summary>
        /// Load the whole list of file extension
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change notifications are suspended and the read-only lock is lifted so Add works
            // during the load. An empty result leaves an empty list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionGet"))
                {
                    // No parameters are added, so the procedure runs with only its own defaults.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            TLFileExtensionInfo info = new TLFileExtensionInfo(dr);
                            Add(info);
                        }
                    }
                }
            }
            // The lock and notifications are restored only after the reader and connection are
            // disposed.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Load the file extension list with the obsolete flag
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionGet"))
                {
                    // The flag is the only parameter, so a call with true and a call with false
                    // send the same procedure different values for @p_IsObsolete.
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            TLFileExtensionInfo info = new TLFileExtensionInfo(dr);
                            Add(info);
                        }
                    }
                }
            }
            // The list is locked again and notifications resumed, as in the unfiltered load.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}

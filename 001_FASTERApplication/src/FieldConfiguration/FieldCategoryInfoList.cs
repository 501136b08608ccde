/*
 * Read-only list of field categories for one field domain. GetInfoList passes the domain string to
 * the data portal, which calls DataPortal_Fetch. That method runs FieldCategoryGetAll and adds one
 * FieldCategoryInfo per returned row, in reader order. No rows gives an empty list.
 */
using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using Csla;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    [Serializable]
    public class FieldCategoryInfoList : ReadOnlyListBase<FieldCategoryInfoList, FieldCategoryInfo>
    {
        #region Factory Methods
        private FieldCategoryInfoList() { }

        /// <summary>
        /// Checks if the current user can get a FieldCategoryInfoList object.
        /// </summary>
        /// <returns>A value indicating if the current user can retrieve the object.</returns>
        public static bool CanGetObject()
        {
            // Always true, so GetInfoList never throws its SecurityException as written.
            return true;
        }
        public static FieldCategoryInfoList GetInfoList(string fieldDomain)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldCategoryInfoList"));

            return DataPortal.Fetch<FieldCategoryInfoList>(fieldDomain);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(string criteria)
        {
            // List-changed events are off while loading, so bound consumers see one finished list
            // rather than an event per added item.
            RaiseListChangedEvents = false;
            // The list must be writable for Add to succeed; it is locked again once loading ends.
            IsReadOnly = false;
            using (ZennotiaConnectionManager dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.FieldCategoryGetAll"))
                {
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_FieldDomain", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new FieldCategoryInfo(dr));
                    }
                }
            }
            // Read-only is restored before events are switched back on, so listeners are never
            // notified while the list is writable.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}

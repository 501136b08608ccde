/*
 * Loads every field-mapping row for one integration into a read-only list of
 * ApplicationSettingsFieldMappingInfo items, one per row, in the order the procedure returns them.
 * An integration with no rows gives an empty list rather than an error.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{

    [Serializable]
    public class ApplicationSettingsFieldMappingInfoList
        : ReadOnlyListBase<ApplicationSettingsFieldMappingInfoList, ApplicationSettingsFieldMappingInfo>
    {
        private ApplicationSettingsFieldMappingInfoList() { /* Prevent direct creation */ }

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static ApplicationSettingsFieldMappingInfoList GetInfoList(int integrationID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsFieldMappingInfoList"));
            return DataPortal.Fetch<ApplicationSettingsFieldMappingInfoList>(integrationID);
        }

        #endregion

        #region Data Portal
        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are off and the read-only flag is lifted only while rows are
            // added, then both are restored, so no change notifications fire during the load and
            // the finished list rejects additions.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = cn.CreateCommand(CommandType.StoredProcedure,
                  "integration.ApplicationSettingsFieldMappingGet"))
                {
                    cm.Parameters.Add(cn.CreateParameter("@p_IntegrationID",
                      criteria));
                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each item's constructor also fetches its own values list, so a list
                            // of n rows makes n further fetch calls.
                            Add(new ApplicationSettingsFieldMappingInfo(dr));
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

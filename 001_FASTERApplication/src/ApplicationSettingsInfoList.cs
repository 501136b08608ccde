/*
 * Fetches every application setting of one domain into a read-only CSLA list, building each
 * ApplicationSettingsInfo item directly from the shared reader row.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using Csla;
using Csla.Data;
using System.Security.Cryptography;
using FASTER.Application.Common;


namespace FASTER.Application.FieldConfiguration
{
    [Serializable]
    public class ApplicationSettingsInfoList : ReadOnlyListBase<ApplicationSettingsInfoList, ApplicationSettingsInfo>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettingsInfoList"/> class.
        /// </summary>
        private ApplicationSettingsInfoList()
        {
        }
        #endregion

        #region Factory Method Members
        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Gets the settings of a domain.
        /// </summary>
        public static ApplicationSettingsInfoList GetInfoList(int domainID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsInfoList"));

            // The int criteria routes the data portal to DataPortal_Fetch(int).
            return DataPortal.Fetch<ApplicationSettingsInfoList>(domainID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            // Change notifications are off while loading, so adding rows raises no ListChanged
            // event per item. The list is unlocked because a read-only list rejects Add.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.ApplicationSettingsGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_DomainID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes one item through the internal reader constructor;
                            // no rows leave the list empty rather than throwing.
                            this.Add(new ApplicationSettingsInfo(dr));
                        }
                    }
                }
            }
            // Relocked and notifications restored after the reader, command and connection are
            // disposed.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}

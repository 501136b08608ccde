using System;
using System.Security;
using Csla;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Integration
{
    /// <summary>
    /// IntegrationConfigurationInfoList 
    /// </summary>
    [Serializable()]
    public class IntegrationConfigurationInfoList : ReadOnlyListBase<IntegrationConfigurationInfoList, IntegrationConfigurationInfo>
    {
        #region Constructor

        /// <summary>
        /// constructor is private so it cannot be initiated directly
        /// </summary>
        private IntegrationConfigurationInfoList() {
            /* require use of factory method */
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// <para>Determines and returns whether or not the user is authorized
        /// to load a <see cref="IntegrationConfigurationInfoList"/>.</para>
        /// </summary>
        public static bool CanGetObject() {
            // Everyone is allowed view calls.
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IntegrationConfigurationInfoList"/> collection.
        /// </summary>
        /// <exception cref="System.Security.SecurityException">
        /// The user does not have permission to view this object.
        /// </exception>
        public static IntegrationConfigurationInfoList GetInfoList(int integrationID) {
            // CanGetObject always returns true today, so this check only throws once object-level
            // roles are added there.
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IntegrationConfigurationInfoList"));

            // The integration ID is passed straight through as the fetch criteria; an ID with no
            // configuration rows yields an empty list rather than an exception.
            return DataPortal.Fetch<IntegrationConfigurationInfoList>(integrationID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads the object from the database.
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            // List-changed events are suspended while rows are added so bound listeners are not
            // notified once per row.
            RaiseListChangedEvents = false;
            // The list must be writable while Add is called; it is locked again after loading.
            IsReadOnly = false;
            using (var cmw = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmdw = cmw.CreateCommand(CommandType.StoredProcedure, "integration.IntegrationConfigurationGet"))
                {
                    cmdw.Parameters.Add(cmw.CreateParameter("@p_IntegrationID", criteria));
                    using (var safeDataReader = new SafeDataReader(cmdw.ExecuteReader()))
                    {
                        while (safeDataReader.Read())
                        {
                            // Adding record in Collection. 
                          this.Add(new IntegrationConfigurationInfo(safeDataReader));
                        }
                    }
                }
            }
            // Locking the list after the load keeps callers from adding or removing entries.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}

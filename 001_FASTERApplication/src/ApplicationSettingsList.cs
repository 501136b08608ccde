/*
 * Loads editable ApplicationSettings children into a CSLA business list and saves them back as a
 * batch. It loads either every setting of a domain or the rows matching a setting name. Both
 * fetches call the same stored procedure with a different parameter and add one child per row.
 */
using System;
using System.Xml.Serialization;
using Csla;
using Csla.Data;
using System.Data;
using System.Security.Cryptography;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// ApplicationSettingsList
    /// </summary>
    [Serializable]
    public class ApplicationSettingsList : BusinessListBase<ApplicationSettingsList, ApplicationSettings>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettingsList"/> class.
        /// </summary>
        private ApplicationSettingsList()
        { /* Require use of factory methods */ }
        #endregion
        #region Factory Methods
        /// <summary>
        /// The factory overloads differ only by criteria type: an int reaches DataPortal_Fetch(int
        /// domainID) and a string reaches DataPortal_Fetch(string setting).
        /// </summary>
        public static ApplicationSettingsList GetList(int domainID)
        {
            return DataPortal.Fetch<ApplicationSettingsList>(domainID);
        }
        public static ApplicationSettingsList GetList(string setting)
        {
            return DataPortal.Fetch<ApplicationSettingsList>(setting);
        }
        #endregion
        #region DataPortal

        /// <summary>
        /// The method used when a ApplicationSettingsList object is inserted or updated in the database
        /// </summary>
        protected override void DataPortal_Update()
        {
            // Saving the list delegates to the CSLA child update, which has each
            // ApplicationSettings child persist its own changes.
            Child_Update();
        }

        /// <summary>
        /// Fetches the settings of the specified domain.
        /// </summary>
        /// <param name="domainID">The domain ID.</param>

        protected void DataPortal_Fetch(int domainID)
        {
            // Suppresses ListChanged during loading; unlike the read-only lists, this editable
            // list needs no IsReadOnly toggle to call Add.
            this.RaiseListChangedEvents = false;
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.ApplicationSettingsGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_domainID", domainID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row is passed to the ApplicationSettings reader constructor; an
                            // empty result leaves the list empty.
                            this.Add(new ApplicationSettings(dr));
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        protected void DataPortal_Fetch(string setting)
        {
            this.RaiseListChangedEvents = false;
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.ApplicationSettingsGet"))
                {
                    // Same procedure as the domain fetch, filtered by @p_setting instead of
                    // @p_domainID.
                    cmd.Parameters.Add(cm.CreateParameter("@p_setting", setting));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new ApplicationSettings(dr));
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}

/*
 * Holds the organization entries for one portal configuration as a CSLA child list, fetched with
 * the same stored procedure the single item uses. The static fetch goes through the data portal to
 * Child_Fetch, which adds one item per returned row via the item's reader constructor. Exists
 * checks membership by value.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;
using Csla.Data;

namespace FASTER.Application.Security
{
    [Serializable]
    public class PortalOrganizationConfigurationList : BusinessListBase<PortalOrganizationConfigurationList, PortalOrganizationConfiguration>
    {
        #region Constructor       

        private PortalOrganizationConfigurationList()
        {

        }
        #endregion

        #region Factory Methods

        internal static PortalOrganizationConfigurationList NewPortalOrganizationConfigurationList()
        {
            return DataPortal.CreateChild<PortalOrganizationConfigurationList>();
        }

        #endregion

        #region Methods

        public static PortalOrganizationConfigurationList GetPortalOrganizationConfigurationList(int ConfigurationID)
        {
            // The data portal calls Child_Fetch with this ID as its argument.
            return DataPortal.FetchChild<PortalOrganizationConfigurationList>(ConfigurationID);
        }

        #endregion

        #region Data Access
        protected void Child_Fetch(int configurationID)
        {
            // List-changed notifications are off while rows are added and turned back on
            // afterwards, so listeners see no per-item events during the load.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.PortalOrganizationConfigurationGet")) 
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationID", configurationID));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                        Fetch(rdr);
                }
            }
            RaiseListChangedEvents = true;
        }

        protected void Fetch(SafeDataReader rdr)
        {
            // Every row becomes one child item; an empty result leaves the list empty.
            while (rdr.Read())
            {
                Add(new PortalOrganizationConfiguration(rdr));
            }
        }

        #endregion
        /// <summary>
        /// Compares by ConfigurationID and Organization rather than by reference and returns on the
        /// first match. The strings must match exactly, including case, and an empty list returns
        /// false.
        /// </summary>
        public Boolean Exists(PortalOrganizationConfiguration item)
        {
            foreach (PortalOrganizationConfiguration member in this)
            {
                if (item.ConfigurationID == member.ConfigurationID && item.Organization == member.Organization)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

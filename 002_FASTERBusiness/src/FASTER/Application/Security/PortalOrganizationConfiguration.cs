/*
 * Represents one organization code linked to a portal configuration ID as a CSLA child object,
 * loaded and saved through stored procedures. The list class builds existing items through the
 * reader constructor, which marks them child and old before loading; new items come from the child
 * factory. Insert and delete both send the configuration ID and organization as parameters. The
 * organization passes through Function.Trim on assignment and must be present and at most three
 * characters long.
 */
using System;
using Csla;
using Csla.Rules.CommonRules;
using Csla.Data;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.Security
{
    [Serializable]
    public class PortalOrganizationConfiguration : BusinessBase<PortalOrganizationConfiguration>
    {
        /// <summary>
        /// The second argument is the friendly name used in rule messages.
        /// </summary>
        private static readonly PropertyInfo<int> ConfigurationIDProperty = RegisterProperty(new PropertyInfo<int>("ConfigurationID", "ID"));
        public int ConfigurationID
        {
            get { return GetProperty(ConfigurationIDProperty); }
            set { SetProperty(ConfigurationIDProperty, value); }
        }
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty(new PropertyInfo<string>("Organization", "Organization Code"));
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, Function.Trim(value)); }
        }

        #region Validation Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new Required(OrganizationProperty));
            // Together these rules make Organization invalid when it is empty or longer than 3
            // characters.
            BusinessRules.AddRule(new MaxLength(OrganizationProperty, 3));
        }

        #endregion
        
        #region Factory Methods

        internal static PortalOrganizationConfiguration NewPortalOrganizationConfiguration()
        {
            // Creates a new child through the data portal, which runs the child create handler and
            // leaves the object marked new.
            return DataPortal.CreateChild<PortalOrganizationConfiguration>();
        }

        private PortalOrganizationConfiguration()
        {
        }

        internal PortalOrganizationConfiguration(SafeDataReader rdr)
        {
            // MarkOld flags the object as already existing, so a save will not insert it.
            // LoadProperty in Fetch sets values without running rules.
            MarkAsChild();
            MarkOld();
            Fetch(rdr);
        }

        private void Child_Create(SafeDataReader rdr)
        {
            // Runs the default child create first, then marks the object old and loads the
            // reader's current row.
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }


        private void Child_Fetch(Criteria criteria)
        {
            // Fetches by configuration ID only and loads just the first row returned; with no rows
            // the properties keep their defaults.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.PortalOrganizationConfigurationGet")) 
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationID", criteria.ConfigurationID));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The column names must match the procedure's result set, and the reader must already be
        /// positioned on a row.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(ConfigurationIDProperty, rdr.GetInt32("ConfigurationID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
        }

        #endregion

        #region Data Access
        private void Child_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.PortalOrganizationConfigurationInsert")) 
                {
                    SetValues(cmd, ctx);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.UserOrganizationNew, this);                    
                }
            }
        }

        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            // Insert and delete share this method, so both procedures receive the same two
            // parameters.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationID", ReadProperty(ConfigurationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
        }

        private void Child_DeleteSelf()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.PortalOrganizationConfigurationDelete")) 
                {
                    SetValues(cmd, ctx);
                    // Unlike insert, the returned row count is not passed to a rows-affected
                    // check.
                    cmd.ExecuteNonQuery(true);
                }
            }
        }

        #endregion

        #region Private Class
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// Carries the keys for a single-item fetch; Child_Fetch reads only ConfigurationID
            /// from it.
            /// </summary>
            private readonly int _ConfigurationID;
            private readonly string _Organization;
            public int ConfigurationID
            {
                get { return _ConfigurationID; }                
            }
            public string Organization
            {
                get { return _Organization; }
            }
          
            public Criteria(int ConfigurationID, string organization)
            {
                this._ConfigurationID = ConfigurationID;
                this._Organization = organization;
            }
        }
        #endregion
    }
}

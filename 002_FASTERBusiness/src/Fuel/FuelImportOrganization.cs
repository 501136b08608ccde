/*
 * Represents one organization code attached to a fuel import configuration, held as a Csla child
 * object that is saved only through its parent. Loaded rows come in through the reader constructor
 * or Child_Create, and both mark the object old so it is not inserted again; Fetch maps the two
 * columns. On insert the configuration ID is taken from the parent. The pair of configuration ID
 * and organization is what both insert and delete send to the stored procedures.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.Data;

namespace FASTER.Business.Fuel
{  
    [Serializable]
    public class FuelImportOrganization : BusinessBase<FuelImportOrganization>
    {
        #region Business Methods

        #region FuelImportConfigurationID
        /// <summary>
        /// Part of the key together with Organization. Child_Insert overwrites it with the parent's
        /// ID before saving.
        /// </summary>
        private static PropertyInfo<int> FuelImportConfigurationIDProperty = RegisterProperty<int>(c => c.FuelImportConfigurationID);

        public int FuelImportConfigurationID
        {
            get { return GetProperty(FuelImportConfigurationIDProperty); }
            set { SetProperty(FuelImportConfigurationIDProperty, value); }
        }
        #endregion

        #region Organization
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }
        #endregion 
        #endregion

        #region Validation Rules
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(OrganizationProperty));
            // Organization must be present and at most three characters long; for example "AB"
            // passes and "ABCD" breaks MaxLength. A broken rule makes the object invalid rather
            // than throwing.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(OrganizationProperty, 3));
        }
        #endregion

        #region Construction
        private FuelImportOrganization() { }

        /// <summary>
        /// MarkAsChild makes the object managed by its parent list, and MarkOld keeps a row loaded
        /// from the database from being inserted again.
        /// </summary>
        internal FuelImportOrganization(SafeDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Factory Methods
        public static bool CanAddObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        public static bool CanDeleteObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        public static bool CanEditObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        public static FuelImportOrganization NewFuelImportOrganization()
        {
            // CreateChild runs the child create path, and the new object stays new until its
            // parent list saves it.
            return DataPortal.CreateChild<FuelImportOrganization>();
        }
        #endregion

        #region DataPortal

        /// <summary>
        /// Performs the same steps as the reader constructor, reached through the child data portal
        /// with a reader argument.
        /// </summary>
        private void Child_Create(SafeDataReader rdr)
        {
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        [Serializable]
        private class Criteria
        {
            private readonly int _fuelImportConfigurationID;
            public int FuelImportConfigurationID
            {
                get { return _fuelImportConfigurationID; }
            }

            private readonly string _organization;
            public string Organization
            {
                get { return _organization; }
            }

            public Criteria(int fuelImportConfigurationID, string organization)
            {
                _fuelImportConfigurationID = fuelImportConfigurationID;
                _organization = organization;
            }
        }

        private void Child_Fetch(Criteria criteria)
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Faster.FuelImportOrganizationGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_FuelImportConfigurationID", criteria.FuelImportConfigurationID));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read, so any further organizations for the same
                        // configuration are not loaded here.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(FuelImportConfigurationIDProperty, rdr.GetInt32("FuelImportConfigurationID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Insert(FuelImportConfiguration parent)
        {
            // The parent must already have its ID at this point, so it has to be inserted before
            // its children.
            LoadProperty(FuelImportConfigurationIDProperty, parent.FuelImportConfigurationID);
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Faster.FuelImportOrganizationInsert"))
                {
                    SetValues(cmd, manager);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.FuelImportOrganizationNew, this);
                }
            }
        }
        
        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", ReadProperty(FuelImportConfigurationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Faster.FuelImportOrganizationDelete"))
                {
                    // Deletes by the configuration ID and organization pair. Unlike the insert,
                    // the row count is not passed to CheckRowsAffected.
                    SetValues(cmd, manager);
                    cmd.ExecuteNonQuery();
                }
            }
        }
        #endregion
    }
}

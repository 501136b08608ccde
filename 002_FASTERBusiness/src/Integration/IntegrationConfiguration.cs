/*
 * Represents one configuration key value of an integration as a CSLA editable object, normally
 * loaded as a child row by IntegrationConfigurationList and saved through it. The reader
 * constructor fills all six fields from a row and marks the object as existing and as a child.
 * Saving sends only IntegrationID, ConfigurationKeyID and ConfigurationKeyValue to the update
 * procedure, for new and existing children alike, so changes to the other three fields are not
 * written back. Deletion first confirms that the integration still has configuration rows, then
 * removes the row for this key.
 */
using System;
using Csla;
using FASTER.Application.Security;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Integration
{

    [Serializable()]
    public class IntegrationConfiguration : BusinessBase<IntegrationConfiguration>
    {

        #region Properties

        /// <summary>
        /// IntegrationID together with ConfigurationKeyID identifies the row; both go to the update
        /// and delete procedures.
        /// </summary>
        private static readonly PropertyInfo<int> IntegrationIDProperty =
        RegisterProperty<int>(c => c.IntegrationID);
        public int IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
            set { SetProperty(IntegrationIDProperty, value); }
        }

        private static readonly PropertyInfo<int> ConfigurationKeyIDProperty =
        RegisterProperty<int>(c => c.ConfigurationKeyID);
        public int ConfigurationKeyID
        {
            get { return GetProperty(ConfigurationKeyIDProperty); }
            set { SetProperty(ConfigurationKeyIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ConfigurationKeyValueProperty =
        RegisterProperty<string>(c => c.ConfigurationKeyValue);
        public string ConfigurationKeyValue
        {
            get { return GetProperty(ConfigurationKeyValueProperty); }
            set { SetProperty(ConfigurationKeyValueProperty, value); }
        }

        /// <summary>
        /// IsMandatory, OrderIndex and IsProtected are filled by Fetch and kept in memory only;
        /// SetParameters does not send them, so setting them marks the object dirty without the new
        /// value reaching the database.
        /// </summary>
        private static readonly PropertyInfo<bool> IsMandatoryProperty =
        RegisterProperty<bool>(c => c.IsMandatory);
        public bool IsMandatory
        {
            get { return GetProperty(IsMandatoryProperty); }
            set { SetProperty(IsMandatoryProperty, value); }
        }

        private static readonly PropertyInfo<int> OrderIndexProperty =
        RegisterProperty<int>(c => c.OrderIndex);
        public int OrderIndex
        {
            get { return GetProperty(OrderIndexProperty); }
            set { SetProperty(OrderIndexProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsProtectedProperty =
        RegisterProperty<bool>(c => c.IsProtected);
        public bool IsProtected
        {
            get { return GetProperty(IsProtectedProperty); }
            set { SetProperty(IsProtectedProperty, value); }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Private so that instances come only from the data portal factory methods or the reader
        /// constructor.
        /// </summary>
        private IntegrationConfiguration() { }

        /// <summary>
        /// Builds a child from the current row of an open reader; the caller advances the reader.
        /// MarkOld makes it an existing, unchanged object, so a later save goes to Child_Update
        /// rather than Child_Insert. MarkAsChild means it is saved through its parent list, since
        /// CSLA refuses Save on a child object.
        /// </summary>
        internal IntegrationConfiguration(SafeDataReader rdr)
        {
            this.MarkOld();
            Fetch(rdr);
            MarkAsChild();
        }

        #endregion


        #region Factory Methods

        /// <summary>
        /// Root create; NewChildIntegrationConfiguration below creates an instance flagged as a
        /// child, for adding to IntegrationConfigurationList.
        /// </summary>
        public static IntegrationConfiguration NewIntegrationConfiguration()
        {
            return DataPortal.Create<IntegrationConfiguration>();
        }
        public static IntegrationConfiguration NewChildIntegrationConfiguration()
        {
            return DataPortal.CreateChild<IntegrationConfiguration>();
        }
        public IntegrationConfiguration Save()
        {
            return base.Save();
        }

        #endregion

        #region Data Portal
        /// <summary>
        /// Runs inside a TransactionScope. The procedure receives only the three values from
        /// SetParameters, and the affected-row count goes to Function.CheckRowsAffected with the
        /// IntegrationConfigurationUpdate message.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationConfigurationUpdate"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.IntegrationConfigurationUpdate, this);
                }
            }
        }

        /// <summary>
        /// A new child goes through the same update procedure as an existing one; there is no
        /// separate insert call.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Update();
        }

        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// ReadProperty reads the stored values without running authorization rules while the
        /// parameters are built.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", ReadProperty(IntegrationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationKeyID", ReadProperty(ConfigurationKeyIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationKeyValue", ReadProperty(ConfigurationKeyValueProperty)));
        }

        /// <summary>
        /// Deletes this key's row only: the delete procedure takes the IntegrationID and this
        /// ConfigurationKeyID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(IntegrationIDProperty));
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                // Runs before the delete command; when no configuration row exists for the
                // integration it throws, and the delete is not attempted.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationConfigurationDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationKeyID", ReadProperty(ConfigurationKeyIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IntegrationConfigurationDelete, this);
                }
            }
        }
        /// <summary>
        /// Reads the rows for the integration and keeps only the first; any row counts, whatever
        /// its ConfigurationKeyID. For integration 7 with rows for keys 1 and 2, the first returned
        /// row is loaded and the check passes.
        /// </summary>
        private void CheckConcurrency(int integrationID)
        {
            IntegrationConfiguration obj = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationConfigurationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", integrationID));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            obj = new IntegrationConfiguration(dr);
                        }
                    }
                }
            }
            // True only when the reader returned no row, so obj was never assigned.
            if (object.Equals(obj, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "IntegrationConfiguration"), this);
            }
        }

        /// <summary>
        /// Column names must match the result of integration.IntegrationConfigurationGet;
        /// LoadProperty sets values without marking the object dirty or running rules.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(IntegrationIDProperty, rdr.GetInt32("IntegrationID"));
            LoadProperty(ConfigurationKeyIDProperty, rdr.GetInt32("ConfigurationKeyID"));
            LoadProperty(ConfigurationKeyValueProperty, rdr.GetString("ConfigurationKeyValue"));
            LoadProperty(IsMandatoryProperty, rdr.GetBoolean("IsMandatory"));
            LoadProperty(OrderIndexProperty, rdr.GetInt32("OrderIndex"));
            LoadProperty(IsProtectedProperty, rdr.GetBoolean("IsProtected"));
        }

        #endregion

    }

}

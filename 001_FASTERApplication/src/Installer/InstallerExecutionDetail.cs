/*
 * Records one installer run (its date, origin and target version strings, installation mode and
 * configuration decisions) as a CSLA business object and writes it to the database. Callers get an
 * instance from NewInstallerExecutionDetail, set the properties, then call Save. CSLA routes a new
 * object's Save to DataPortal_Insert, which runs inside a transaction scope, calls a stored
 * procedure and loads the generated ID back into the object.
 */
namespace FASTER.Application.Installer
{
    using System;
    using System.Data;
    using FASTER.Application.Common;
    using Csla;

    [Serializable()]
    public class InstallerExecutionDetail : BusinessBase<InstallerExecutionDetail>
    {
        #region Properties

        /// <summary>
        /// The ID has only a getter, so it can be filled only by LoadProperty, which happens after
        /// the insert returns its output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> InstallerExecutionDetailIDProperty = RegisterProperty<int>(c => c.InstallerExecutionDetailID);
        public int InstallerExecutionDetailID
        {
            get { return GetProperty(InstallerExecutionDetailIDProperty); }
        }
        
        private static readonly PropertyInfo<DateTime> InstallerExecutionDateProperty = RegisterProperty<DateTime>(c => c.InstallerExecutionDate);
        public DateTime InstallerExecutionDate
        {
            get { return GetProperty(InstallerExecutionDateProperty); }
            set { SetProperty(InstallerExecutionDateProperty, value); }
        }

        private static readonly PropertyInfo<string> OriginatedVersionProperty = RegisterProperty<string>(c => c.OriginatedVersion);
        public string OriginatedVersion
        {
            get { return GetProperty(OriginatedVersionProperty); }
            set { SetProperty(OriginatedVersionProperty, value); }
        }

        private static readonly PropertyInfo<string> TargetVersionProperty = RegisterProperty<string>(c => c.TargetVersion);
        public string TargetVersion
        {
            get { return GetProperty(TargetVersionProperty); }
            set { SetProperty(TargetVersionProperty, value); }
        }

        private static readonly PropertyInfo<string> InstallationModeProperty = RegisterProperty<string>(c => c.InstallationMode);
        public string InstallationMode
        {
            get { return GetProperty(InstallationModeProperty); }
            set { SetProperty(InstallationModeProperty, value);}
        }

        private static readonly PropertyInfo<string> ConfigurationDecisionsProperty = RegisterProperty<string>(c => c.ConfigurationDecisions);
        public string ConfigurationDecisions
        {
            get { return GetProperty(ConfigurationDecisionsProperty); }
            set { SetProperty(ConfigurationDecisionsProperty, value); }
        }
        #endregion

        #region Constuctor
        /// <summary>
        /// A private constructor keeps callers on the factory method, while the CSLA data portal
        /// can still build the instance.
        /// </summary>
        private InstallerExecutionDetail()
        {
            /* require use of factory methods */
        }

        #endregion

        #region Factory Functions

        /// <summary>
        /// Factory method to create a new InstallerExecutionDetail object for insert.
        /// </summary>
        /// <returns>InstallerExecutionDetail object</returns>
        public static InstallerExecutionDetail NewInstallerExecutionDetail()
        {
            // The data portal creates and initialises the object, so it starts out new and the
            // later Save takes the insert path.
            return DataPortal.Create<InstallerExecutionDetail>();
        }

        /// <summary>
        /// Hides the base Save to return the concrete type; callers should keep the returned
        /// object, since CSLA's Save can hand back a different instance from the one it was called
        /// on.
        /// </summary>
        public new InstallerExecutionDetail Save()
        {
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Inserts a new installerExecutionDetail object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = conn.CreateCommand(CommandType.StoredProcedure, "Faster.InstallerExecutionDetailInsert"))
                {
                    // Every parameter name is "@p_" plus the registered property name, for example
                    // "@p_TargetVersion", so renaming a property also renames the parameter the
                    // stored procedure must accept.
                    cmd.Parameters.Add(conn.CreateOutParameter("@p_" + InstallerExecutionDetailIDProperty.Name, DbType.Int32));

                    // ReadProperty reads the stored value without running authorization checks.
                    cmd.Parameters.Add(conn.CreateParameter("@p_" + InstallerExecutionDateProperty.Name, this.ReadProperty(InstallerExecutionDateProperty)));
                    
                    cmd.Parameters.Add(conn.CreateParameter("@p_" + OriginatedVersionProperty.Name, ReadProperty(OriginatedVersionProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_" + TargetVersionProperty.Name, ReadProperty(TargetVersionProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_" + InstallationModeProperty.Name, ReadProperty(InstallationModeProperty)));
                    cmd.Parameters.Add(conn.CreateParameter("@p_" + ConfigurationDecisionsProperty.Name, ReadProperty(ConfigurationDecisionsProperty)));
                    
                    // The shared helper gets the rows-affected count, the error resource text and
                    // this object before the ID is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.InstallerExecutionDetailNew, this);

                    // The output value is cast straight to int, so the procedure must set it; a
                    // DBNull value would fail the cast.
                    this.LoadProperty(InstallerExecutionDetailIDProperty, (int)cmd.Parameters["@p_" + InstallerExecutionDetailIDProperty.Name].Value);
                }
            }
        }

        #endregion
    }
}

/*
 * Loads one integration's configuration record as a read-only object from the
 * integration.IntegrationGet stored procedure. Callers use one of the two GetInfo factories. Each
 * passes its criteria to the data portal, which runs the DataPortal_Fetch overload whose parameter
 * type matches: an int ID or the nested IntegrationCriteria. Both overloads, and the internal
 * reader constructor used by IntegrationInfoList, end in Fetch, which copies the columns of the
 * current row into the registered properties. Values are assigned only through LoadProperty in
 * Fetch, so an instance holds the row as read; only ExecutionDate is changed, and that happens in
 * its getter.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Integration
{
    /// <summary>
    /// Serializable so the data portal can move the fetched object between client and server. As a
    /// ReadOnlyBase it has no edit or save path.
    /// </summary>
    [Serializable()]
    public class IntegrationInfo : ReadOnlyBase<IntegrationInfo>
    {
        #region Attributes

        // PropertyInfo and Properties
        public static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);
        /// <summary>
        /// Every property here follows one pattern. A registered PropertyInfo holds the value, and
        /// the getter reads it through GetProperty, which is subject to CSLA property read
        /// authorization. The private setter goes through LoadProperty, which skips authorization
        /// and rules.
        /// </summary>
        public int IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
            private set { this.LoadProperty(IntegrationIDProperty, value); }
        }


        public static readonly PropertyInfo<string> IntegrationNameProperty = RegisterProperty<string>(c => c.IntegrationName);
        public string IntegrationName
        {
            get { return GetProperty(IntegrationNameProperty); }
            private set { this.LoadProperty(IntegrationNameProperty, value); }
        }

        public static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            private set { this.LoadProperty(DescriptionProperty, value); }
        }

        public static readonly PropertyInfo<string> IntegrationTypeProperty = RegisterProperty<string>(c => c.IntegrationType);
        public string IntegrationType
        {
            get { return GetProperty(IntegrationTypeProperty); }
            private set { this.LoadProperty(IntegrationTypeProperty, value); }
        }

        public static readonly PropertyInfo<string> IntegrationExecutionModeProperty = RegisterProperty<string>(c => c.IntegrationExecutionMode);
        public string IntegrationExecutionMode
        {
            get { return GetProperty(IntegrationExecutionModeProperty); }
            private set { this.LoadProperty(IntegrationExecutionModeProperty, value); }
        }

        public static readonly PropertyInfo<string> IntegrationErrorMechanismProperty = RegisterProperty<string>(c => c.IntegrationErrorMechanism);
        public string IntegrationErrorMechanism
        {
            get { return GetProperty(IntegrationErrorMechanismProperty); }
            private set { this.LoadProperty(IntegrationErrorMechanismProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ExecutionDateProperty = RegisterProperty<DateTime>(c => c.ExecutionDate);
        public DateTime ExecutionDate
        {
            // The field keeps the ExecutionDate column value as loaded, and each get passes it
            // through Function.ToLocalTime, so the stored and returned values can differ. A NULL
            // column is loaded by SafeDataReader as DateTime.MinValue and then goes through the
            // same call.
            get { return Function.ToLocalTime(GetProperty(ExecutionDateProperty)); }
            private set { this.LoadProperty(ExecutionDateProperty, value); }
        }

        public static readonly PropertyInfo<string> IntegrationApplicationTypeProperty = RegisterProperty<string>(c => c.IntegrationApplicationType);
        public string IntegrationApplicationType
        {
            get { return GetProperty(IntegrationApplicationTypeProperty); }
            private set { this.LoadProperty(IntegrationApplicationTypeProperty, value); }
        }

        public static readonly PropertyInfo<string> IntegrationExecutionStatusProperty = RegisterProperty<string>(c => c.IntegrationExecutionStatus);
        public string IntegrationExecutionStatus
        {
            get { return GetProperty(IntegrationExecutionStatusProperty); }
            private set { this.LoadProperty(IntegrationExecutionStatusProperty, value); }
        }

        public static readonly PropertyInfo<string> IntegrationURLProperty = RegisterProperty<string>(c => c.IntegrationURL);
        public string IntegrationURL
        {
            get { return GetProperty(IntegrationURLProperty); }
            private set { this.LoadProperty(IntegrationURLProperty, value); }
        }

        public static readonly PropertyInfo<string> IntegrationSetupURLProperty = RegisterProperty<string>(c => c.IntegrationSetupURL);
        public string IntegrationSetupURL
        {
            get { return GetProperty(IntegrationSetupURLProperty); }
            private set { this.LoadProperty(IntegrationSetupURLProperty, value); }
        }

        public static readonly PropertyInfo<string> DocumentationPathProperty = RegisterProperty<string>(c => c.DocumentationPath);
        public string DocumentationPath
        {
            get { return GetProperty(DocumentationPathProperty); }
            private set { this.LoadProperty(DocumentationPathProperty, value); }
        }

        public static readonly PropertyInfo<string> ExecutePathProperty = RegisterProperty<string>(c => c.ExecutePath);
        public string ExecutePath
        {
            get { return GetProperty(ExecutePathProperty); }
            private set { this.LoadProperty(ExecutePathProperty, value); }
        }

        public static readonly PropertyInfo<string> ExecutionStatusPathProperty = RegisterProperty<string>(c => c.ExecutionStatusPath);
        public string ExecutionStatusPath
        {
            get { return GetProperty(ExecutionStatusPathProperty); }
            private set { this.LoadProperty(ExecutionStatusPathProperty, value); }
        }

        public static readonly PropertyInfo<int> FuelVendorIDProperty = RegisterProperty<int>(c => c.FuelVendorID);
        /// <summary>
        /// A NULL FuelVendorID column loads as 0 through SafeDataReader, so a 0 here cannot be told
        /// apart from a stored zero.
        /// </summary>
        public int FuelVendorID
        {
            get { return GetProperty(FuelVendorIDProperty); }
            private set { this.LoadProperty(FuelVendorIDProperty, value); }
        }

        public static readonly PropertyInfo<bool> LogErrorProperty = RegisterProperty<bool>(c => c.LogError);
        public bool LogError
        {
            get { return GetProperty(LogErrorProperty); }
            private set { this.LoadProperty(LogErrorProperty, value); }
        }

        public static readonly PropertyInfo<string> EffectiveClassNameProperty = RegisterProperty<string>(c => c.EffectiveClassName);
        public string EffectiveClassName
        {
            get { return GetProperty(EffectiveClassNameProperty); }
            private set { this.LoadProperty(EffectiveClassNameProperty, value); }
        }

        public static readonly PropertyInfo<string> CronExpressionProperty = RegisterProperty<string>(c => c.CronExpression);
        public string CronExpression
        {
            get { return GetProperty(CronExpressionProperty); }
            private set { this.LoadProperty(CronExpressionProperty, value); }
        }
        //ETIPM-3179 Indicates whether the integration project has
        //been deployed to the SSISDB catalog at least once
        public static readonly PropertyInfo<bool> IsSsisProjectDeployedProperty = RegisterProperty<bool>(c => c.IsSsisProjectDeployed);
        public bool IsSsisProjectDeployed
        {
            get { return GetProperty(IsSsisProjectDeployedProperty); }
            private set { this.LoadProperty(IsSsisProjectDeployedProperty, value); }
        }
        //Stores the folder name (exact match) containing
        //the SSIS integration project inside of the SSISDB catalog
        public static readonly PropertyInfo<string> SsisCatalogFolderNameProperty = RegisterProperty<string>(c => c.SsisCatalogFolderName);
        public string SsisCatalogFolderName
        {
            get { return GetProperty(SsisCatalogFolderNameProperty); }
            private set { this.LoadProperty(SsisCatalogFolderNameProperty, value); }
        }
        //Used to determine wheter the SSIS package can execute
        //packages concurrently or the expected behavior of 
        //queuing execution in sequence
        public static readonly PropertyInfo<bool> IsConcurrentExecutionProperty = RegisterProperty<bool>(c => c.IsConcurrentExecution);
        public bool IsConcurrentExecution
        {
            get { return GetProperty(IsConcurrentExecutionProperty); }
            private set { this.LoadProperty(IsConcurrentExecutionProperty, value); }
        }

        //Serial Key
        public static readonly PropertyInfo<string> SerialKeyProperty = RegisterProperty<string>(c => c.SerialKey);
        /// <summary>
        /// IntegrationInfoList's filtered query keeps every integration whose SerialKey is not
        /// blank, so this value decides membership there.
        /// </summary>
        public string SerialKey
        {
            get { return GetProperty(SerialKeyProperty); }
            private set { this.LoadProperty(SerialKeyProperty, value); }
        }

        public static readonly PropertyInfo<string> TimeZoneIDProperty = RegisterProperty<string>(c => c.TimeZoneID);
        /// <summary>
        /// Loaded from the TIME_ZONE_ID column. This is the one column whose name differs from its
        /// property's name, so a change to that column name must also be made in Fetch.
        /// </summary>
        public string TimeZoneID
        {
            get { return GetProperty(TimeZoneIDProperty); }
            private set { this.LoadProperty(TimeZoneIDProperty, value); }
        }

        public static readonly PropertyInfo<string> ProjectFileNameProperty = RegisterProperty<string>(c => c.ProjectFileName);
        public string ProjectFileName
        {
            get { return GetProperty(ProjectFileNameProperty); }
            private set { this.LoadProperty(ProjectFileNameProperty, value); }
        }

        // ETIPM-4098
        public static readonly PropertyInfo<string> SchedulerFrequencyProperty = RegisterProperty<string>(c => c.SchedulerFrequency);
        public string SchedulerFrequency
        {
            get { return GetProperty(SchedulerFrequencyProperty); }
            private set { this.LoadProperty(SchedulerFrequencyProperty, value); }
        }

        // ETIPM-4534
        public static readonly PropertyInfo<int> IntegrationApplicationTypeIDProperty = RegisterProperty<int>(c => c.IntegrationApplicationTypeID);
        /// <summary>
        /// IntegrationInfoList's filter tests this numeric ID against the Customization enum
        /// values, and it tests the IntegrationApplicationType string against the SSIS enum name.
        /// </summary>
        public int IntegrationApplicationTypeID
        {
            get { return GetProperty(IntegrationApplicationTypeIDProperty); }
            private set { this.LoadProperty(IntegrationApplicationTypeIDProperty, value); }
        }

        #endregion

        /// <summary>
        /// Private so that instances come only from the data portal, which can still construct the
        /// object, or from the internal reader constructor.
        /// </summary>
        private IntegrationInfo()
        {
            // require usage of factory methods
        }

        /// <summary>
        /// The reader must already be positioned on a row because this constructor never calls
        /// Read. IntegrationInfoList's while loop advances the reader before each construction.
        /// </summary>
        internal IntegrationInfo(SafeDataReader dr)
        {
            // used by collections
            Fetch(dr);
        }


        /// <summary>
        /// Both GetInfo factories check this before any database access. A false result makes them
        /// throw SecurityException with ObjectViewNotAllowed formatted with "Integration".
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static IntegrationInfo GetInfo(int integrationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Integration"));

            // An int criteria makes the data portal choose the DataPortal_Fetch(int) overload.
            return Csla.DataPortal.Fetch<IntegrationInfo>(integrationID);
        }

        //ETIPM-1473
        public static IntegrationInfo GetInfo(string jobKeyName, string integrationName = null, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Integration"));

            // The criteria object selects the DataPortal_Fetch(IntegrationCriteria) overload. When
            // isLegacy is false and nothing matches, no exception is thrown. For example,
            // GetInfo("key", isLegacy: false) with an unknown key returns an instance whose
            // IntegrationID is 0 and whose other properties keep their registered defaults.
            return Csla.DataPortal.Fetch<IntegrationInfo>(new IntegrationCriteria { JobKeyName = jobKeyName, IntegrationName = integrationName, IsLegacy = isLegacy });

        }

        private void DataPortal_Fetch(int criteria)
        {
            // The using blocks dispose the manager and the command whether the fetch finishes or
            // throws. The reader is nested inside them so that it closes first.
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationGet"))
            {
                command.Parameters.Add(manager.CreateParameter("@p_IntegrationID", criteria));
                using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader(true)))
                {
                    if (reader.Read())
                        Fetch(reader);
                    else
                        throw new DataPortalException(ExceptionResources.IntegrationInfoGet, this);
                }
            }
        }

        //ETIPM-1473
        private void DataPortal_Fetch(IntegrationCriteria criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationGet"))
            {
                // Both name parameters are always sent. IntegrationName is null when the caller
                // leaves it out, and the procedure decides how that null affects the match.
                // IsLegacy never reaches the database.
                command.Parameters.Add(manager.CreateParameter("@p_JobKeyName", criteria.JobKeyName));
                command.Parameters.Add(manager.CreateParameter("@p_IntegrationName", criteria.IntegrationName));
                using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader(true)))
                {
                    // With zero rows, an exception is thrown only when IsLegacy is true. Otherwise
                    // the object stays unfilled and is returned as it is.
                    if (reader.Read())
                        Fetch(reader);
                    else if (criteria.IsLegacy)
                        throw new DataPortalException(ExceptionResources.IntegrationInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Columns are read by name, so their order in the result set does not matter, but a column
        /// missing from the result makes the read throw. SafeDataReader loads NULLs as defaults: an
        /// empty string for text, 0 for ints, false for bits and DateTime.MinValue for dates, so no
        /// string property is loaded as null.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(IntegrationIDProperty, rdr.GetInt32("IntegrationID"));
            LoadProperty(ExecutionDateProperty, rdr.GetDateTime("ExecutionDate"));
            LoadProperty(IntegrationErrorMechanismProperty, rdr.GetString("IntegrationErrorMechanism"));
            LoadProperty(IntegrationExecutionModeProperty, rdr.GetString("IntegrationExecutionMode"));
            LoadProperty(IntegrationExecutionStatusProperty, rdr.GetString("IntegrationExecutionStatus"));
            LoadProperty(IntegrationNameProperty, rdr.GetString("IntegrationName"));
            LoadProperty(IntegrationTypeProperty, rdr.GetString("IntegrationType"));
            LoadProperty(DescriptionProperty, rdr.GetString("Description"));
            LoadProperty(IntegrationURLProperty, rdr.GetString("IntegrationURL"));
            LoadProperty(IntegrationSetupURLProperty, rdr.GetString("IntegrationSetupURL"));
            LoadProperty(DocumentationPathProperty, rdr.GetString("DocumentationPath"));
            LoadProperty(ExecutePathProperty, rdr.GetString("ExecutePath"));
            LoadProperty(ExecutionStatusPathProperty, rdr.GetString("ExecutionStatusPath"));
            LoadProperty(LogErrorProperty, rdr.GetBoolean("LogError"));
            LoadProperty(FuelVendorIDProperty, rdr.GetInt32("FuelVendorID"));
            LoadProperty(IntegrationApplicationTypeProperty, rdr.GetString("IntegrationApplicationType"));
            LoadProperty(EffectiveClassNameProperty, rdr.GetString("EffectiveClassName"));
            LoadProperty(CronExpressionProperty, rdr.GetString("CronExpression"));
            LoadProperty(IsSsisProjectDeployedProperty, rdr.GetBoolean("IsSsisProjectDeployed"));
            LoadProperty(SsisCatalogFolderNameProperty, rdr.GetString("SsisCatalogFolderName"));
            LoadProperty(IsConcurrentExecutionProperty, rdr.GetBoolean("IsConcurrentExecution"));
            LoadProperty(SerialKeyProperty, rdr.GetString("SerialKey"));
            LoadProperty(TimeZoneIDProperty, rdr.GetString("TIME_ZONE_ID"));
            LoadProperty(ProjectFileNameProperty, rdr.GetString("ProjectFileName"));
            LoadProperty(SchedulerFrequencyProperty, rdr.GetString("SchedulerFrequency"));
            LoadProperty(IntegrationApplicationTypeIDProperty, rdr.GetInt32("IntegrationApplicationTypeID"));
        }

        //ETIPM-1473
        [Serializable()]
        private class IntegrationCriteria : CriteriaBase<IntegrationCriteria>
        {
            /// <summary>
            /// The nested criteria derives from CriteriaBase and is Serializable so it can travel
            /// through the data portal. Its getters use ReadProperty, which skips authorization.
            /// Only the two name fields are passed to the stored procedure.
            /// </summary>
            public static readonly PropertyInfo<string> JobKeyNameProperty = RegisterProperty<string>(c => c.JobKeyName);
            public string JobKeyName
            {
                get { return ReadProperty(JobKeyNameProperty); }
                set { LoadProperty(JobKeyNameProperty, value); }
            }
            public static readonly PropertyInfo<string> IntegrationNameProperty = RegisterProperty<string>(c => c.IntegrationName);
            public string IntegrationName
            {
                get { return ReadProperty(IntegrationNameProperty); }
                set { LoadProperty(IntegrationNameProperty, value); }
            }
            public static readonly PropertyInfo<bool> IsLegacyProperty = RegisterProperty<bool>(c => c.IsLegacy);
            /// <summary>
            /// Set from GetInfo's isLegacy argument, which defaults to true there. It is consulted
            /// only when the read returns no row.
            /// </summary>
            public bool IsLegacy
            {
                get { return ReadProperty(IsLegacyProperty); }
                set { LoadProperty(IsLegacyProperty, value); }
            }
        }
    }
}

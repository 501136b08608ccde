#region Using Directives

using Csla;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Integration;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.IntegrationServices;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Agent;
using SimpleImpersonation;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security;
using SD = System.Data;

#endregion MotorPool.Business.Namespaces

namespace FASTER.Business.Integration
{
    #region SsisPackage

    /// <summary>
    /// Supports execution of a SSIS package through a SQL server agent job.
    /// </summary>
    [Serializable]
    public class SsisPackage : BusinessBase<SsisPackage>
    {
        #region Constants

        /// <summary>
        /// This constant is declared but nothing shown here reads it.
        /// </summary>
        private const int PackageParameter = 30;

        #endregion Constants

        #region Busines Properties, Methods, Factory Methods

        /// <summary>
        /// Gets or sets the Integration ID value.
        /// </summary>
        /// <value>The Integration ID.</value>
        public int IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
            set { SetProperty(IntegrationIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Integration Name value.
        /// </summary>
        /// <value>The Integration Name.</value>
        public string IntegrationName
        {
            get { return GetProperty(IntegrationNameProperty); }
            set { SetProperty(IntegrationNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Messages value.
        /// </summary>
        /// <value>The Messages.</value>
        public List<MessageData> Messages
        {
            get { return GetProperty(MessagesProperty); }
            private set { LoadProperty(MessagesProperty, value); }
        }

        #endregion Busines Properties, Methods, Factory Methods

        #region Property Arguments

        #region Property Definitions

        public static readonly PropertyInfo<int> IntegrationIDProperty =
            RegisterProperty<int>(c => c.IntegrationID);

        public static readonly PropertyInfo<string> IntegrationNameProperty =
            RegisterProperty<string>(c => c.IntegrationName);

        public static readonly PropertyInfo<List<MessageData>> MessagesProperty =
            RegisterProperty<List<MessageData>>(c => c.Messages);

        #endregion Property Definitions

        #region Business Rules

        /// <summary>
        /// Adds additional business rules for this Business object
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            //  Integration ID must exist
            BusinessRules.AddRule(new IntegrationIDExistsRule(IntegrationIDProperty, IntegrationNameProperty));

            //  Integration Name must exist
            BusinessRules.AddRule(new IntegrationNameExistsRule(IntegrationNameProperty, IntegrationIDProperty));
        }

        #endregion Business Rules

        #endregion Property Arguments

        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="SsisPackage"/> class from being created.
        /// </summary>
        private SsisPackage() { /* require use of factory methods */ }

        #endregion Constructors

        #region Extended Properties

        /// <summary>
        /// Determines if object add is permitted based upon user.
        /// </summary>
        /// <returns>True if object creation per current user, otherwise false.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines if object reading is permitted based upon user.
        /// </summary>
        /// <returns>True if object read per current user, otherwise false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines if object removal is permitted based upon user.
        /// </summary>
        /// <returns>True if object removal per current user, otherwise false.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines if object update is permitted based upon user.
        /// </summary>
        /// <returns>True if object update per current user, otherwise false.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion Extended Properties

        #region Factory Methods

        /// <summary>
        /// Factory method. Returns a <see cref="SsisPackage"/> object.
        /// </summary>
        /// <returns>A reference to a newly created <see cref="SsisPackage"/> object.</returns>
        public static SsisPackage NewSsisPackage()
        {
            if (!CanAddObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed,
                    "SSIS Package"));

            return DataPortal.Create<SsisPackage>();
        }

        /// <summary>
        /// Factory method. Executes the SSIS package as according to Integration ID.
        /// </summary>
        /// <returns>A reference to the executed <see cref="SsisPackage"/> object.</returns>
        public SsisPackage Execute()
        {
            // Rules are rechecked immediately before Save. Save refuses an invalid object, so a
            // missing or unknown integration stops the run before any job work.
            BusinessRules.CheckRules();
            // The object is always new, so Save goes to DataPortal_Insert, which runs the job.
            // Save returns a new instance, and the caller must use it to see Messages.
            return base.Save();
        }

        #endregion Factory Methods

        #region Data Access

        /// <summary>
        /// Called by the server-side DataPortal to create a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Setting values inside BypassPropertyChecks skips the rule run that each set would
            // trigger. CheckObjectRules then evaluates everything once.
            using (BypassPropertyChecks)
            {
                IntegrationID = 0;
                Messages = new List<MessageData>();
            }
            CheckObjectRules();
        }

        /// <summary>
        /// Called by the server-side DataPortal to create insert a new object.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            // Executing is modelled as an insert. Nothing is written to the database, and the
            // object stays new afterwards.
            ExecuteSqlAgentJob();
        }

        #endregion Data Access

        #region SQL Server Agent Operations

        /// <summary>
        /// Executes the SQL Server Agent Jon for the SSIS package.
        /// </summary>
        public void ExecuteSqlAgentJob()
        {
            WebApiParams webApi = new WebApiParams();
            SsisParams ssis = new SsisParams();
            FtpParams ftp = new FtpParams();
            // All three parameter sets are filled from this integration's configuration before
            // validation. Keys that are absent leave the corresponding value null.
            SetProperties(webApi, ssis, ftp);

            // BypassPropertyChecks lets Messages be read and changed without per-property
            // authorization or rule checks while the job is built.
            using (BypassPropertyChecks)
            {
                Validate(ssis);

                //  Use specified Domain, Username to create a SQL Server Agent job that will execute the SSIS Package
                Job job = null;
                JobStep jobStepSqlAgent = null;
                JobServer sqlAgent = null;
                string[] userCredentials = ssis.DomainUsername.Split('\\');
                // Impersonation covers everything inside this block, including the SSPI connection
                // and every SMO call. The job is therefore created under the service account's
                // Windows identity, not the process identity.
                using (Impersonation.LogonUser(userCredentials[0], userCredentials[1], ssis.Password, ConvertLogonType(ssis.LogonType)))
                {
                    //  Note that the SQL Agent (Domain[DomainName] Username[UserName]) needs 'Master, Public' User Mappings and 'db_ssisadmin, db_ssisoperator' database roles must be verified
                    using (SqlConnection sqlConnection = new SqlConnection(string.Format(StringResources.SspiConnectionString, ssis.Server)))
                    {
                        // Check the package path against the live catalog before creating any job.
                        // An invalid path then fails without removing or replacing an existing
                        // agent job. The returned PackageInfo is not used here.
                        Validate(ssis, new IntegrationServices(sqlConnection));

                        Server sqlServer = new Server(new ServerConnection(sqlConnection));
                        sqlAgent = sqlServer.JobServer;
                        // CreateJob removes an idle job with the same name and throws if that job
                        // is running. Each run therefore replaces the previous job for this
                        // project rather than adding another.
                        job = CreateJob(sqlAgent, ssis.JobName);

                        // Add details about the job
                        job.Description = ssis.JobName;

                        // Add the job to the SQL Server Agent
                        job.Create();
                        // The job must exist on the server (after Create) before it can be
                        // targeted. Without a target server the agent will not run the job.
                        job.ApplyToTargetServer(ServerName(sqlServer));

                        // Add an SSIS step to the job
                        jobStepSqlAgent = new JobStep(job, "Execute");
                        jobStepSqlAgent.SubSystem = AgentSubSystem.Ssis;
                        jobStepSqlAgent.ProxyName = ssis.ProxyName;
                        jobStepSqlAgent.Server = ServerName(sqlServer);
                        // When any FTP server name is configured, the FTP command template is
                        // used. In that case the FTP port is always supplied, and it defaults to
                        // 22 when the configured value does not parse.
                        if (string.IsNullOrEmpty(ftp.ServerName).Equals(false))
                        { // Execute job step command including FTP connection details and logging level
                            // Argument order must match the numbered placeholders in
                            // StringResources.JobStepCommandFtp. Reordering these arguments
                            // silently swaps values in the command.
                            jobStepSqlAgent.Command = string.Format(StringResources.JobStepCommandFtp,
                                ssis.PackagePath, // SSIS Path
                                ssis.Server, // SSIS Server
                                ftp.Password, ftp.Port, ftp.ServerName, ftp.Username, // FTP connection details
                                IntegrationID, // Integration ID   
                                webApi.Password, webApi.Server, webApi.Username, // Web Api connection details
                                ConvertLoggingLevel(ssis.LoggingLevel)); // SSIS Logging Level
                        }
                        else
                        {// Execute Generic job step command including logging level
                            // Argument order must match the placeholders in
                            // StringResources.JobStepCommand. This template takes no FTP values,
                            // so its indexes differ from the FTP template.
                            jobStepSqlAgent.Command = string.Format(StringResources.JobStepCommand,
                                ssis.PackagePath, // SSIS Path
                                ssis.Server, // SSIS Server
                                IntegrationID, // Integration ID
                                webApi.Password, webApi.Server, webApi.Username, // Web Api connection details
                                ConvertLoggingLevel(ssis.LoggingLevel)); // SSIS Logging Level
                        }

                        // Add results to message collection
                        Messages.Add(new MessageData(null, MaskSecrets(jobStepSqlAgent.Command, ftp.Password, webApi.Password)));

                        // Create job step
                        jobStepSqlAgent.Create();

                        // Start the job
                        job.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Servers the name.
        /// </summary>
        /// <param name="sqlServer">The SQL server.</param>
        /// <returns></returns>
        public string ServerName(Server sqlServer)
        {
            string serverName = sqlServer.Name;
            // A named instance is addressed as NetName\InstanceName, and the default instance as
            // sqlServer.Name. For example, host "SQL01" with instance "ETL" gives "SQL01\ETL".
            if (string.IsNullOrEmpty(sqlServer.InstanceName).Equals(false))
            {
                serverName = string.Format("{0}\\{1}", sqlServer.NetName, sqlServer.InstanceName);
            }
            return serverName;
        }

        /// <summary>
        /// Creates the job.
        /// </summary>
        /// <param name="sqlAgent">The SQL Server Agent.</param>
        /// <param name="jobName">Name of the job.</param>
        /// <returns></returns>
        /// <exception cref="DataPortalException"></exception>
        private Job CreateJob(JobServer sqlAgent, string jobName)
        {
            // The indexer returns null when no job has this name, so the type test below is false
            // and a new job is created directly.
            Job job = sqlAgent.Jobs[jobName];

            // Check if a job exists
            if (job is Job)
            {
                // Remove the existing job if it is not running
                if (job.CurrentRunStatus == JobExecutionStatus.Idle) // JobState.Idle
                {
                    sqlAgent.RemoveJobByID(job.JobID);
                }
                else
                {
                    throw new DataPortalException(string.Format(ExceptionResources.SqlAgentJobNew, jobName, job.CurrentRunStatus), this);
                }
            }
            // The new Job is only in memory until the caller calls Create.
            return new Job(sqlAgent, jobName);
        }

        #endregion SQL Server Agent Operations

        #region Helpers

        /// <summary>
        /// Validates the specified SSIS parameters.
        /// </summary>
        /// <param name="ssisParams">The SSIS parameters.</param>
        /// <exception cref="DataPortalException">
        /// SSIS domain username contains an invalid character(/)
        /// or
        /// SSIS domain username does not contain a domain and username
        /// </exception>
        private void Validate(SsisParams ssisParams)
        {
            // Splitting a null DomainUsername throws NullReferenceException here, before the
            // friendly checks run, when the SsisDomainUsername setting is missing.
            string[] userCredentials = ssisParams.DomainUsername.Split('\\');

            // A forward slash is rejected explicitly so the user is told to use a backslash,
            // instead of seeing the generic "must contain a Domain" error.
            if (ssisParams.DomainUsername.Contains("/"))
            {
                throw new DataPortalException(
                    string.Format("Error: '/' is invalid in [{0}], click Setup and replace with '\\' in 'SSIS Domain\\Username*'",
                    ssisParams.DomainUsername), this);
            }

            // At least one backslash is required, because the caller indexes segments 0 and 1.
            if (userCredentials.Length < 2)
            {
                throw new DataPortalException(
                    string.Format("Error: [{0}] is invalid, must contain a Domain and Username in 'SSIS Domain\\Username*'",
                    ssisParams.DomainUsername), this);
            }
        }

        /// <summary>
        /// Validates the specified SSIS parameters.
        /// </summary>
        /// <param name="ssisParams">The SSIS parameters.</param>
        /// <param name="ssisServer">The SSIS server connection.</param>
        /// <exception cref="DataPortalException">
        /// SSIS package path contains an invalid character(/)
        /// or
        /// SSIS package path is invalid or not set
        /// or
        /// SSIS package catalogue is not valid or not set
        /// or
        /// SSIS package folder is not valid or not set
        /// or
        /// SSIS package project is not valid or not set
        /// or
        /// SSIS package is not valid or not set
        /// </exception>
        private PackageInfo Validate(SsisParams ssisParams, IntegrationServices ssisServer)
        {
            // The path must be Catalog\Folder\Project\Package. Segments beyond the fourth are
            // ignored.
            string[] pathHierachy = ssisParams.PackagePath.Split('\\');

            if (ssisParams.PackagePath.Contains("/"))
            {
                throw new DataPortalException(
                    string.Format("Error: '/' is invalid in [{0}], click Setup and replace with '\\' in 'SSIS Full Package Path*'",
                    ssisParams.PackagePath), this);
            }

            // Fewer than four segments would make the indexing below throw, so the check stops
            // that with a readable message.
            if (pathHierachy.Length < 4)
            {
                throw new DataPortalException(
                    string.Format("Error: [{0}] is invalid, must contain SSIS Catalog/Folder/Project/Package in 'SSIS Full Package Path*'.",
                    ssisParams.PackagePath), this);
            }

            // Each level is looked up in order because each lookup needs its parent. The indexer
            // returns null for an unknown name, which turns into a setup message naming the
            // failing segment.
            Catalog catalog = ssisServer.Catalogs[pathHierachy[0]];
            if (catalog == null)
            {
                throw new DataPortalException(
                    string.Format("Error: SSIS Catalog '{0}' is not valid, click Setup and check 'SSIS Full Package Path*'.",
                    pathHierachy[0]), this);
            }

            CatalogFolder folder = catalog.Folders[pathHierachy[1]];
            if (folder == null)
            {
                throw new DataPortalException(
                    string.Format("Error: SSIS Folder '{0}' is not valid, click Setup and check 'SSIS Full Package Path*'.",
                    pathHierachy[1]), this);
            }

            ProjectInfo project = folder.Projects[pathHierachy[2]];
            if (project == null)
            {
                throw new DataPortalException(
                    string.Format("Error: SSIS Project '{0}' is not valid, click Setup and check 'SSIS Full Package Path*'.",
                    pathHierachy[2]), this);
            }

            PackageInfo package = project.Packages[pathHierachy[3]];
            if (package == null)
            {
                throw new DataPortalException(
                    string.Format("Error: SSIS Package '{0}' is not valid, click Setup and check 'SSIS Full Package Path*'.",
                    pathHierachy[3]), this);
            }

            // ToUpper throws on a null LoggingLevel, so the SsisLoggingLevel setting must be
            // present. An empty value is accepted and later maps to 1, the same as BASIC.
            string logging = ssisParams.LoggingLevel.ToUpper();
            if (logging.Equals(string.Empty).Equals(false) &&
                logging.Equals("NONE").Equals(false) &&
                logging.Equals("BASIC").Equals(false) &&
                logging.Equals("PERFORMANCE").Equals(false) &&
                logging.Equals("VERBOSE").Equals(false))
            {
                throw new DataPortalException(
                    string.Format("Error: [{0}] is invalid, use None | Basic | Performance | Vebose, click Setup and check 'SSIS Logging Level'.",
                    ssisParams.LoggingLevel), this);
            }

            return package;
        }

        /// <summary>
        /// Gets the SSIS integration properties.
        /// </summary>
        /// <param name="webApi">The web API parameters.</param>
        /// <param name="ssis">The SSIS parameters.</param>
        /// <param name="ftp">The FTP parameters.</param>
        private void SetProperties(WebApiParams webApi, SsisParams ssis, FtpParams ftp)
        {
            using (BypassPropertyChecks)
            {
                // Settings are matched by exact, case-sensitive key name. If a key appears more
                // than once, the last row read wins.
                IntegrationConfigurationInfoList integrationConfigurationList = IntegrationConfigurationInfoList.GetInfoList(this.IntegrationID);
                foreach (IntegrationConfigurationInfo integrationConfigurationInfo in integrationConfigurationList)
                {
                    switch (integrationConfigurationInfo.ConfigurationKeyName)
                    {
                        case "p_Server":
                            webApi.Server = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "p_Username":
                            webApi.Username = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "p_Password":
                            webApi.Password = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "SsisDomainUsername":
                            ssis.DomainUsername = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "SsisPassword":
                            ssis.Password = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "SsisServer":
                            ssis.Server = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "SsisPackagePath":
                            ssis.PackagePath = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "SsisLoggingLevel":
                            ssis.LoggingLevel = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "SsisProxyName":
                            ssis.ProxyName = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "SsisLogonType":
                            ssis.LogonType = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "p_FtpServerName":
                            ftp.ServerName = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "p_FtpUsername":
                            ftp.Username = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "p_FtpPassword":
                            ftp.Password = integrationConfigurationInfo.ConfigurationKeyValue;
                            break;

                        case "p_FtpPort":
                            ftp.Port = ConvertPort(integrationConfigurationInfo.ConfigurationKeyValue);
                            break;

                        default:
                            // Unrecognised keys are only logged. This performs a further lookup of
                            // the integration for its name each time such a key is seen.
                            FASTER.Application.Common.Logger.Verbose("SsisPackage business object for '{0}' is not using configuration setting: {1}",
                                FASTER.BusinessInfo.Integration.IntegrationInfo.GetInfo(IntegrationID).IntegrationName, integrationConfigurationInfo.ConfigurationKeyName);

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each non-empty secret value in the text with a placeholder.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="secrets">The secret values.</param>
        /// <returns></returns>
        private static string MaskSecrets(string text, params string[] secrets)
        {
            foreach (string secret in secrets)
            {
                if (string.IsNullOrEmpty(secret).Equals(false))
                {
                    text = text.Replace(secret, "********");
                }
            }
            return text;
        }

        /// <summary>
        /// Converts the port.
        /// </summary>
        /// <param name="value">The port value.</param>
        /// <returns></returns>
        public int ConvertPort(string value)
        {
            int convert = 0;
            // Any value that does not parse as an int, including null or empty, gives 22. A parsed
            // value is returned unchecked, so 0 or a negative number passes through.
            int port = 22; // Set default values

            if (int.TryParse(value, out convert) == false)
            {
                return port;
            }

            return convert;
        }

        /// <summary>
        /// Converts the logging level.
        /// </summary>
        /// <param name="loggingLevel">The logging level.</param>
        /// <returns></returns>
        private int ConvertLoggingLevel(string loggingLevel)
        {
            int logLevel = 0;
            // This is matched case-insensitively. Unknown text falls to the default of 1, the same
            // value as BASIC, though Validate has already rejected everything except empty and the
            // four names.
            switch (loggingLevel.ToUpper())
            {
                case "NONE":
                    logLevel = 0;
                    break;

                case "BASIC":
                    logLevel = 1;
                    break;

                case "PERFORMANCE":
                    logLevel = 2;
                    break;

                case "VERBOSE":
                    logLevel = 3;
                    break;

                default:
                    logLevel = 1;
                    break;
            }
            return logLevel;
        }

        /// <summary>
        /// Converts the type of the logon.
        /// </summary>
        /// <param name="logonType">Type of the logon.</param>
        /// <returns></returns>
        private LogonType ConvertLogonType(string logonType)
        {
            LogonType logon = LogonType.NewCredentials;
            // A null logonType throws here, so SsisLogonType must be configured. Unrecognised text
            // keeps NewCredentials as the default.
            switch (logonType.ToLower())
            {
                case "batch":
                    logon = LogonType.Batch;
                    break;

                case "interactive":
                    logon = LogonType.Interactive;
                    break;

                case "networkcleartext":
                    logon = LogonType.NetworkCleartext;
                    break;

                case "newcredentials":
                    logon = LogonType.NewCredentials;
                    break;

                case "service":
                    logon = LogonType.Service;
                    break;

                case "unlock":
                    logon = LogonType.Unlock;
                    break;
            }
            return logon;
        }

        #endregion Helpers
    }
}

#endregion SsisPackage

#region Subordinate Classes

namespace FASTER.Business.Integration
{
    /// <summary>
    /// Object that is a member of the SsisPackage collection
    /// </summary>
    [Serializable]
    public class MessageData
    {
        /// <summary>
        /// Gets or sets the type of the message.
        /// </summary>
        /// <value>
        /// The type of the message.
        /// </value>
        public short MessageType { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageData"/> class.
        /// </summary>
        /// <param name="messageType">Type of the message.</param>
        /// <param name="message">The message.</param>
        public MessageData(short? messageType, string message)
        {
            // A null message type is stored as 0.
            this.MessageType = !messageType.HasValue ? (short)0 : messageType.Value;
            this.Message = message;
        }
    }

    /// <summary>
    /// web API configuration parameters.
    /// </summary>
    [Serializable]
    internal class WebApiParams
    {
        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        /// <value>
        /// The server.
        /// </value>
        public string Server { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }
    }

    /// <summary>
    /// SSIS configuration properties.
    /// </summary>
    [Serializable]
    internal class SsisParams
    {
        /// <summary>
        /// Gets or sets the SSIS catalogue server.
        /// </summary>
        /// <value>
        /// The SSIS catalogue server.
        /// </value>
        public string Server { get; set; }

        /// <summary>
        /// Gets or sets the full package path to the SSIS catalogue database that contains the deployed project.
        /// </summary>
        /// <value>
        /// The package path.
        /// </value>
        public string PackagePath { get; set; }

        /// <summary>
        /// Gets or sets the SSIS catalogue service account domain and username that will execute the SSIS package.
        /// </summary>
        /// <value>
        /// The domain username.
        /// </value>
        public string DomainUsername { get; set; }

        /// <summary>
        /// Gets or sets the SSIS catalogue service account password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the logging level of the SSIS package.
        /// </summary>
        /// <value>
        /// The logging level.
        /// </value>
        public string LoggingLevel { get; set; }

        /// <summary>
        /// Gets or sets the name of the proxy used by the SQL Agent job that will execute the SSIS package.
        /// </summary>
        /// <value>
        /// The name of the proxy.
        /// </value>
        public string ProxyName { get; set; }

        /// <summary>
        /// Gets the name of the job.
        /// </summary>
        /// <value>
        /// The name of the job.
        /// </value>
        public string JobName
        {
            get
            {
                // The catch means a null PackagePath or a short path never throws from this
                // getter. Callers must run Validate first if they need a usable name.
                try
                {
                    // The job name is the third backslash-separated segment of the package path,
                    // which is the project name. For example, "SSISDB\Fleet\Sync\Main.dtsx" gives
                    // "Sync". A path with fewer than three segments, or a null path, returns an
                    // empty string instead of throwing.
                    return PackagePath.Split('\\')[2];
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the logon.
        /// </summary>
        /// <value>
        /// The type of the logon.
        /// </value>
        public string LogonType { get; set; }
    }

    /// <summary>
    /// FTP configuration parameters.
    /// </summary>
    [Serializable]
    internal class FtpParams
    {
        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        /// <value>
        /// The name of the server.
        /// </value>
        public string ServerName { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>
        /// The port.
        /// </value>
        public int Port { get; set; }
    }

    #endregion Subordinate Classes
}

#region Using Directives

using Csla;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.SqlServer.Management.IntegrationServices;
using SimpleImpersonation;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using SD = System.Data;

#endregion MotorPool.Business.Namespaces

namespace FASTER.Business.Integration
{
    #region SsisProjectDeployment

    /// <summary>
    /// SSIS project deployment.
    /// </summary>
    [Serializable]
    public class SsisProjectDeployment : BusinessBase<SsisProjectDeployment>
    {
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
        /// Gets the SSIS server value.
        /// </summary>
        /// <value>The SSIS server.</value>
        public string SsisServer
        {
            get { return GetProperty(SsisServerProperty); }
            set { LoadProperty(SsisServerProperty, value); }
        }

        /// <summary>
        /// Gets the SSIS domain username value.
        /// </summary>
        /// <value>The SSIS domain username.</value>
        public string SsisDomainUsername
        {
            get { return GetProperty(SsisDomainUsernameProperty); }
            set { LoadProperty(SsisDomainUsernameProperty, value); }
        }

        /// <summary>
        /// Gets the SSIS password value.
        /// </summary>
        /// <value>The SSIS password.</value>
        public string SsisPassword
        {
            get { return GetProperty(SsisPasswordProperty); }
            set { LoadProperty(SsisPasswordProperty, value); }
        }

        /// <summary>
        /// Gets the SSIS database catalog folder value.
        /// </summary>
        /// <value>The SSIS database catalog folder.</value>
        public string SsisDbCatalogFolder
        {
            get { return GetProperty(SsisDbCatalogFolderProperty); }
            set { LoadProperty(SsisDbCatalogFolderProperty, value); }
        }

        /// <summary>
        /// Gets the SSIS project deployment file value.
        /// </summary>
        /// <value>The SSIS project deployment file.</value>
        public string SsisProjectDeploymentFile
        {
            get { return GetProperty(SsisProjectDeploymentFileProperty); }
            set { LoadProperty(SsisProjectDeploymentFileProperty, value); }
        }

        /// <summary>
        /// Gets the SSIS package path value.
        /// </summary>
        /// <value>The SSIS package path.</value>
        public string SsisPackagePath
        {
            get { return GetProperty(SsisPackagePathProperty); }
            private set { LoadProperty(SsisPackagePathProperty, value); }
        }

        #endregion Busines Properties, Methods, Factory Methods

        #region Property Arguments

        #region Property Definitions

        public static readonly PropertyInfo<int> IntegrationIDProperty =
            RegisterProperty(c => c.IntegrationID);

        public static readonly PropertyInfo<string> SsisServerProperty =
            RegisterProperty(c => c.SsisServer);

        public static readonly PropertyInfo<string> SsisDomainUsernameProperty =
            RegisterProperty(c => c.SsisDomainUsername);

        public static readonly PropertyInfo<string> SsisPasswordProperty =
            RegisterProperty(c => c.SsisPassword);

        public static readonly PropertyInfo<string> SsisDbCatalogFolderProperty =
            RegisterProperty(c => c.SsisDbCatalogFolder);

        public static readonly PropertyInfo<string> SsisProjectDeploymentFileProperty =
            RegisterProperty(c => c.SsisProjectDeploymentFile);

        public static readonly PropertyInfo<string> SsisPackagePathProperty =
            RegisterProperty(c => c.SsisPackagePath);

        #endregion Property Definitions

        #region Business Rules

        /// <summary>
        /// Adds additional business rules for this Business object
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // SSIS Server must be set
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(SsisServerProperty));

            // SSIS Domain Username must be set
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(SsisDomainUsernameProperty));

            // SSIS Password must be set
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(SsisPasswordProperty));

            // SSIS Db Catalog Folder must be set
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(SsisDbCatalogFolderProperty));

            // SSIS Project Deployment File must be set
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(SsisProjectDeploymentFileProperty));

            // Integration ID must exist
            BusinessRules.AddRule(new IntegrationIDExistsRule(IntegrationIDProperty));
        }

        #endregion Business Rules

        #endregion Property Arguments

        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="SsisProjectDeployment"/> class from being created.
        /// </summary>
        private SsisProjectDeployment() { /* require use of factory methods */ }

        #endregion Constructors

        #region Factory Methods

        /// <summary>
        /// Factory method. Returns a <see cref="SsisProjectDeployment"/> object, based on given parameters.
        /// </summary>
        /// <returns>A reference to a newly created <see cref="SsisProjectDeployment"/> object.</returns>
        public static SsisProjectDeployment NewSsisProjectDeployment()
        {
            return DataPortal.Create<SsisProjectDeployment>();
        }

        /// <summary>
        /// Factory method. Deploys the SSIS project to the SSIS catalog.
        /// </summary>
        /// <returns>A reference to the deployed <see cref="SsisProjectDeployment"/> object.</returns>
        public SsisProjectDeployment Deploy()
        {
            BusinessRules.CheckRules();
            // Deploy is modelled as an insert of a new object. Save returns the new instance,
            // which carries the computed SsisPackagePath.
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
            using (BypassPropertyChecks)
            {
                // IntegrationID starts at 0. The IntegrationIDExistsRule is expected to keep the
                // object invalid until a real ID is set.
                IntegrationID = 0;
            }
            CheckObjectRules();
        }

        /// <summary>
        /// Called by the server-side DataPortal to create insert a new object.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            using (BypassPropertyChecks)
            {
                // Splitting throws on a null username. The Required rule checked before Save
                // normally prevents that.
                string[] userCredentials = SsisDomainUsername.Split('\\');

                // Validate the input parameters
                Validate(SsisDomainUsername, userCredentials);

                // Use specified Domain, Username to deploy the SSIS project
                using (Impersonation.LogonUser(userCredentials[0], userCredentials[1], SsisPassword, LogonType.NewCredentials))
                {
                    // Note that the SQL Agent (Domain[DomainName] Username[UserName]) needs 'Master, Public' User Mappings and 'db_ssisadmin, db_ssisoperator' database roles must be verified
                    string connectionString = string.Format(StringResources.SspiConnectionString, SsisServer);

                    // Replace the SSIS project file path construct to point to the SQL server installation directory
                    SsisProjectDeploymentFile = UpdateSSISpkgPath(connectionString);

                    using (SqlConnection sqlConnection = new SqlConnection(connectionString))
                    {
                        //  establish connection to the server and get the SSIS object
                        IntegrationServices ssisServer = new IntegrationServices(sqlConnection);

                        //  reference the SSIS object Catalog collection and check to see if an option has been selected
                        Catalog catalog = ssisServer.Catalogs[StringResources.SsisDbCatalogDefaultName];
                        if (catalog == null)
                        {
                            throw new DataPortalException(StringResources.SsisDbCatalogueNotConfiguredErrorMessage, this);
                        }

                        // Get folder object if it exists, or create a new folder
                        CatalogFolder catalogFolder = catalog.Folders[SsisDbCatalogFolder];
                        if (catalogFolder == null)
                        {
                            catalogFolder = new CatalogFolder(catalog, SsisDbCatalogFolder, string.Empty);
                            catalogFolder.Create();
                            // The folder is fetched again after Create so that later Projects
                            // lookups use the server's copy, not the locally constructed object.
                            catalogFolder = catalog.Folders[SsisDbCatalogFolder];
                        }

                        // Keep project and project deployment names aligned and read ispac file from project output directory
                        string projectName = Path.GetFileNameWithoutExtension(SsisProjectDeploymentFile);

                        //  check to see if the project already exists. if it exists, drop it
                        ProjectInfo project = catalogFolder.Projects[projectName];
                        if (project != null)
                        {
                            // An existing project of the same name is dropped before the new bytes
                            // are deployed. If the deploy then fails, the folder has no copy of
                            // the project.
                            project.Drop();
                        }

                        //  deploy the selected file to the SSIS catalog database folder
                        catalogFolder.DeployProject(projectName, File.ReadAllBytes(SsisProjectDeploymentFile));

                        // Reload the folder so the newly deployed project is read from the server
                        catalogFolder.Refresh();
                        project = catalogFolder.Projects[projectName];

                        // Create the first package path available in the deployed project
                        SsisPackagePath = string.Format("{0}\\{1}\\{2}\\{3}",
                            StringResources.SsisDbCatalogDefaultName, // Catalogue Name
                            this.SsisDbCatalogFolder, // Folder Name
                            projectName, // Project Name
                            project.Packages.FirstOrDefault().Name); // Package Name
                    }
                }
            }
        }

        #endregion Data Access

        #region Helpers

        /// <summary>
        /// Validates the specified SSIS project deployment parameters.
        /// </summary>
        /// <param name="ssisDomainUsername">The SSIS domain username.</param>.
        /// <exception cref="DataPortalException">
        /// </exception>
        private void Validate(string ssisDomainUsername, string[] credentials)
        {
            // A forward slash gets its own message so the user is told to use a backslash.
            if (ssisDomainUsername.Contains("/"))
            {
                throw new DataPortalException(
                    string.Format(StringResources.SsisDomainUsernameInvalidFormatErrorMessage, ssisDomainUsername), this);
            }

            // Fewer than two segments would make the LogonUser indexing fail, so this check gives
            // a readable error instead.
            if (credentials.Length < 2)
            {
                throw new DataPortalException(
                    string.Format(StringResources.SsisDomainUsernameInvalidErrorMessage, ssisDomainUsername), this);
            }
        }

        /// <summary>
        /// Combines the SSIS project deployment file with the SQL server installation directory of the server version.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        private string UpdateSSISpkgPath(string connectionString)
        {
            string sqlVersion = string.Empty;
            string ssisPath = string.Empty;
            // This queries the connected server's @@VERSION text to choose a subfolder under the
            // local SQL Server root setting.
            string query = "SELECT @@Version as SQLVersion";

            //  Open connection to the database
            using (SqlConnection sqlVersionCon = new SqlConnection(connectionString))
            {
                sqlVersionCon.Open();
                SqlCommand cmd = new SqlCommand(query, sqlVersionCon) { CommandType = SD.CommandType.Text, Connection = sqlVersionCon };
                SqlDataReader sqlDataReader = cmd.ExecuteReader();
                {
                    if (sqlDataReader.HasRows)
                    {
                        while (sqlDataReader.Read())
                        {
                            sqlVersion = sqlDataReader["SQLVersion"].ToString();
                        }
                    }
                }

                // Close connection to the database
                sqlVersionCon.Close();
            }

            // Verify if we have SQL version retrieved
            if (string.IsNullOrEmpty(sqlVersion) == false)
            {
                // SQL Server versions:
                // "SQL Server 2019 - 15.0.4013.40"
                // "SQL Server 2019 - 15.0.4023.6" Dependent on Cu, patch version
                // "SQL Server 2017 - 14.0.3381.3"
                // Microsoft SQL Server 2016 - 13.0.4451.0

                ssisPath = Path.Combine(ApplicationSettingsInfo.GetInfo(ApplicationSetting.SqlServerRootLocal).Value, sqlVersion.Substring(10, 15));
            }

            // If no version row is read, ssisPath stays empty and the file path is returned
            // unchanged. If SsisProjectDeploymentFile is rooted, Path.Combine returns it as is and
            // ignores ssisPath.
            return Path.Combine(ssisPath, SsisProjectDeploymentFile);
        }

        #endregion Helpers
    }

    #endregion SsisPackage
}

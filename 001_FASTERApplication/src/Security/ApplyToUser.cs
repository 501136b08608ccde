/*
 * Builds and saves one user's access mappings across five scopes: domains, organizations,
 * storerooms, maintenance shops and fuel sites, each item carrying a role and a default flag.
 * NewUser runs creation in the caller's process and stamps the creator's id from the signed-in
 * identity, after which callers set UserID and the five child lists. Save checks the setup
 * permission before handing off to the data portal, which calls DataPortal_Insert inside a
 * transaction scope. There SetValues copies each child list into a DataTable shaped by
 * CreateDataTable and sends the user ids and all five tables to one stored procedure call.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    /// <summary>
    /// Editable root: this is the object saved through the data portal, and its five list
    /// properties hold the child collections sent along with it.
    /// </summary>
    [Serializable]
    public class ApplyToUser : BusinessBase<ApplyToUser>
    {
        #region Business Methods

        private static readonly PropertyInfo<string> UserIDProperty = RegisterProperty<string>(c => c.UserID);
        public string UserID
        {
            get { return GetProperty(UserIDProperty); }
            set { SetProperty(UserIDProperty, value); }
        }

        /// <summary>
        /// Has no setter, so callers cannot change it; in this class it gets a value only through
        /// LoadProperty in DataPortal_Create.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// All five list properties must hold a list before Save, because SetValues reads Count on
        /// each without a null check; an empty list is fine and becomes an empty table.
        /// </summary>
        private static readonly PropertyInfo<ApplyToUserDomainList> ApplyToUserDomainListProperty = RegisterProperty<ApplyToUserDomainList>(c => c.ApplyToUserDomainList);
        public ApplyToUserDomainList ApplyToUserDomainList
        {
            get { return GetProperty(ApplyToUserDomainListProperty); }
            set { SetProperty(ApplyToUserDomainListProperty, value); }
        }

        private static readonly PropertyInfo<ApplyToUserOrganizationList> ApplyToUserOrganizationListProperty = RegisterProperty<ApplyToUserOrganizationList>(c => c.ApplyToUserOrganizationList);
        public ApplyToUserOrganizationList ApplyToUserOrganizationList
        {
            get { return GetProperty(ApplyToUserOrganizationListProperty); }
            set { SetProperty(ApplyToUserOrganizationListProperty, value); }
        }

        private static readonly PropertyInfo<ApplyToUserStoreroomList> ApplyToUserStoreroomListProperty = RegisterProperty<ApplyToUserStoreroomList>(c => c.ApplyToUserStoreroomList);
        public ApplyToUserStoreroomList ApplyToUserStoreroomList
        {
            get { return GetProperty(ApplyToUserStoreroomListProperty); }
            set { SetProperty(ApplyToUserStoreroomListProperty, value); }
        }

        private static readonly PropertyInfo<ApplyToUserMaintShopList> ApplyToUserMaintShopListProperty = RegisterProperty<ApplyToUserMaintShopList>(c => c.ApplyToUserMaintShopList);
        public ApplyToUserMaintShopList ApplyToUserMaintShopList
        {
            get { return GetProperty(ApplyToUserMaintShopListProperty); }
            set { SetProperty(ApplyToUserMaintShopListProperty, value); }
        }

        private static readonly PropertyInfo<ApplyToUserFuelSiteList> ApplyToUserFuelSiteListProperty = RegisterProperty<ApplyToUserFuelSiteList>(c => c.ApplyToUserFuelSiteList);
        public ApplyToUserFuelSiteList ApplyToUserFuelSiteList
        {
            get { return GetProperty(ApplyToUserFuelSiteListProperty); }
            set { SetProperty(ApplyToUserFuelSiteListProperty, value); }
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// True only for an authenticated principal that holds the SetupApplyToUserMappings setup
        /// permission, as tested by SetupPermission.Check.
        /// </summary>
        public static bool CanManageObject()
        {
            return SetupPermission.Check(SetupPerm.SetupApplyToUserMappings);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so instances come from NewUser through the data portal, which can still
        /// construct the object.
        /// </summary>
        private ApplyToUser() { }

        /// <summary>
        /// DataPortal.Create invokes DataPortal_Create, which fills CreatedUserID before the object
        /// is returned.
        /// </summary>
        public static ApplyToUser NewUser()
        {
            return DataPortal.Create<ApplyToUser>();
        }

        /// <summary>
        /// Declared with new, so it hides BusinessBase.Save instead of overriding it: the
        /// permission check runs only when Save is called through an ApplyToUser reference.
        /// base.Save returns the object the data portal produced, and callers should keep that
        /// object in place of this one.
        /// </summary>
        public new ApplyToUser Save()
        {
            if (!CanManageObject())
            {
                // The message resource is formatted with the literal "User", and the throw happens
                // before anything reaches the database.
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "User"));
            }
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client, where ApplicationContext.User is the signed-in
        /// principal; the cast throws if the identity is not a ZENNOTIAIdentity.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            base.DataPortal_Create();
        }

        /// <summary>
        /// The data portal runs this method inside a TransactionScope and completes the transaction
        /// only if the method returns without throwing.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // One stored procedure call receives every mapping at once, so SetValues must add
                // all parameters before the command executes.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.ApplyToUserInsert"))
                {
                    SetValues(cmd, ctx);
                    // The affected-row count is passed to Function.CheckRowsAffected, together
                    // with the UserNew message and this object; that method decides what counts as
                    // a failure.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false,
                        ExceptionResources.UserNew, this);
                }
            }
        }

        /// <summary>
        /// Adds six parameters: the user id string, then five DataTables. Each table comes empty
        /// from CreateDataTable and gets one row per list item, holding that item's scope key,
        /// RoleID and IsDefault. For example, two domain items (DomainID 3, role 7, default true)
        /// and (DomainID 5, role 7, default false) become a two-row ApplyToUserDomain table.
        /// </summary>
        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_UserIDs", ReadProperty(UserIDProperty)));

            // The name must match a CreateDataTable branch exactly; otherwise the table has no
            // DomainID column and the assignment below throws.
            DataTable dtAppyToUserDomain = CreateDataTable("ApplyToUserDomain");

            ApplyToUserDomainList applyToUserDomainList = ReadProperty(ApplyToUserDomainListProperty);

            // An empty list leaves the table with columns but no rows, and that table is still
            // sent as a parameter.
            for (int i = 0; i < applyToUserDomainList.Count; i++)
            {
                DataRow dtRow = dtAppyToUserDomain.NewRow();

                // Values are written by column name, so these names must match the ones
                // CreateDataTable adds; column order does not affect this copy.
                dtRow["DomainID"] = applyToUserDomainList[i].DomainID;
                dtRow["RoleID"] = applyToUserDomainList[i].RoleID;
                dtRow["IsDefault"] = applyToUserDomainList[i].IsDefault;

                dtAppyToUserDomain.Rows.Add(dtRow);
            }

            DataTable dtApplyToUserOrganization = CreateDataTable("ApplyToUserOrganization");

            ApplyToUserOrganizationList applyToUserOrganizationList = ReadProperty(ApplyToUserOrganizationListProperty);

            for (int i = 0; i < applyToUserOrganizationList.Count; i++)
            {
                DataRow dtRow = dtApplyToUserOrganization.NewRow();

                // Organization, Storeroom and MaintShop keys are strings, while DomainID and
                // VendorFuelSiteID are ints, which matches the column types CreateDataTable
                // declares.
                dtRow["Organization"] = applyToUserOrganizationList[i].Organization;
                dtRow["RoleID"] = applyToUserOrganizationList[i].RoleID;
                dtRow["IsDefault"] = applyToUserOrganizationList[i].IsDefault;

                dtApplyToUserOrganization.Rows.Add(dtRow);
            }

            DataTable dtApplyToUserStoreroom = CreateDataTable("ApplyToUserStoreroom");

            ApplyToUserStoreroomList applyToUserStoreroomList = ReadProperty(ApplyToUserStoreroomListProperty);

            for (int i = 0; i < applyToUserStoreroomList.Count; i++)
            {
                DataRow dtRow = dtApplyToUserStoreroom.NewRow();

                dtRow["Storeroom"] = applyToUserStoreroomList[i].Storeroom;
                dtRow["RoleID"] = applyToUserStoreroomList[i].RoleID;
                dtRow["IsDefault"] = applyToUserStoreroomList[i].IsDefault;

                dtApplyToUserStoreroom.Rows.Add(dtRow);
            }

            DataTable dtApplyToUserMaintShop = CreateDataTable("ApplyToUserMaintShop");

            ApplyToUserMaintShopList applyToUserMaintShopList = ReadProperty(ApplyToUserMaintShopListProperty);

            for (int i = 0; i < applyToUserMaintShopList.Count; i++)
            {
                DataRow dtRow = dtApplyToUserMaintShop.NewRow();

                dtRow["MaintShop"] = applyToUserMaintShopList[i].MaintShop;
                dtRow["RoleID"] = applyToUserMaintShopList[i].RoleID;
                dtRow["IsDefault"] = applyToUserMaintShopList[i].IsDefault;

                dtApplyToUserMaintShop.Rows.Add(dtRow);
            }

            DataTable dtApplyToUserFuelSite = CreateDataTable("ApplyToUserFuelSite");

            ApplyToUserFuelSiteList applyToUserFuelSiteList = ReadProperty(ApplyToUserFuelSiteListProperty);

            for (int i = 0; i < applyToUserFuelSiteList.Count; i++)
            {
                DataRow dtRow = dtApplyToUserFuelSite.NewRow();

                dtRow["VendorFuelSiteID"] = applyToUserFuelSiteList[i].VendorFuelSiteID;
                dtRow["RoleID"] = applyToUserFuelSiteList[i].RoleID;
                dtRow["IsDefault"] = applyToUserFuelSiteList[i].IsDefault;

                dtApplyToUserFuelSite.Rows.Add(dtRow);
            }

            // Parameters are added only after all five tables are filled, and each parameter name
            // pairs one table with a stored procedure input.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApplyToUserDomainList", dtAppyToUserDomain));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApplyToUserOrganizationList", dtApplyToUserOrganization));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApplyToUserStoreroomList", dtApplyToUserStoreroom));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApplyToUserMaintShopList", dtApplyToUserMaintShop));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApplyToUserFuelSiteList", dtApplyToUserFuelSite));
        }

        /// <summary>
        /// Returns an empty schema of three columns: a key column chosen by table name, then RoleID
        /// (int) and IsDefault (bool), in that order. For example, "ApplyToUserStoreroom" gives
        /// Storeroom (string), RoleID and IsDefault. A name that matches no branch gives only
        /// RoleID and IsDefault.
        /// </summary>
        private DataTable CreateDataTable(string tableName)
        {
            DataTable dataTable = new DataTable(tableName);

            DataColumn dataColumn;

            // The == operator on strings is an ordinal, case-sensitive comparison, so
            // "applyToUserDomain" matches no branch.
            if (tableName == "ApplyToUserDomain")
            {
                dataColumn = new DataColumn();
                dataColumn.DataType = typeof(int);
                dataColumn.ColumnName = "DomainID";
                dataTable.Columns.Add(dataColumn);
            }
            else if (tableName == "ApplyToUserOrganization")
            {
                dataColumn = new DataColumn();
                dataColumn.DataType = typeof(string);
                dataColumn.ColumnName = "Organization";
                dataTable.Columns.Add(dataColumn);
            }
            else if (tableName == "ApplyToUserStoreroom")
            {
                dataColumn = new DataColumn();
                dataColumn.DataType = typeof(string);
                dataColumn.ColumnName = "Storeroom";
                dataTable.Columns.Add(dataColumn);
            }
            else if (tableName == "ApplyToUserMaintShop")
            {
                dataColumn = new DataColumn();
                dataColumn.DataType = typeof(string);
                dataColumn.ColumnName = "MaintShop";
                dataTable.Columns.Add(dataColumn);
            }
            else if (tableName == "ApplyToUserFuelSite")
            {
                dataColumn = new DataColumn();
                dataColumn.DataType = typeof(int);
                dataColumn.ColumnName = "VendorFuelSiteID";
                dataTable.Columns.Add(dataColumn);
            }

            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(int);
            dataColumn.ColumnName = "RoleID";
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = typeof(bool);
            dataColumn.ColumnName = "IsDefault";
            dataTable.Columns.Add(dataColumn);

            return dataTable;
        }

        #endregion
    }
}

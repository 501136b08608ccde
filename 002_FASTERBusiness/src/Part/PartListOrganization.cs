using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Data;
using Csla.Rules;

using FASTER.Application.Common;

using CommonRules = Csla.Rules.CommonRules;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Child object linking one part list to one organization code; saved through its parent, which
    /// passes itself to Child_Insert so the list ID comes from the parent.
    /// </summary>
    [Serializable()]
    public class PartListOrganization : BusinessBase<PartListOrganization>
    {
        #region Business Properties and Methods

        //declare members
        private static readonly PropertyInfo<Int32> PartListIDProperty = RegisterProperty<Int32>(c => c.PartListID);
        public Int32 PartListID
        {
            get { return GetProperty(PartListIDProperty); }
            set { SetProperty(PartListIDProperty, value); }
        }
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        #endregion //Business Properties and Methods

        #region Business Rules

        /// <summary>
        /// Adds the broken rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A new object starts with PartListID 0, so it stays invalid until a real list ID of
            // at least 1 is set.
            BusinessRules.AddRule(new CommonRules.MinValue<Int32>(PartListIDProperty, 1));
            BusinessRules.AddRule(new CommonRules.Required(OrganizationProperty));
            // Organization codes are limited to three characters; a longer code breaks this rule
            // before any insert is tried.
            BusinessRules.AddRule(new CommonRules.MaxLength(OrganizationProperty, 3));
        }
        #endregion  //Business Rules
        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PartListOrganization"/> class.
        /// </summary>
        private PartListOrganization() { }

        #endregion //Factory Methods

        #region Object Authorization

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion //Object Authorization

        #region Factory Methods

        /// <summary>
        /// News the part list organization.
        /// </summary>
        /// <returns></returns>

        public static PartListOrganization NewPartListOrganization()
        {
            // Runs Child_Create, so the object starts as a new child with PartListID 0.
            return DataPortal.CreateChild<PartListOrganization>();
        }

        /// <summary>
        /// News the part list organization.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        /// <returns></returns>
        public static PartListOrganization NewPartListOrganization(NullableDataReader rdr)
        {
            // Builds a child from the reader's current row and marks it old, so saving the parent
            // does not insert it again.
            return DataPortal.CreateChild<PartListOrganization>(rdr);
        }

        #endregion //Factory Methods

        #region Data Access

        /// <summary>
        /// Helper to initialize a new object in midtier.
        /// </summary>
        protected override void Child_Create()
        {
            LoadProperty(PartListIDProperty, 0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartListOrganization"/> class.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            // Child_Create runs first so Fetch then overwrites the zero default with the row's
            // values.
            Fetch(rdr);
        }

        /// <summary>
        /// Gets the Reader Data for the Object.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartListIDProperty, rdr.GetInt32("PartListID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));

            // Loaded rows match the database, so they are marked old; otherwise a parent save
            // would try to insert them again.
            MarkOld();
        }

        /// <summary>
        /// Insert the Data for the Object.
        /// </summary>
        /// <param name="partList">The part list.</param>
        private void Child_Insert(PartList partList)
        {
            // The parent's ID wins over any value set earlier, so a child added before the parent
            // list had its ID is stored under the right list.
            LoadProperty(PartListIDProperty, partList.PartListID);
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs before the insert, so an existing (list, organization)
                // pair throws EntityExist instead of reaching the insert procedure.
                CheckInsert(partList.PartListID, ReadProperty(OrganizationProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListOrganizationInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
                    // Any nonzero row count passes here, while delete demands exactly one row.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartListOrganizationNew, this);
                }
            }
            // Marking old after a successful insert means a later save treats this row as
            // existing.
            MarkOld();
        }

        /// <summary>
        /// Deletes the self.
        /// </summary>
        private void Child_DeleteSelf()
        {
            // Deleting through the parent uses the same stored procedure as a direct delete.
            Child_Delete();
        }


        /// <summary>
        /// Remove the data for the Object by instance.
        /// </summary>
        private void Child_Delete()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListOrganizationDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
                    // Delete must affect exactly one row; zero rows, such as a row already
                    // removed, fail the check.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), 1, ExceptionResources.PartListOrganizationDelete, this);
                }
            }
        }
        /// <summary>
        /// Checks the insert.
        /// </summary>
        /// <param name="partListID">The part list ID.</param>
        /// <param name="organization">The organization.</param>
        private void CheckInsert(int partListID, string organization)
        {
            Boolean exits = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListOrganizationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", partListID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", organization));
                    // Any non-null first column counts as an existing row; no row and a null first
                    // column both count as not found.
                    exits = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            //Throw exception if duplicate found
            if (exits)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        #endregion
    }
}

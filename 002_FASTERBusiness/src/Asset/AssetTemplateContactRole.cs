/*
 * Represents one link between a contact and an asset role as a CSLA child object, and writes that
 * link to the database through stored procedures. Instances come from three factories. One builds
 * a role-only link, one builds a link with both keys, and one loads a stored row and marks it old.
 * Insert and Delete each run a stored-procedure lookup first, so Insert throws if the pair is
 * already stored and Delete throws if it is not. The owning list decides which call to make and
 * supplies the contact ID for inserts.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Business.Asset
{
    /// <summary>
    /// Asset Contact Roles handles one record(Database Table:AssetContactRoles)
    /// </summary>
    [Serializable]
    public class AssetTemplateContactRole : BusinessBase<AssetTemplateContactRole>
    {
        #region Business Methods

        /// <summary>
        /// Stays null for links built by NewAssetContactRole, because Insert takes the contact ID
        /// as an argument instead of reading this value.
        /// </summary>
        private static readonly PropertyInfo<int?> ContactIDProperty = RegisterProperty<int?>(c => c.ContactID);
        public int? ContactID
        {
            get { return GetProperty(ContactIDProperty); }
            set { SetProperty(ContactIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetRoleDescProperty = RegisterProperty<string>(c => c.AssetRoleDesc);
        public string AssetRoleDesc
        {
            get { return GetProperty(AssetRoleDescProperty); }
            set { SetProperty(AssetRoleDescProperty, value); }
        }

        private static readonly PropertyInfo<int?> AssetRoleIDProperty = RegisterProperty<int?>(c => c.AssetRoleID);
        public int? AssetRoleID
        {
            get { return GetProperty(AssetRoleIDProperty); }
            set { SetProperty(AssetRoleIDProperty, value); }
        }

        /// <summary>
        /// Filled only by Fetch, as a copy of the loaded AssetRoleID. With no setter, later edits
        /// to AssetRoleID leave it unchanged.
        /// </summary>
        private static readonly PropertyInfo<int?> OriginalAssetRoleIDProperty = RegisterProperty<int?>(c => c.OriginalAssetRoleID);
        public int? OriginalAssetRoleID
        {
            get { return GetProperty(OriginalAssetRoleIDProperty); }
        }

        /// <summary>
        /// Copy of the loaded ContactID, kept the same way as OriginalAssetRoleID.
        /// </summary>
        private static readonly PropertyInfo<int?> OriginalContactIDProperty = RegisterProperty<int?>(c => c.OriginalContactID);
        public int? OriginalContactID
        {
            get { return GetProperty(OriginalContactIDProperty); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Every constructor calls MarkAsChild, so an instance is saved through its parent list and
        /// not on its own.
        /// </summary>
        private AssetTemplateContactRole()
        {
            MarkAsChild();
        }


        private AssetTemplateContactRole(int contactID, int assetRoleID)
        {
            MarkAsChild();
            LoadProperty(ContactIDProperty, contactID);
            LoadProperty(AssetRoleIDProperty, assetRoleID);
        }

        private AssetTemplateContactRole(int assetRoleID)
        {
            MarkAsChild();
            LoadProperty(AssetRoleIDProperty, assetRoleID);
        }
        /// <summary>
        /// MarkOld runs last, so a loaded row ends with IsNew false, which is what keeps the list's
        /// Update from inserting it again.
        /// </summary>
        internal AssetTemplateContactRole(NullableDataReader rdr)
        {
            MarkAsChild();
            Fetch(rdr);
            MarkDirty(true);
            MarkOld();
        }
        #endregion

        #region Object Authentication

        /// <summary>
        /// Builds a composite identity from both keys: contact 7 with role 3 gives "7:3". A null
        /// ContactID concatenates as an empty string, so a role-only link with role 3 gives ":3".
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ContactIDProperty) + ":" + ReadProperty(AssetRoleIDProperty);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Only builds an in-memory link carrying both keys; nothing is written to the database
        /// here.
        /// </summary>
        internal static AssetTemplateContactRole UpdateAssetContactRole(int contactID, int assetRoleID)
        {
            return new AssetTemplateContactRole(contactID, assetRoleID);
        }
        /// <summary>
        /// Sets only the role; the contact is supplied later when Insert runs.
        /// </summary>
        internal static AssetTemplateContactRole NewAssetContactRole(int assetRoleID)
        {
            return new AssetTemplateContactRole(assetRoleID);
        }

        internal static AssetTemplateContactRole GetAssetContactRole(NullableDataReader dr)
        {
            return new AssetTemplateContactRole(dr);
        }
        #endregion

        #region  Data Access

        /// <summary>
        /// Reads the columns by name from the current reader row, allowing nulls, then copies the
        /// loaded keys into the Original properties.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ContactIDProperty, rdr.GetNullableInt32("ContactID"));
            LoadProperty(AssetRoleIDProperty, rdr.GetNullableInt32("AssetRoleID"));
            LoadProperty(AssetRoleDescProperty, rdr.GetNullableString("AssetRoleDesc"));
            LoadProperty(OriginalAssetRoleIDProperty, ReadProperty(AssetRoleIDProperty));
            LoadProperty(OriginalContactIDProperty, ReadProperty(ContactIDProperty));
        }

        /// <summary>
        /// Uses the contactID argument, not this object's ContactID, for both the duplicate check
        /// and the insert, so a role-only link is stored under its parent's contact.
        /// </summary>
        internal void Insert(int contactID)
        {
            using (ZennotiaConnectionManager connect = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Throws before any insert is attempted when the contact and role pair already
                // exists.
                CheckInsert(contactID, ReadProperty(AssetRoleIDProperty));

                using (CommandWrapper cmd2 = connect.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleInsert"))
                {
                    cmd2.Parameters.Add(connect.CreateParameter("@p_ContactID", contactID));
                    cmd2.Parameters.Add(connect.CreateParameter("@p_AssetRoleID", ReadProperty(AssetRoleIDProperty)));

                    Function.CheckRowsAffected(cmd2.ExecuteNonQuery(true), true, ExceptionResources.AssetContactRoleNew, this);
                }
            }
        }
        internal void DeleteSelf(int contactID, int assetRoleID)
        {
            Delete(contactID, assetRoleID);
        }
        /// <summary>
        /// Confirms the row exists before deleting, so a missing pair raises the not-exist
        /// DataPortalException instead of reaching the delete procedure.
        /// </summary>
        internal void Delete(int contactID, int assetRoleID)
        {
            using (ZennotiaConnectionManager connect = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckExists(contactID, assetRoleID);

                using (CommandWrapper cmd = connect.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleDelete"))
                {
                    cmd.Parameters.Add(connect.CreateParameter("@p_ContactID", contactID));
                    cmd.Parameters.Add(connect.CreateParameter("@p_AssetRoleID", assetRoleID));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetContactRoleDelete, this);
                }
            }
        }

        /// <summary>
        /// Runs the same lookup procedure as CheckInsert but with the opposite outcome: a null
        /// scalar result means the pair is absent, and it throws.
        /// </summary>
        private void CheckExists(int? contactID, int? assetRoleID)
        {
            bool exist = false;
            using (ZennotiaConnectionManager connect = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connect.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleGet"))
                {
                    cmd.Parameters.Add(connect.CreateParameter("@p_ContactID", contactID));
                    cmd.Parameters.Add(connect.CreateParameter("@p_AssetRoleID", assetRoleID));

                    exist = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exist == false)
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "Asset Contact Role"), this);
            }
        }
        /// <summary>
        /// Treats any non-null scalar from the lookup as an existing pair and throws EntityExist.
        /// </summary>
        private void CheckInsert(int? contactID, int? assetRoleID)
        {
            bool exist = false;
            using (ZennotiaConnectionManager connect = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connect.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleGet"))
                {
                    cmd.Parameters.Add(connect.CreateParameter("@p_ContactID", contactID));
                    cmd.Parameters.Add(connect.CreateParameter("@p_AssetRoleID", assetRoleID));

                    exist = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exist == true)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        private void CheckUpdate(int? contactID, int? assetRoleID)
        {
            ChangeState isChange = Function.GetChangeState(ReadProperty(OriginalContactIDProperty), contactID, ReadProperty(OriginalAssetRoleIDProperty), assetRoleID);
            if (isChange.Equals(ChangeState.None))
            {
                return;
            }
            else
            {
                CheckInsert(contactID, assetRoleID);
            }
        }
        #endregion
    }
}

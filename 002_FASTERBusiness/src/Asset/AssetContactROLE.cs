/*
 * Represents one link between a contact and an asset role, as a child object held in
 * AssetContactRoleList. Instances come from three internal factories: a new role known only by its
 * role ID, a given contact and role pair, or a database row marked as already existing. The parent
 * list calls Insert for new items and DeleteSelf for removed ones. Each of these first looks the
 * pair up through AssetContactRoleGet and throws a DataPortalException when the row already exists
 * or is missing. The IDs are copied at load time as a baseline for change comparison.
 */
using System;
using Csla;
using System.Data.SqlClient;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetContactRole : BusinessBase<AssetContactRole>
    {
        #region Properties
        private static readonly PropertyInfo<int?> ContactIDProperty =
            RegisterProperty<int?>(c => c.ContactID);

        public int? ContactID
        {
            get { return GetProperty(ContactIDProperty); }
            set { SetProperty(ContactIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetRoleDescProperty =
            RegisterProperty<string>(c => c.AssetRoleDesc);

        public string AssetRoleDesc
        {
            get { return GetProperty(AssetRoleDescProperty); }
            set { SetProperty(AssetRoleDescProperty, value); }
        }

        private static readonly PropertyInfo<int?> AssetRoleIDProperty =
            RegisterProperty<int?>(c => c.AssetRoleID);

        public int? AssetRoleID
        {
            get { return GetProperty(AssetRoleIDProperty); }
            set { SetProperty(AssetRoleIDProperty, value); }
        }

        /// <summary>
        /// These originals have no setter and are loaded only by Fetch, so they keep the loaded
        /// values as the baseline CheckUpdate compares against.
        /// </summary>
        private static readonly PropertyInfo<int?> OriginalAssetRoleIDProperty =
            RegisterProperty<int?>(c => c.OriginalAssetRoleID);

        public int? OriginalAssetRoleID
        {
            get { return GetProperty(OriginalAssetRoleIDProperty); }
        }

        private static readonly PropertyInfo<int?> OriginalContactIDProperty =
            RegisterProperty<int?>(c => c.OriginalContactID);

        public int? OriginalContactID
        {
            get { return GetProperty(OriginalContactIDProperty); }
        }

        /// <summary>
        /// Builds a composite identity from both IDs. For example, contact 7 with role 3 gives
        /// "7:3". A null ID formats as empty, so a new role 3 with no contact gives ":3".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}",
                ReadProperty(ContactIDProperty), ReadProperty(AssetRoleIDProperty));
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Every constructor calls MarkAsChild first, so these objects are saved through their
        /// parent list rather than on their own.
        /// </summary>
        private AssetContactRole()
        {
            MarkAsChild();
        }

        private AssetContactRole(int contactID, int assetRoleID)
        {
            MarkAsChild();
            LoadProperty(ContactIDProperty, contactID);
            LoadProperty(AssetRoleIDProperty, assetRoleID);
        }

        private AssetContactRole(int assetRoleID)
        {
            MarkAsChild();
            LoadProperty(AssetRoleIDProperty, assetRoleID);
        }

        /// <summary>
        /// Order matters here. Fetch loads the fields, and MarkOld comes last so the object is not
        /// new and the parent's Update will not insert a row that came from the database.
        /// </summary>
        private AssetContactRole(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkDirty(true);
            MarkOld();
        }

        /// <summary>
        /// Only builds an in-memory object holding both IDs. It is new, so if a list keeps it, it
        /// is inserted on the next Update.
        /// </summary>
        internal static AssetContactRole UpdateAssetContactRole(int contactID, int assetRoleID)
        {
            return new AssetContactRole(contactID, assetRoleID);
        }

        /// <summary>
        /// ContactID stays null here; Insert later receives the contact ID from the parent list.
        /// </summary>
        internal static AssetContactRole NewAssetContactRole(int assetRoleID)
        {
            return new AssetContactRole(assetRoleID);
        }

        internal static AssetContactRole GetAssetContactRole(NullableDataReader dr)
        {
            return new AssetContactRole(dr);
        }
        #endregion

        #region DataAccess
        /// <summary>
        /// Column names must match the reader's result set. The original-ID properties are copied
        /// from the values just loaded, so they must be set after the ID loads.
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
        /// Uses the contactID argument rather than the stored ContactID, because items made by
        /// NewAssetContactRole carry none. It throws before inserting if the pair already exists.
        /// CheckRowsAffected then checks the insert's row count and reports with the
        /// AssetContactRoleNew message.
        /// </summary>
        internal void Insert(int contactID)
        {

            using (ZennotiaConnectionManager db = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(contactID, ReadProperty(AssetRoleIDProperty));

                using (CommandWrapper cmd = db.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleInsert"))
                {
                    cmd.Parameters.Add(db.CreateParameter("@p_ContactID", contactID));
                    cmd.Parameters.Add(db.CreateParameter("@p_AssetRoleID", ReadProperty(AssetRoleIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true),
                        true, ExceptionResources.AssetContactRoleNew, this);

                }
            }
        }

        internal void DeleteSelf(int contactID, int assetRoleID)
        {
            // we are deleting ourself, then simply do it...
            Delete(contactID, assetRoleID);
        }

        /// <summary>
        /// Deletes by the IDs passed in. CheckExists throws first when no matching row is found, so
        /// deleting the same pair twice fails instead of doing nothing.
        /// </summary>
        internal void Delete(int contactID, int assetRoleID)
        {
            using (ZennotiaConnectionManager db = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckExists(contactID, assetRoleID);

                using (CommandWrapper cmd = db.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleDelete"))
                {
                    cmd.Parameters.Add(db.CreateParameter("@p_ContactID", contactID));
                    cmd.Parameters.Add(db.CreateParameter("@p_AssetRoleID", assetRoleID));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true),
                        true, ExceptionResources.AssetContactRoleDelete, this);

                }
            }
        }

        /// <summary>
        /// ExecuteScalar gives null when the procedure returns no rows, and that is read as not
        /// found. A first column holding DBNull still counts as found, because DBNull is not null.
        /// </summary>
        private void CheckExists(int? contactID, int? assetRoleID)
        {
            bool entityExist = false;
            using (ZennotiaConnectionManager db = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = db.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleGet"))
                {
                    cmd.Parameters.Add(db.CreateParameter("@p_ContactID", contactID));
                    cmd.Parameters.Add(db.CreateParameter("@p_AssetRoleID", assetRoleID));

                    entityExist = !Object.Equals(cmd.ExecuteScalar(), null);
                }
                if (!entityExist)
                {
                    throw new DataPortalException(String.Format
                        (StringResources.EntityNotExist, "Asset Contact Role"), this);
                }
            }
        }

        /// <summary>
        /// Runs the same lookup as CheckExists but throws when the pair is already present, which
        /// stops duplicate rows.
        /// </summary>
        private void CheckInsert(int? contactID, int? assetRoleID)
        {
            bool entityExist = false;
            using (ZennotiaConnectionManager db = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = db.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleGet"))
                {
                    cmd.Parameters.Add(db.CreateParameter("@p_ContactID", contactID));
                    cmd.Parameters.Add(db.CreateParameter("@p_AssetRoleID", assetRoleID));

                    entityExist = !Object.Equals(cmd.ExecuteScalar(), null);
                }
                if (entityExist)
                {
                    throw new DataPortalException(StringResources.EntityExist, this);
                }
            }
        }


        /// <summary>
        /// Skips the duplicate check when GetChangeState reports NoChange against the loaded
        /// originals. Any other result runs CheckInsert, so changing to a pair that already exists
        /// throws.
        /// </summary>
        private void CheckUpdate(int? contactID, int? assetRoleID)
        {
            if (Equals(Function.GetChangeState(
                ReadProperty(OriginalContactIDProperty), contactID,
                ReadProperty(OriginalAssetRoleIDProperty), assetRoleID), ChangeState.NoChange))
            {
                return;
            }
            CheckInsert(contactID, assetRoleID);

        }
        #endregion
    }
}

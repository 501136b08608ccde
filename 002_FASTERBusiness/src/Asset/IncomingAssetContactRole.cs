/*
 * Represents one role assigned to an asset contact, identified by the pair of contact id and asset
 * role id. It is created new through NewAssetContactRole, or filled from a data reader through
 * Fetch and then marked old. Insert writes the role with faster.AssetContactRoleInsert, using the
 * contact id passed in by the contact's own Insert rather than the ContactID property.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class IncomingAssetContactRole : BusinessBase<IncomingAssetContactRole>
    {
        #region Business Methods

        private static readonly PropertyInfo<int?> ContactIDProperty = RegisterProperty<int?>(c => c.ContactID);
        public int? ContactID
        {
            get { return GetProperty(ContactIDProperty); }
            set { SetProperty(ContactIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetRoleDescProperty = RegisterProperty<string>(new PropertyInfo<string>("AssetRoleDesc", "Asset Role Description"));
        public string AssetRoleDesc
        {
            get { return GetProperty(AssetRoleDescProperty); }
            set { SetProperty(AssetRoleDescProperty, value); }
        }

        private static readonly PropertyInfo<int?> AssetRoleIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("AssetRoleID", "Asset Role ID"));
        public int? AssetRoleID
        {
            get { return GetProperty(AssetRoleIDProperty); }
            set { SetProperty(AssetRoleIDProperty, value); }
        }
        #endregion

        #region Constructors

        private IncomingAssetContactRole()
        { /* Require use of factory methods */ 
            // Every constructor marks the role as a child, because it only ever lives inside
            // IncomingAssetContactRoleList.
            MarkAsChild();
        }

        /// <summary>
        /// Loads both ids without calling MarkOld, so a role built here still counts as new and
        /// will be inserted.
        /// </summary>
        private IncomingAssetContactRole(int contactID, int assetRoleID)
        {
            MarkAsChild();
            LoadProperty(ContactIDProperty, contactID);
            LoadProperty(AssetRoleIDProperty, assetRoleID);
        }

        private IncomingAssetContactRole(int assetRoleID)
        {
            MarkAsChild();
            LoadProperty(AssetRoleIDProperty, assetRoleID);
        }

        /// <summary>
        /// Fetch runs before MarkOld, so the loaded values do not make the role look new, and the
        /// list's Insert skips it.
        /// </summary>
        private IncomingAssetContactRole(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkOld();
        }

        #endregion

        #region Overrides

        protected override object GetIdValue()
        {
            // Builds the identity from both ids, for example ContactID 5 and AssetRoleID 3 give
            // "5:3"; a null id formats as empty text.
            return string.Format("{0}:{1}", ReadProperty(ContactIDProperty), ReadProperty(AssetRoleIDProperty));
        }

        #endregion

        #region Authorization Rules

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods - Note: all require static Data Access methods

        /// <summary>
        /// With CanAddObject always returning true, this goes straight to DataPortal.Create and
        /// then to DataPortal_Create.
        /// </summary>
        public static IncomingAssetContactRole NewAssetContactRole()
        {
            if (!IncomingAssetContactRole.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetContactRole"));
            return DataPortal.Create<IncomingAssetContactRole>();
        }

        /// <summary>
        /// The nullable reads let database nulls become null ids and a null description instead of
        /// failing.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Read scalar values
            LoadProperty(ContactIDProperty, rdr.GetNullableInt32("ContactID"));
            LoadProperty(AssetRoleIDProperty, rdr.GetNullableInt32("AssetRoleID"));
            LoadProperty(AssetRoleDescProperty, rdr.GetNullableString("AssetRoleDesc"));
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side; only the rules are checked, so both ids
        /// start null.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        #endregion

        #region Shared methods

        /// <summary>
        /// The contactID argument is the ContactID generated by the contact's Insert; the ContactID
        /// property itself is neither sent nor updated.
        /// </summary>
        internal void Insert(int contactID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactRoleInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactID", contactID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleID", ReadProperty(AssetRoleIDProperty)));

                    // The affected-row count is checked, and
                    // ExceptionResources.AssetContactRoleNew is the message supplied for a
                    // failure. MarkOld then prevents a second insert.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetContactRoleNew, this);
                    MarkOld();
                }
            }
        }
        #endregion
    }
}

/*
 * Loads, creates, saves and deletes the parent link of one child asset as a CSLA editable object,
 * keyed by the child asset ID. A fetch runs faster.AssetParentGetByChildAssetID, copies the row
 * into the registered properties, and records the loaded child ID as the original key plus a
 * checksum taken over the field manager. Save checks permissions, then the data portal dispatches
 * to the insert, update or delete method, each running a stored procedure inside a transaction
 * scope. Update and delete first re-read the stored row and compare its checksum with the recorded
 * one to detect concurrent changes. A nested command looks up an asset ID by asset number and
 * organization.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Security.Principal;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Editable link between a child asset and its parent, with descriptive columns of the asset
    /// joined in; only the parent ID, child ID and link status are written back on insert and
    /// update, while the other properties come only from the fetch procedure.
    /// </summary>
    [Serializable]
    public class AssetParent : BusinessBase<AssetParent>
    {
        #region Properties
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetParent), new PropertyInfo<int>("AssetID", "Asset ID"));
        
        public int? ParentAssetID
        {
            get { return GetProperty(ParentAssetIDProperty); }
            set { SetProperty(ParentAssetIDProperty, value); }
        }
        private static readonly PropertyInfo<int?> ParentAssetIDProperty = RegisterProperty<int?>(typeof(AssetParent), new PropertyInfo<int?>("ParentAssetID", "Parent Asset ID"));
        
        public int ChildAssetID
        {
            get { return GetProperty(ChildAssetIDProperty); }
            set { SetProperty(ChildAssetIDProperty, value); }
        }
        private static readonly PropertyInfo<int> ChildAssetIDProperty = RegisterProperty<int>(typeof(AssetParent), new PropertyInfo<int>("ChildAssetID", "Child Asset ID"));
        
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(AssetParent), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(AssetParent), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
            set { SetProperty(OrganizationDescProperty, value); }
        }
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(AssetParent), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        
        public short Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }
        private static readonly PropertyInfo<short> YearProperty = RegisterProperty<short>(typeof(AssetParent), new PropertyInfo<short>("Year", "Year"));
        
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set { SetProperty(MakeIDProperty, value); }
        }
        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(typeof(AssetParent), new PropertyInfo<int>("MakeID", "Make ID"));
        
        public string Make
        {
            get { return GetProperty(MakeProperty); }
            set { SetProperty(MakeProperty, value); }
        }
        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(AssetParent), new PropertyInfo<string>("Make", "Make"));
        
        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
            set { SetProperty(ModelIDProperty, value); }
        }
        private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(typeof(AssetParent), new PropertyInfo<int>("ModelID", "Model ID"));
        
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }
        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(AssetParent), new PropertyInfo<string>("Model", "Model"));
        
        public string Class
        {
            get { return GetProperty(ClassProperty); }
            set { SetProperty(ClassProperty, value); }
        }
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(typeof(AssetParent), new PropertyInfo<string>("Class", "Class"));
        
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
            set { SetProperty(ClassDescProperty, value); }
        }
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(AssetParent), new PropertyInfo<string>("ClassDesc", "Class Description"));
        
        public int? LinkStatusID
        {
            get { return GetProperty(LinkStatusIDProperty); }
            set { SetProperty(LinkStatusIDProperty, value); }
        }
        private static readonly PropertyInfo<int?> LinkStatusIDProperty = RegisterProperty<int?>(typeof(AssetParent), new PropertyInfo<int?>("LinkStatusID", "Link Status ID"));
        
        public string LinkStatus
        {
            get { return GetProperty(LinkStatusProperty); }
            set { SetProperty(LinkStatusProperty, value); }
        }
        private static readonly PropertyInfo<string> LinkStatusProperty = RegisterProperty<string>(typeof(AssetParent), new PropertyInfo<string>("LinkStatus", "Link Status"));
        
        public decimal? AcquireCapitalizedCost
        {
            get { return GetProperty(AcquireCapitalizedCostProperty); }
            set { SetProperty(AcquireCapitalizedCostProperty, value); }
        }
        private static readonly PropertyInfo<decimal?> AcquireCapitalizedCostProperty = RegisterProperty<decimal?>(typeof(AssetParent), new PropertyInfo<decimal?>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));
        
        /// <summary>
        /// Read-only copy of the child asset ID as it was last loaded or saved; it is the key used
        /// to find the stored row for the concurrency check, the update and the delete, so an
        /// in-memory change to ChildAssetID still targets the existing row.
        /// </summary>
        public int OriginalChildAssetID
        {
            get { return GetProperty(OriginalChildAssetIDProperty); }
        }
        private static readonly PropertyInfo<int> OriginalChildAssetIDProperty = RegisterProperty<int>(typeof(AssetParent), new PropertyInfo<int>("OriginalChildAssetID", "Original Child Asset ID"));
        #endregion // Properties

        /// <summary>
        /// Checksum of the field values taken at load or save time, not recalculated on edits;
        /// NotUndoable keeps it out of CSLA undo so cancelling edits cannot roll back the recorded
        /// snapshot that CheckConcurrency compares against.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetParent), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        
        private AssetParent() { /* Prevent direct creation */ }
        
        /// <summary>
        /// Builds an instance straight from a reader already positioned on a row; MarkOld flags it
        /// as existing so it would save as an update. CheckConcurrency uses it to get a checksum of
        /// the current stored row.
        /// </summary>
        internal AssetParent(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// The child asset ID, not AssetID, is this object's identity, matching the key that Get
        /// and the delete use.
        /// </summary>
        protected override object GetIdValue() { return ReadProperty(ChildAssetIDProperty); }

        /// <summary>
        /// Adding and editing are both governed by the Asset_CanEdit permission, so CanAddObject
        /// and CanEditObject always return the same answer.
        /// </summary>
        public static bool CanAddObject() { return AssetPermission.Check(AssetPerm.Asset_CanEdit); }
        public static bool CanGetObject() { return AssetPermission.Check(AssetPerm.Asset_CanView); }
        public static bool CanDeleteObject() { return AssetPermission.Check(AssetPerm.Asset_CanDelete); }
        public static bool CanEditObject() { return AssetPermission.Check(AssetPerm.Asset_CanEdit); }
        
        /// <summary>
        /// DataPortal.Create ends in DataPortal_Create, which runs locally and only evaluates the
        /// validation rules; no database call is made, and the new object has neither an original
        /// child ID nor a checksum until it is inserted.
        /// </summary>
        public static AssetParent NewAssetParent()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetParent"));
            return DataPortal.Create<AssetParent>();
        }
        
        /// <summary>
        /// Fetches by child asset ID through DataPortal_Fetch, which throws a DataPortalException
        /// when the procedure returns no row.
        /// </summary>
        public static AssetParent Get(int childAssetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetParent"));
            return DataPortal.Fetch<AssetParent>(childAssetID);
        }
        
        /// <summary>
        /// Marked obsolete with the error flag, so any call to it fails to compile; deletion goes
        /// through marking the object deleted and saving, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetParent"));
            DataPortal.Delete<AssetParent>(new SingleCriteria<AssetParent, int>(assetID));
        }
        
        /// <summary>
        /// The checks form an else-if chain, so the last branch runs whenever the earlier ones do
        /// not throw: a permitted delete or a permitted add must still pass CanEditObject before
        /// base.Save dispatches to the data portal.
        /// </summary>
        public AssetParent Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetParent"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetParent"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetParent"));
            
            return base.Save();
        }
        
        /// <summary>
        /// RunLocal keeps creation on the client, since creating needs no data access.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create() { CheckObjectRules(); }
        
        /// <summary>
        /// Only the first row returned is read; an empty result raises DataPortalException with the
        /// AssetParentGet message instead of leaving an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cmw = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cm = cmw.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentGetByChildAssetID"))
            {
                cm.Parameters.Add(cmw.CreateParameter("@p_ChildAssetID", criteria));
                
                using (NullableDataReader rdr = new NullableDataReader(cm.ExecuteReader()))
                {
                    if (rdr.Read())
                        Fetch(rdr);
                    else
                        throw new DataPortalException(ExceptionResources.AssetParentGet, this);
                }
            }
        }
        
        /// <summary>
        /// Maps one reader row into the properties; the columns read with GetInt32, GetInt16 or
        /// GetString have no null handling, while the nullable getters accept database nulls.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(ParentAssetIDProperty, rdr.GetNullableInt32("ParentAssetID"));
            LoadProperty(ChildAssetIDProperty, rdr.GetInt32("ChildAssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
            LoadProperty(YearProperty, rdr.GetInt16("Year"));
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
            LoadProperty(ModelIDProperty, rdr.GetInt32("ModelID"));
            LoadProperty(ModelProperty, rdr.GetNullableString("Model"));
            LoadProperty(ClassProperty, rdr.GetString("Class"));
            LoadProperty(ClassDescProperty, rdr.GetNullableString("ClassDesc"));
            LoadProperty(LinkStatusIDProperty, rdr.GetNullableInt32("LinkStatusID"));
            LoadProperty(LinkStatusProperty, rdr.GetNullableString("LinkStatus"));
            LoadProperty(AcquireCapitalizedCostProperty, rdr.GetNullableDecimal("AcquireCapitalizedCost"));
            // The original key is set from the freshly loaded child ID so the update and the
            // delete can find this row even after ChildAssetID is edited.
            LoadProperty(OriginalChildAssetIDProperty, ReadProperty(ChildAssetIDProperty));
            // The checksum must be taken last, after every other field is loaded; taken earlier it
            // would not match the checksum CheckConcurrency computes from a fully loaded copy.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #region Data Access - Update

        /// <summary>
        /// TransactionScope makes the portal wrap the insert in an ambient transaction, rolled back
        /// if CheckRowsAffected throws.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cmw = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cm = cmw.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentInsert"))
            {
                // Only the link columns are inserted; the joined descriptive properties are
                // ignored here.
                cm.Parameters.Add(cmw.CreateParameter("@p_ParentAssetID", ReadProperty(ParentAssetIDProperty)));
                cm.Parameters.Add(cmw.CreateParameter("@p_ChildAssetID", ReadProperty(ChildAssetIDProperty)));
                cm.Parameters.Add(cmw.CreateParameter("@p_LinkStatusID", ReadProperty(LinkStatusIDProperty)));
                
                Function.CheckRowsAffected(cm.ExecuteNonQuery(), false, ExceptionResources.AssetParentNew, this);
                // After a successful insert the original key and checksum are taken from the
                // in-memory values, so a later update or delete on this instance uses this state
                // as its snapshot.
                LoadProperty(OriginalChildAssetIDProperty, ReadProperty(ChildAssetIDProperty));
                LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            }
        }

        /// <summary>
        /// Order matters: the concurrency check runs against the stored row under the original
        /// child ID, then CheckUpdate rejects moving the link onto another linked child, and only
        /// then is the row written. For example, loaded with child 42 and edited to 57: row 42 is
        /// checked, 57 is checked for an existing link, and the procedure receives child 57 with
        /// original child 42.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager cmw = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Compares against the row under the original key, since the edited ChildAssetID
                // may not have a stored row yet.
                CheckConcurrency(ReadProperty(OriginalChildAssetIDProperty));
                CheckUpdate(ReadProperty(ChildAssetIDProperty));
                using (CommandWrapper cm = cmw.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentUpdate"))
                {
                    cm.Parameters.Add(cmw.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                    cm.Parameters.Add(cmw.CreateParameter("@p_ParentAssetID", ReadProperty(ParentAssetIDProperty)));
                    cm.Parameters.Add(cmw.CreateParameter("@p_ChildAssetID", ReadProperty(ChildAssetIDProperty)));
                    cm.Parameters.Add(cmw.CreateParameter("@p_LinkStatusID", ReadProperty(LinkStatusIDProperty)));
                    // The original child ID lets the procedure locate the row when the child ID
                    // itself is being changed.
                    cm.Parameters.Add(cmw.CreateParameter("@p_OriginalChildAssetID", ReadProperty(OriginalChildAssetIDProperty)));
                    
                    // After the write, the key that identifies the row is now the new child ID, so
                    // it becomes the original key for the next save.
                    Function.CheckRowsAffected(cm.ExecuteNonQuery(), true, ExceptionResources.AssetParentUpdate, this);
                    LoadProperty(OriginalChildAssetIDProperty, ReadProperty(ChildAssetIDProperty));
                    // Takes the checksum again after the write, from the stored row as
                    // CheckConcurrency reads it (the parent's details are not re-read here), so a
                    // second Save on the same instance passes CheckConcurrency.
                    LoadProperty(Crc32Property, DataPortal.Fetch<AssetParent>(ReadProperty(ChildAssetIDProperty)).Crc32);
                }
            }
        }

        /// <summary>
        /// Deletes by the original child ID, so a child ID edited in memory but not yet saved does
        /// not change which row is removed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf() { DataPortal_Delete(ReadProperty(OriginalChildAssetIDProperty)); }

        /// <summary>
        /// Rechecks the checksum before deleting, so a row changed by someone else since it was
        /// loaded is not removed; the row count is then checked with the same flag as the update.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager cmw = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                using (CommandWrapper cm = cmw.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildDelete"))
                {
                    cm.Parameters.Add(cmw.CreateParameter("@p_ChildAssetID", criteria));
                    
                    Function.CheckRowsAffected(cm.ExecuteNonQuery(), true, ExceptionResources.AssetParentDelete, this);
                }
            }
        }

        #endregion // Data Access - Update

        /// <summary>
        /// Reads the row for the given child ID on its own connection manager, turns it into an
        /// AssetParent through the reader constructor, and compares that copy's checksum with the
        /// recorded one. A missing row throws EntityNotExist; a differing checksum throws
        /// ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int childAssetID)
        {
            AssetParent current = null;
            using (ZennotiaConnectionManager cmw = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cm = cmw.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentGetByChildAssetID"))
            {
                cm.Parameters.Add(cmw.CreateParameter("@p_ChildAssetID", childAssetID));
                
                using (NullableDataReader rdr = new NullableDataReader(cm.ExecuteReader()))
                    if (rdr.Read())
                        current = new AssetParent(rdr);
                    else
                        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetParent"), this);
            }

            // current is never null here, because the no-row branch above throws.
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetParent"), this);
        }
        /// <summary>
        /// Stops an update from linking a child that already has a parent link; it does nothing
        /// when the child ID is unchanged from the original key.
        /// </summary>
        private void CheckUpdate(int childAssetID)
        {
            bool exists = false;

            // Unchanged child ID: the row being updated is its own link, so the lookup would
            // wrongly find it.
            if (childAssetID.Equals(ReadProperty(OriginalChildAssetIDProperty)))
                return;

            using (ZennotiaConnectionManager cmw = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cm = cmw.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildGet"))
            {
                    cm.Parameters.Add(cmw.CreateParameter("@p_AssetID", childAssetID));
                    // Any non-null scalar result is taken as an existing link for that child.
                    exists = (!object.Equals(cm.ExecuteScalar(), null));
            }
            
            if (exists == true)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        #region Database Query
        /// <summary>
        /// Private data portal command that asks whether an asset number exists within an
        /// organization and captures the matching asset ID; it is run only through
        /// AssetNumberExists.
        /// </summary>
        [Serializable]
        private class AssetNumberIsExistsCommand : CommandBase<AssetNumberIsExistsCommand>
        {
            private readonly string _assetNumber;
            private readonly string _organization;
            private bool _isExist;
            private int _assetID;

            public bool IsExist { get { return _isExist; } }
            public int AssetID { get { return _assetID; } }

            /// <summary>
            /// Inputs are fixed at construction; the results start as not found with ID 0 until
            /// DataPortal_Execute runs.
            /// </summary>
            public AssetNumberIsExistsCommand(string assetNumber, string organization)
            {
                _assetNumber = assetNumber;
                _organization = organization;
                _isExist = false;
                _assetID = 0;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cmw = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cm = cmw.CreateCommand(CommandType.StoredProcedure, "faster.AssetNumberIsExists"))
                {
                    cm.Parameters.Add(cmw.CreateParameter("@p_AssetOrganization", _organization));
                    cm.Parameters.Add(cmw.CreateParameter("@p_AssetNumber", _assetNumber));

                    // A non-null scalar is read as the matching asset's ID; a null result leaves
                    // IsExist false and AssetID at 0.
                    object getResult = cm.ExecuteScalar();
                    if (!object.Equals(getResult, null))
                    {
                        _isExist = true;
                        _assetID = Convert.ToInt32(getResult);
                    }
                    else
                        _isExist = false;
                }
            }
        }
        #endregion //Database Query

        /// <summary>
        /// Returns the asset ID matched by asset number and organization, or 0 when there is no
        /// match; the command's IsExist flag is not passed on. Unlike the other public entry
        /// points, it makes no permission check.
        /// </summary>
        public static int AssetNumberExists(string assetNumber, string organization)
        {
            AssetNumberIsExistsCommand isExistsCommand = DataPortal.Execute<AssetNumberIsExistsCommand>(
                new AssetNumberIsExistsCommand(assetNumber, organization));

            return isExistsCommand.AssetID;
        }
    }
}

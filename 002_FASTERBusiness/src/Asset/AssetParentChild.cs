/*
 * Represents one link between a child asset and a parent asset as a CSLA business object, with
 * descriptive asset fields such as number, organization, year, make, model, class, link status and
 * capitalized cost loaded alongside. Static factory methods check AssetPermission and then go
 * through the CSLA DataPortal, which calls the DataPortal_ methods here. Each of those methods
 * opens a multi-tenant connection and runs a faster stored procedure. Fetch fills every property
 * from a reader and then stores a checksum of the field values. Update and Delete first reload the
 * row and compare checksums, and they reject the write when the stored row no longer matches. A
 * nested command looks up an asset ID by asset number and organization.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Security;
using System.Text;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable so the DataPortal can move instances between client and server.
    /// </summary>
    [Serializable]
    public class AssetParentChild: BusinessBase<AssetParentChild>
    {
        #region PropertyInfo definitions

        /// <summary>
        /// Each registered PropertyInfo gives CSLA's field manager a slot for one value, with its
        /// property name and friendly name. The types must match the reader calls in Fetch, e.g.
        /// Year is short and is read with GetInt16.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetParentChild), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Nullable so a link row without a parent asset can be held. Fetch reads it with
        /// GetNullableInt32 and SetValues passes a null through unchanged.
        /// </summary>
        private static readonly PropertyInfo<int?> ParentAssetIDProperty = RegisterProperty<int?>(typeof(AssetParentChild), new PropertyInfo<int?>("ParentAssetID", "Parent Asset ID"));
        private static readonly PropertyInfo<int> ChildAssetIDProperty = RegisterProperty<int>(typeof(AssetParentChild), new PropertyInfo<int>("ChildAssetID", "Child Asset ID"));
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(AssetParentChild), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(AssetParentChild), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(AssetParentChild), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        private static readonly PropertyInfo<short> YearProperty = RegisterProperty<short>(typeof(AssetParentChild), new PropertyInfo<short>("Year", "Year"));
        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(typeof(AssetParentChild), new PropertyInfo<int>("MakeID", "Make ID"));
        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(AssetParentChild), new PropertyInfo<string>("Make", "Make"));
        private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(typeof(AssetParentChild), new PropertyInfo<int>("ModelID", "Model ID"));
        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(AssetParentChild), new PropertyInfo<string>("Model", "Model"));
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(typeof(AssetParentChild), new PropertyInfo<string>("Class", "Class"));
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(AssetParentChild), new PropertyInfo<string>("ClassDesc", "Class Description"));
        private static readonly PropertyInfo<int?> LinkStatusIDProperty = RegisterProperty<int?>(typeof(AssetParentChild), new PropertyInfo<int?>("LinkStatusID", "Link Status ID"));
        private static readonly PropertyInfo<string> LinkStatusProperty = RegisterProperty<string>(typeof(AssetParentChild), new PropertyInfo<string>("LinkStatus", "Link Status"));
        private static readonly PropertyInfo<decimal?> AcquireCapitalizedCostProperty = RegisterProperty<decimal?>(typeof(AssetParentChild), new PropertyInfo<decimal?>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));
        /// <summary>
        /// Checksum of the field values as last loaded or saved. It has no public setter and is
        /// written only by LoadProperty in Fetch, Insert and Update; CheckConcurrency then compares
        /// it.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetParentChild), new PropertyInfo<uint>("Crc32", "Checksum"));

        #endregion

        #region Business Properties

        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        public int? ParentAssetID
        {
            get { return GetProperty<int?>(ParentAssetIDProperty); }
            set { SetProperty<int?>(ParentAssetIDProperty, value); }
        }

        public int ChildAssetID
        {
            get { return GetProperty<int>(ChildAssetIDProperty); }
            set { SetProperty<int>(ChildAssetIDProperty, value); }
        }

        public string AssetNumber
        {
            get { return GetProperty<string>(AssetNumberProperty); }
            set { SetProperty<string>(AssetNumberProperty, value); }
        }

        public string AssetOrganization
        {
            get { return GetProperty<string>(AssetOrganizationProperty); }
            set { SetProperty<string>(AssetOrganizationProperty, value); }
        }

        public string OrganizationDesc
        {
            get { return GetProperty<string>(OrganizationDescProperty); }
            set { SetProperty<string>(OrganizationDescProperty, value); }
        }

        public short Year
        {
            get { return GetProperty<short>(YearProperty); }
            set { SetProperty<short>(YearProperty, value); }
        }

        public int MakeID
        {
            get { return GetProperty<int>(MakeIDProperty); }
            set { SetProperty<int>(MakeIDProperty, value); }
        }

        public string Make
        {
            get { return GetProperty<string>(MakeProperty); }
            set { SetProperty<string>(MakeProperty, value); }
        }

        public int ModelID
        {
            get { return GetProperty<int>(ModelIDProperty); }
            set { SetProperty<int>(ModelIDProperty, value); }
        }

        public string Model
        {
            get { return GetProperty<string>(ModelProperty); }
            set { SetProperty<string>(ModelProperty, value); }
        }

        public string Class
        {
            get { return GetProperty<string>(ClassProperty); }
            set { SetProperty<string>(ClassProperty, value); }
        }

        public string ClassDesc
        {
            get { return GetProperty<string>(ClassDescProperty); }
            set { SetProperty<string>(ClassDescProperty, value); }
        }

        public int? LinkStatusID
        {
            get { return GetProperty<int?>(LinkStatusIDProperty); }
            set { SetProperty<int?>(LinkStatusIDProperty, value); }
        }

        public string LinkStatus
        {
            get { return GetProperty<string>(LinkStatusProperty); }
            set { SetProperty<string>(LinkStatusProperty, value); }
        }

        public decimal? AcquireCapitalizedCost
        {
            get { return GetProperty<decimal?>(AcquireCapitalizedCostProperty); }
            set { SetProperty<decimal?>(AcquireCapitalizedCostProperty, value); }
        }

        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

        /// <summary>
        /// Supplies the identity value CSLA uses for this object, which is the child asset ID and
        /// not AssetID.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(ChildAssetIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines if a child object can be added.
        /// </summary>
        public static bool CanAddObject()
        {
            // Adding requires AssetAdmin, the same permission as editing, so Save on a new object
            // checks AssetAdmin twice.
            return AssetPermission.Check(AssetPerm.AssetAdmin);
        }

        /// <summary>
        /// Determines if a child object can be retrieved.
        /// </summary>
        public static bool CanGetObject()
        {
            // Viewing needs AssetView. Get checks it, but the reads in CheckConcurrency and
            // CheckUpdate make no permission check.
            return AssetPermission.Check(AssetPerm.AssetView);
        }

        /// <summary>
        /// Determines if a child object can be deleted.
        /// </summary>
        public static bool CanDeleteObject()
        {
            // Deleting has its own AssetDelete permission, but Save also demands CanEditObject, so
            // a deletion through Save needs AssetAdmin as well.
            return AssetPermission.Check(AssetPerm.AssetDelete);
        }

        /// <summary>
        /// Determines if a child object can be edited.
        /// </summary>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetAdmin);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a new AssetParentChild object.
        /// </summary>
        public static AssetParentChild NewAssetParentChild()
        {
            // The permission check runs before the DataPortal call, so an unauthorized caller gets
            // a SecurityException and no object is created.
            if (!CanAddObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetParentChild"));
            }
            // DataPortal.Create reaches DataPortal_Create, which makes no database call, so every
            // field starts at its default.
            return DataPortal.Create<AssetParentChild>();
        }

        /// <summary>
        /// Gets a AssetParentChild object.
        /// </summary>
        /// <returns>A AssetParentChild object.</returns>
        public static AssetParentChild Get(int assetID)
        {
            if (!CanGetObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetParentChild"));
            }
            // The ID goes to DataPortal_Fetch, which sends it as @p_AssetID and throws
            // DataPortalException when no row comes back.
            return DataPortal.Fetch<AssetParentChild>(assetID);
        }

        /// <summary>
        /// Deletes a AssetParentChild object.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
        {
            // Obsolete with error set to true, so any call to this method fails to compile.
            if (!CanDeleteObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetParentChild"));
            }
            DataPortal.Delete<AssetParentChild>(new SingleCriteria<AssetParentChild, int>(assetID));
        }

        /// <summary>
        /// Saves a AssetParentChild object.
        /// </summary>
        /// <returns>The saved AssetParentChild object.</returns>
        public new AssetParentChild Save()
        {
            // The checks run in a fixed order: a deleted object needs delete permission, a new
            // object needs add permission, and every save, including inserts and deletes, then
            // needs edit permission. For example, a new object whose user has AssetAdmin passes
            // all three, while a deleted object whose user has AssetDelete but not AssetAdmin
            // fails at the third check.
            if (base.IsDeleted && !CanDeleteObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetParentChild"));
            }
            if (base.IsNew && !CanAddObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetParentChild"));
            }
            if (!CanEditObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetParentChild"));
            }
            // base.Save dispatches to DataPortal_Insert, DataPortal_Update or
            // DataPortal_DeleteSelf according to IsNew and IsDeleted, and returns the object that
            // comes back from the data portal.
            return base.Save();
        }

        #endregion

        #region Constructor

        private AssetParentChild()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// MarkOld runs first, so the object counts as an existing, unchanged record, and Fetch
        /// then loads values with LoadProperty without marking them dirty. CheckConcurrency uses
        /// this constructor to build a fresh copy from the database.
        /// </summary>
        internal AssetParentChild(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the caller's side, and only the object rules are checked
            // here; nothing is read from the database.
            CheckObjectRules();
        }
        
        private void DataPortal_Fetch(int criteria)
        {
            // Only the first row is read. An empty result throws DataPortalException with the
            // AssetParentChildGet resource.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        if (rdr.Read()) {
                            Fetch(rdr);
                        } else { 
                            throw new DataPortalException(ExceptionResources.AssetParentChildGet, this); 
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            // Columns that cannot be null use GetInt32, GetInt16 or GetString, and the rest use
            // the GetNullable readers. ParentAssetID, LinkStatusID and AcquireCapitalizedCost
            // therefore stay null when their column is null.
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<int?>(ParentAssetIDProperty, rdr.GetNullableInt32("ParentAssetID"));
            LoadProperty<int>(ChildAssetIDProperty, rdr.GetInt32("ChildAssetID"));
            LoadProperty<string>(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty<string>(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty<string>(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
            LoadProperty<short>(YearProperty, rdr.GetInt16("Year"));
            LoadProperty<int>(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty<string>(MakeProperty, rdr.GetNullableString("Make"));
            LoadProperty<int>(ModelIDProperty, rdr.GetInt32("ModelID"));
            LoadProperty<string>(ModelProperty, rdr.GetNullableString("Model"));
            LoadProperty<string>(ClassProperty, rdr.GetString("Class"));
            LoadProperty<string>(ClassDescProperty, rdr.GetNullableString("ClassDesc"));
            LoadProperty<int?>(LinkStatusIDProperty, rdr.GetNullableInt32("LinkStatusID"));
            LoadProperty<string>(LinkStatusProperty, rdr.GetNullableString("LinkStatus"));
            LoadProperty<decimal?>(AcquireCapitalizedCostProperty, rdr.GetNullableDecimal("AcquireCapitalizedCost"));
            // The checksum is taken after all other fields are loaded so that it reflects them.
            // CheckConcurrency later compares it against one computed from a fresh read of the
            // row.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Runs inside a TransactionScope. The insert sends ParentAssetID and LinkStatusID
            // through SetValues, plus ChildAssetID; AssetID is neither sent nor read back.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildInsert")) {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChildAssetID", ReadProperty<int>(ChildAssetIDProperty)));
                    // The affected-row count goes to Function.CheckRowsAffected together with the
                    // AssetParentChildNew resource and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetParentChildNew, this);
                    // Refreshing the checksum from the values just saved lets a later Update or
                    // Delete compare them against the stored row.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ParentAssetID", ReadProperty<int?>(ParentAssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LinkStatusID", ReadProperty<int?>(LinkStatusIDProperty)));
        }
        
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                // Order matters here. The concurrency check reloads the row by ChildAssetID and
                // throws if the row is missing or its checksum differs. CheckUpdate then queries
                // the same procedure again and throws if nothing comes back. Both checks run
                // before the update command is built.
                CheckConcurrency(ReadProperty<int>(ChildAssetIDProperty));
                CheckUpdate(ReadProperty<int>(ChildAssetIDProperty));
                
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildUpdate")) {
                    SetValues(ctx, cmd);
                    // The update keys on AssetID, while both checks above look the row up by
                    // ChildAssetID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty<int>(AssetIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetParentChildUpdate, this);
                    // Recomputed so that the next save checks against the values just written.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Self deletion.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // The child asset ID property is passed as the delete criteria and is sent as the child
            // asset ID parameter.
            DataPortal_Delete(ReadProperty<int>(ChildAssetIDProperty));
        }

        /// <summary>
        /// Called by Csla when this object is to be deleted.
        /// </summary>
        /// <param name="criteria">The delete criteria</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                // The concurrency check uses this object's ChildAssetID and stored checksum, not
                // the criteria argument. When called from DataPortal_DeleteSelf the two are the
                // same value.
                CheckConcurrency(ReadProperty<int>(ChildAssetIDProperty));
                
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildDelete")) {
                    // The criteria value is sent as the child asset ID, so the delete targets the
                    // link by its child.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChildAssetID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetParentChildDelete, this);
                }
            }
        }

        private void CheckUpdate(int? childAssetID)
        {
            // Tests existence only: a null from ExecuteScalar means the procedure produced no
            // value, and that throws DataPortalException with the EntityNotExist resource, used
            // unformatted. The caller passes an int, so the nullable argument is never null here.
            bool RecordExists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildGet")) {
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetID", childAssetID));
                    if (command.ExecuteScalar() == null) { RecordExists = false; }
                    else { RecordExists = true; }
                }
            }
            if (!RecordExists) {
                throw new DataPortalException(StringResources.EntityNotExist, this);
            }
        }
        
        private void CheckConcurrency(int childAssetID)
        {
            // Builds a second, independent instance from the current database row through the
            // reader constructor. Its Crc32 therefore reflects what is stored now, while this
            // object's Crc32 reflects what was last loaded or saved.
            AssetParentChild assetParentChild = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildGet")) {
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetID", childAssetID));
                    using (var dataReader = new NullableDataReader(command.ExecuteReader(true))) {
                        if (dataReader.Read()) {
                            assetParentChild = new AssetParentChild(dataReader);
                        }
                    }
                }
            }
            // No row means the link no longer exists under this child ID, and that fails before
            // any checksum comparison.
            if (Object.Equals(assetParentChild, null)) {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetParentChild"), this);
            }
            // Any difference between the two checksums throws a concurrency DataPortalException
            // and stops the write, for example when a value covered by GetChecksum was changed in
            // the database after this object was loaded.
            if (!ReadProperty<uint>(Crc32Property).Equals(assetParentChild.Crc32)) {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetParentChild"), this);
            }
        }

        #region Custom Data Access Methods

        /// <summary>
        /// Checks whether the asset number already exists in the organization.
        /// </summary>
        [Serializable]
        class AssetNumberIsExistsCommand : CommandBase<AssetNumberIsExistsCommand>
        {
            /// <summary>
            /// Set once in the constructor and sent to the stored procedure. The command carries
            /// them to the server and returns with _isExist and _assetID filled in.
            /// </summary>
            private readonly string _assetNumber;
            private readonly string _organization;

            private bool _isExist;

            /// <summary>
            /// Gets if the asset number exists.
            /// </summary>
            public bool IsExist
            {
                get { return _isExist; }
            }

            /// <summary>
            /// Stays 0 when no match is found, because it is assigned only on a non-null result.
            /// </summary>
            private int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            public AssetNumberIsExistsCommand(string assetNumber, string organization)
            {
                _assetNumber = assetNumber;
                _organization = organization;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetNumberIsExists")) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetOrganization", _organization));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", _assetNumber));
                            
                        var result = cmd.ExecuteScalar(); // returns the Asset ID (TRUE) or NULL (FALSE)
                                
                        // A non-null scalar is cast straight to int, so a result of 57 gives
                        // IsExist true and AssetID 57. A null result sets IsExist false and leaves
                        // AssetID at 0.
                        if (result != null) {
                            _isExist = true;
                            _assetID = (int)result;
                        } else {
                            _isExist = false;
                        }
                    }
                }
            }
        }

        public static int AssetNumberExists(string assetNumber, string organization)
        {
            // No permission check is made here. The returned value is the matching asset ID, or 0
            // when none exists, so callers test for 0, since IsExist is not passed on.
            AssetNumberIsExistsCommand result = DataPortal.Execute(new AssetNumberIsExistsCommand(assetNumber, organization));
            return result.AssetID;
        }

        #endregion

        #endregion
    }
}

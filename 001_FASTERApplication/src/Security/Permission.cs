using System;
using CslaValidation = Csla.Validation;
using Csla.Validation;
using Csla.Data;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    /// <summary>
    /// Permission (editable root object).
    /// </summary>
    [Serializable]
    public class Permission : BusinessBase<Permission>
    {
        #region Static Fields

        /// <summary>
        /// The <see cref="PermissionID" /> property definition
        /// </summary>
        private static readonly Csla.PropertyInfo<Int32> PermissionIDProperty = RegisterProperty<Int32>(typeof(Permission), new PropertyInfo<Int32>("PermissionID", "ID"));

        /// <summary>
        /// The <see cref="PermissionCode" /> property definition
        /// </summary>
        private static readonly Csla.PropertyInfo<String> PermissionCodeProperty = RegisterProperty<String>(typeof(Permission), new PropertyInfo<String>("PermissionCode", "Permission Description"));

        /// <summary>
        /// The <see cref="FriendlyName" /> property definition
        /// </summary>
        private static readonly Csla.PropertyInfo<String> FriendlyNameProperty = RegisterProperty<String>(typeof(Permission), new PropertyInfo<String>("FriendlyName", "Name"));

        /// <summary>
        /// The <see cref="Domain" /> property definition
        /// </summary>
        private static readonly Csla.PropertyInfo<String> DomainProperty = RegisterProperty<String>(typeof(Permission), new PropertyInfo<String>("Domain", "Domain"));

        /// <summary>
        /// The <see cref="OriginalPermissionCode" /> property definition
        /// </summary>
        private static readonly Csla.PropertyInfo<String> OriginalPermissionCodeProperty = RegisterProperty<String>(typeof(Permission), new PropertyInfo<String>("OriginalPermissionCode", "Name"));

        /// <summary>
        /// Concurrency check token
        /// </summary>
        [NotUndoable]
        private static readonly Csla.PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(Permission), new PropertyInfo<UInt32>("Crc32", "Checksum"));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Permission ID.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, false, false)]
        public Int32 PermissionID
        {
            get { return GetProperty(PermissionIDProperty); }
            set { SetProperty(PermissionIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Permission Code (trimmed on assignment).
        /// </summary>
        public String PermissionCode
        {
            get { return GetProperty(PermissionCodeProperty); }
            set { SetProperty(PermissionCodeProperty, Function.Trim(value)); }
        }

        /// <summary>
        /// Gets or sets the Friendly Name.
        /// </summary>
        public String FriendlyName
        {
            get { return GetProperty(FriendlyNameProperty); }
            set { SetProperty(FriendlyNameProperty, value); }
        }

        /// <summary>
        /// Gets the Domain.
        /// </summary>
        public String Domain
        {
            get { return GetProperty(DomainProperty); }
        }

        /// <summary>
        /// Gets the Permission Code as it was loaded.
        /// </summary>
        public String OriginalPermissionCode
        {
            get { return GetProperty(OriginalPermissionCodeProperty); }
        }

        /// <summary>
        /// Gets the concurrency check token.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region 5. User Code

        private static void AddObjectAuthorizationRules()
        {
        }

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="Permission" /> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="Permission" />.</returns>
        public static Permission NewPermission()
        {
            return Csla.DataPortal.Create<Permission>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="Permission" /> object based on given parameters.
        /// </summary>
        /// <param name="permissionID">The PermissionID parameter of the Permission to fetch.</param>
        /// <returns>A reference to the fetched <see cref="Permission" /> object.</returns>
        public static Permission GetPermission(Int32 permissionID)
        {
            return Csla.DataPortal.Fetch<Permission>(permissionID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="Permission" /> object, based on given parameters.
        /// </summary>
        /// <param name="permissionID">The PermissionID of the Permission to delete.</param>
        public static void DeletePermission(Int32 permissionID)
        {
            Csla.DataPortal.Delete<Permission>(permissionID);
        }
        #endregion

        private Permission()
        {
            /* Require use of factory methods */
        }
        internal Permission(SafeDataReader rdr)
        {
            /* Require use of factory methods */
            MarkOld();
            Fetch(rdr);
        }



        internal Permission(SafeDataReader rdr, Boolean isChild)
        {
            /* Require use of factory methods */
            MarkOld();
            if (isChild.Equals(true))
                MarkAsChild();
            Fetch(rdr);
        }


        public override string ToString()
        {
            return string.Format("[{0} || {1}]", ReadProperty(PermissionIDProperty), ReadProperty(PermissionCodeProperty));
        }

        /// <summary>
        /// Loads a <see cref="Permission" /> object from the database, based on given criteria.
        /// </summary>
        /// <param name="permissionID">The Permission ID.</param>
        private void DataPortal_Fetch(Int32 permissionID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(permissionID))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.PermissionGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", permissionID));

                using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.PermissionGet, this);
                }
            }
        }
        /// <summary>
        /// Loads a <see cref="Permission" /> object from the given SafeDataReader.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        private void Fetch(SafeDataReader rdr)
        {
            // Value properties


            var permissionID = rdr.GetInt32("PermissionID");
            LoadProperty(PermissionIDProperty, permissionID);
            LoadProperty(PermissionCodeProperty, rdr.GetString("PermissionCode"));
            LoadProperty(FriendlyNameProperty, rdr.GetString("FriendlyName"));
            // Domain is worked out from the ID rather than read from a column.
            LoadProperty(DomainProperty, Function.DomainName(permissionID));
            // The loaded code is kept so that CheckUpdate can tell whether the user renamed the
            // permission.
            LoadProperty(OriginalPermissionCodeProperty, rdr.GetString("PermissionCode"));
            // The checksum covers the loaded field values and is compared by CheckConcurrency
            // before update and delete. It must be computed after every other LoadProperty, or it
            // would not match a fresh reload.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts a new <see cref="Permission" /> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs inside the same transaction scope, before the insert.
                CheckInsert(ReadProperty(PermissionCodeProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.PermissionInsert"))
                {
                    SetValues(cmd, ctx);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.PermissionNew, this);
                    LoadProperty(DomainProperty, Function.DomainName(ReadProperty(PermissionIDProperty)));
                    LoadProperty(OriginalPermissionCodeProperty, ReadProperty(PermissionCodeProperty));
                    // After a save the token is recomputed so that a later save of this instance
                    // passes the concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="Permission" /> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check comes first: a row that is missing or changed fails before
                // the code check runs or anything is written.
                CheckConcurrency(ReadProperty(PermissionIDProperty));

                CheckUpdate(ReadProperty(PermissionCodeProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.PermissionUpdate"))
                {


                    // This repeats the type and text already given to CreateCommand.
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "Security.PermissionUpdate";


                    SetValues(cmd, ctx);
                    // Passing true, unlike the insert, seems to make zero affected rows an error,
                    // such as a row deleted in between.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PermissionUpdate, this);
                    LoadProperty(OriginalPermissionCodeProperty, ReadProperty(PermissionCodeProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }


        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            // Assign values to database parameters
            cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", ReadProperty(PermissionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionCode", ReadProperty(PermissionCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FriendlyName", ReadProperty<string>(FriendlyNameProperty)));
        }
        /// <summary>
        /// Self deletes the <see cref="Permission" /> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(GetProperty(PermissionIDProperty));
        }

        /// <summary>
        /// Deletes the <see cref="Permission" /> object from database.
        /// </summary>
        /// <param name="permissionID">The delete criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 permissionID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Only the self-delete path holds a loaded checksum. The static DeletePermission
                // runs on a fresh object with a default checksum, so the comparison is skipped
                // for it.
                if (!IsNew)
                    CheckConcurrency(permissionID);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.PermissionDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", permissionID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PermissionDelete, this);
                }
            }
        }
        private void CheckInsert(string permissionCode)
        {
            Boolean exist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.PermissionGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionCode", permissionCode));
                // Any non-null scalar, meaning at least one row with this code, counts as a
                // duplicate.
                exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
            }

            if (exist)
                throw new DataPortalException(FASTER.Application.Common.StringResources.EntityExist, this);
        }

        private void CheckConcurrency(int permissionID)
        {
            Permission tmpObj = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.PermissionGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", permissionID));

                using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    if (dr.Read())
                        tmpObj = new Permission(dr);
            }

            if (object.Equals(tmpObj, null))
                throw new DataPortalException(string.Format(FASTER.Application.Common.StringResources.EntityNotExist, "Permission"), this);

            // The checksum of the stored row is compared with the one taken at load time. Any edit
            // made elsewhere since then, to the fields the checksum covers, fails the save.
            if (ReadProperty(Crc32Property).Equals(tmpObj.Crc32).Equals(false))
                throw new DataPortalException(string.Format(FASTER.Application.Common.StringResources.ConcurrencyException, "Permission"), this);
        }

        private void CheckUpdate(string permissionCode)
        {
            // An unchanged code skips the duplicate lookup, so the row does not clash with itself.
            // The comparison is exact and case-sensitive, and it throws if the code is null.
            if (permissionCode.Equals(ReadProperty(OriginalPermissionCodeProperty)).Equals(true))
                return;
            CheckInsert(permissionCode);
        }

        public static bool IsExist(Permission newPermission)
        {
            var command = Csla.DataPortal.Execute(new IsExistCommand(newPermission));
            return command.IsExist;
        }

        public static bool IsExist(Permission oldPermission, int newPermissionID, string newPermissionCode)
        {
            var command = Csla.DataPortal.Execute(new IsExistCommand(oldPermission, newPermissionID, newPermissionCode));
            return command.IsExist;
        }

        [Serializable]
        private class IsExistCommand : Csla.CommandBase<IsExistCommand>
        {
            private readonly int _PermissionID;
            private readonly String _PermissionCode;
            private bool _IsExist;

            public bool IsExist
            {
                get { return _IsExist; }
            }

            public IsExistCommand(Permission newPermission)
            {
                _IsExist = false;
                _PermissionID = newPermission.PermissionID;
                _PermissionCode = newPermission.PermissionCode;
            }

            /// <summary>
            /// Only the parts that changed are sent as filters: 0 for an unchanged ID, an empty
            /// string for an unchanged code. When both changed, both values are sent.
            /// </summary>
            public IsExistCommand(Permission oldPermission, int newPermissionID, String newPermissionCode)
            {
                _IsExist = false;

                bool sameID = oldPermission.PermissionID == newPermissionID;
                bool sameCode = oldPermission.PermissionCode == newPermissionCode;

                if (sameID && !sameCode)
                {
                    _PermissionID = 0;
                    _PermissionCode = newPermissionCode;
                }
                else if (!sameID && sameCode)
                {
                    _PermissionID = newPermissionID;
                    _PermissionCode = String.Empty;
                }
                else if (!sameID && !sameCode)
                {
                    _PermissionID = newPermissionID;
                    _PermissionCode = newPermissionCode;
                }
                else
                {
                    // Nothing changed: no lookup is needed
                    _IsExist = true;
                }
            }

            protected override void DataPortal_Execute()
            {
                // The flag was set in the constructor to mean nothing changed. Here it is turned
                // into the answer "does not exist", and no database call is made.
                if (_IsExist)
                {
                    _IsExist = false;
                    return;
                }

                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.PermissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", _PermissionID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionCode", _PermissionCode));
                    // Any returned row means a clash, where the procedure's filter defines what
                    // counts as a match on ID or code.
                    _IsExist = cmd.ExecuteScalar() != null;
                }
            }
        }

        #endregion
    }
}

/*
 * Stores one user's saved grid configuration, a JSON string keyed by the signed-in user's ID and a
 * grid GUID, through the faster.UserGridSavePosition stored procedures. Get reads through
 * DataPortalCache with a key built from both values, and insert and update invalidate that key
 * plus an Info variant so later reads see the change. New objects take their UserID from the
 * current identity. Insert first checks that no row exists for the pair, and update first compares
 * the held Crc32 checksum with a fresh read. Dates from the database pass through
 * Function.ToLocalTime before they are held.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.Data;
using System.Security;
using NotUndoableAttribute = Csla.NotUndoableAttribute;

namespace FASTER.Application.Grid.BusinessEntities
{
    [Serializable]
    public class UserGridSavePosition : BusinessBase<UserGridSavePosition>
    {
        #region Business Methods

        /// <summary>
        /// Database key, filled only by fetch or by the insert's output parameter; the private
        /// setter uses LoadProperty, so assigning it does not mark the object dirty or run rules.
        /// </summary>
        public static readonly PropertyInfo<int> UserGridSavePositionIDProperty = RegisterProperty<int>(c => c.UserGridSavePositionID);
        public int UserGridSavePositionID
        {
            get { return GetProperty(UserGridSavePositionIDProperty); }
            private set { LoadProperty(UserGridSavePositionIDProperty, value); }
        }

        public static readonly PropertyInfo<Guid> UserGridGuidProperty = RegisterProperty<Guid>(c => c.UserGridGuid);
        public Guid UserGridGuid
        {
            get { return GetProperty(UserGridGuidProperty); }
            set { SetProperty(UserGridGuidProperty, value); }
        }

        public static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
            private set { LoadProperty(UserIDProperty, value); }
        }

        /// <summary>
        /// Unlike the ID, date and user fields, the JSON has a public SetProperty setter, so
        /// changing it runs its Required rule and marks the object dirty.
        /// </summary>
        public static readonly PropertyInfo<string> GridConfigurationsJsonProperty = RegisterProperty<string>(c => c.GridConfigurationsJson);
        public string GridConfigurationsJson
        {
            get { return GetProperty(GridConfigurationsJsonProperty); }
            set { SetProperty(GridConfigurationsJsonProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        /// <summary>
        /// Rules cover only the JSON and the grid GUID; UserID has no rule and is assigned in
        /// DataPortal_Create instead.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(GridConfigurationsJsonProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(UserGridGuidProperty));
        }

        #endregion

        #region Factory Methods

        private UserGridSavePosition() { }

        /// <summary>
        /// Builds a persisted copy from a reader already on a row; CheckConcurrency uses it to
        /// obtain the current checksum.
        /// </summary>
        internal UserGridSavePosition(SafeDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        protected override object GetIdValue()
        {
            return ReadProperty(UserGridSavePositionIDProperty);
        }

        /// <summary>
        /// Like CanGetObject and CanEditObject, this returns true unconditionally, so the guards in
        /// the factories and Save do not throw as written.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        public static UserGridSavePosition NewUserGridSavePosition()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "UserGridSavePosition"));
            return DataPortal.Create<UserGridSavePosition>();
        }

        public static UserGridSavePosition Get(int userID, Guid userGridGuid)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "UserGridSavePosition"));

            // The key is formatted from the same resource and the same two values that
            // InvalidateCache passes, so a save clears the entry this read uses.
            string cachekey = string.Format(CacheKeyResources.UserGridSavePosition_UserID_UserGridGuid, userID, userGridGuid);
            var criteria = new DoubleCriteria<int, Guid>(userID, userGridGuid);
            return DataPortalCache.DataPortalFetch<UserGridSavePosition, DoubleCriteria<int, Guid>>(cachekey, criteria);
        }

        public UserGridSavePosition Save()
        {
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "UserGridSavePosition"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "UserGridSavePosition"));

            return base.Save();
        }

        #endregion

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            using (BypassPropertyChecks)
            {
                // The owner is always the signed-in user. The cast assumes the identity is a
                // ZENNOTIAIdentity and throws InvalidCastException otherwise.
                UserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
            }
            // Rules run after UserID is set, so a new object reports its Required rules from the
            // start.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(DoubleCriteria<int, Guid> criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.UserGridSavePositionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.Value1));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserGridGuid", criteria.Value2));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // When no row matches, Fetch is skipped and the object comes back with
                        // default property values instead of an exception.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    // Runs before the insert command, inside the same transaction scope; an
                    // existing row for this UserID and grid GUID aborts the insert with
                    // EntityExist.
                    CheckInsert();
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.UserGridSavePositionInsert"))
                    {
                        // SetParameters adds the JSON and the @p_ModifiedDate output parameter, so
                        // the later read of @p_ModifiedDate depends on this call coming first.
                        SetParameters(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserGridGuid", UserGridGuid));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", UserID));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_UserGridSavePositionID", DbType.Int32));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, string.Format(ExceptionResources.UserGridSavePositionNew, UserGridGuid), this);
                        // Output values are read after ExecuteNonQuery and converted with
                        // Function.ToLocalTime, the same conversion Fetch applies to the stored
                        // dates.
                        CreatedDate = (Function.ToLocalTime(((DateTime)cmd.Parameters["@p_CreatedDate"].Value)));
                        ModifiedDate = (Function.ToLocalTime(((DateTime)cmd.Parameters["@p_ModifiedDate"].Value)));
                        UserGridSavePositionID = ((int)cmd.Parameters["@p_UserGridSavePositionID"].Value);
                        // The checksum comes last so it covers the new ID and both dates.
                        Crc32 = (Function.GetChecksum(FieldManager));
                    }
                }
                // Invalidation runs only after the insert succeeded, outside BypassPropertyChecks
                // but still inside the connection block.
                InvalidateCache();
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    // Compares this object's checksum with a freshly read copy before writing; a
                    // missing row or any difference throws DataPortalException.
                    CheckConcurrency();
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.UserGridSavePositionUpdate"))
                    {
                        SetParameters(ctx, cmd);
                        // Only the JSON and the key are sent, so UserID and UserGridGuid are not
                        // changed by an update.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserGridSavePositionID", UserGridSavePositionID));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, string.Format(ExceptionResources.UserGridSavePositionUpdate, UserGridGuid), this);
                        ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        Crc32 = Function.GetChecksum(FieldManager);
                    }
                }

                InvalidateCache();
            }
        }

        /// <summary>
        /// Reads each column by the matching property name under BypassPropertyChecks, so loading
        /// triggers no rules. The checksum is taken after all fields are set, so re-fetching an
        /// unchanged row gives the same value.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            using (BypassPropertyChecks)
            {
                UserGridSavePositionID = rdr.GetInt32(nameof(UserGridSavePosition.UserGridSavePositionID));
                UserGridGuid = rdr.GetGuid(nameof(UserGridSavePosition.UserGridGuid));
                UserID = rdr.GetInt32(nameof(UserGridSavePosition.UserID));
                GridConfigurationsJson = rdr.GetString(nameof(UserGridSavePosition.GridConfigurationsJson));
                CreatedDate = Function.ToLocalTime(rdr.GetDateTime(nameof(UserGridSavePosition.CreatedDate)));
                ModifiedDate = Function.ToLocalTime(rdr.GetDateTime(nameof(UserGridSavePosition.ModifiedDate)));
                Crc32 = Function.GetChecksum(FieldManager);
            }
        }
        /// <summary>
        /// Parameters shared by insert and update: the JSON input and the ModifiedDate output that
        /// both callers read back after execution.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_GridConfigurationsJson", GridConfigurationsJson));
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            }
        }

        private void CheckInsert()
        {
            var userGridSavePositions = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.UserGridSavePositionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", UserID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserGridGuid", UserGridGuid));
                    // ExecuteScalar returns null when the procedure yields no rows, so any
                    // non-null result means a saved position already exists for this pair.
                    userGridSavePositions = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
                }
            }
            if (userGridSavePositions) throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckConcurrency()
        {
            UserGridSavePosition tmpUserGridSavePosition = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.UserGridSavePositionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserGridSavePositionID", UserGridSavePositionID));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            tmpUserGridSavePosition = new UserGridSavePosition(rdr);
                        }
                    }
                }
            }
            if (object.Equals(tmpUserGridSavePosition, null)) throw new DataPortalException(string.Format(StringResources.EntityNotExist, "UserGridSavePosition"), this);
            // Example: another session saves new JSON for this row after it was loaded; the fresh
            // copy's checksum then differs from the held Crc32 and ConcurrencyException is thrown.
            if (ReadProperty(Crc32Property).Equals(tmpUserGridSavePosition.Crc32).Equals(false)) throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "UserGridSavePosition"), this);
        }
        
        /// <summary>
        /// Clears both cache entries for this UserID and grid GUID, the one Get reads and an Info
        /// variant, so cached copies do not outlive a write.
        /// </summary>
        private void InvalidateCache()
        {
            DataPortalCache.Invalidate(CacheKeyResources.UserGridSavePosition_UserID_UserGridGuid, UserID, UserGridGuid);
            DataPortalCache.Invalidate(CacheKeyResources.UserGridSavePosition_Info_UserID_UserGridGuid, UserID, UserGridGuid);
        }
        #endregion
    }
}

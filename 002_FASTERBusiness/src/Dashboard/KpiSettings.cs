/*
 * Represents one user's individual setting for a dashboard KPI as a CSLA business object, read and
 * written through Dashboard stored procedures keyed by a user ID and KpiIndividualSettingsID.
 * UserID comes from the current user on creation and from the row on fetch. Fetching by ID passes
 * the current user's ID, while insert, update, delete and the concurrency checks use the UserID
 * stored in the object. KpiID and KpiSetting are loaded from the row but never written back; only
 * the keys, Value and Type go to insert and update. A checksum kept in Crc32 is compared with a
 * freshly loaded copy before each update or delete.
 */
using System;
using Csla;
using System.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Dashboard
{
     [Serializable]
    public class KpiSettings : BusinessBase<KpiSettings>
    {
         #region " Property "

        /// <summary>
        /// Read-only. It is set from the current user by both create methods and from the row by
        /// Fetch, then sent as part of the key on insert, update and delete.
        /// </summary>
        private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
        }

        private static readonly PropertyInfo<int> KpiIndividualSettingsIDProperty = RegisterProperty<int>(c => c.KpiIndividualSettingsID);
        public int KpiIndividualSettingsID 
        {
            get { return GetProperty(KpiIndividualSettingsIDProperty); }
            set { SetProperty(KpiIndividualSettingsIDProperty, value); }
        }

        /// <summary>
        /// KpiID and KpiSetting have no setter and are left out of SetParameters, so changes to
        /// them are never saved.
        /// </summary>
        private static readonly PropertyInfo<int> KpiIDProperty = RegisterProperty<int>(c => c.KpiID);
        public int KpiID
        {
            get { return GetProperty(KpiIDProperty); }
        }


        private static readonly PropertyInfo<String> KpiSettingProperty = RegisterProperty<String>(c => c.KpiSetting);
        public String KpiSetting
        {
            get { return GetProperty(KpiSettingProperty); }
        }

        private static readonly PropertyInfo<String> ValueProperty = RegisterProperty<String>(c => c.Value);
        public String Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        private static readonly PropertyInfo<String> TypeProperty = RegisterProperty<String>(c => c.Type);
        public String Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// Checksum of the field values from the last load, insert or update; it has no public
        /// setter and is the baseline both CheckConcurrency overloads compare against.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); } 
        }

         #endregion

         #region " Constructor "

         private KpiSettings() { /* require use of factory methods */ }

         /// <summary>
         /// Builds a persisted instance from the reader's current row; MarkOld makes a later save
         /// take the update path. The concurrency checks use it to get the database copy.
         /// </summary>
         internal KpiSettings(NullableDataReader dr)
         {
             MarkOld();
             Fetch(dr);
         }

         /// <summary>
         /// Child variant of the reader constructor, for items that are saved through a parent
         /// rather than their own Save.
         /// </summary>
         internal KpiSettings(NullableDataReader dr, bool isChild)
         {
             MarkOld();
             if (isChild.Equals(true))
                 MarkAsChild();
             Fetch(dr);
         }

         #endregion

         #region " Authorization Rules "

         /// <summary>
         /// Each of these four checks returns true unconditionally, so the SecurityException
         /// branches in Get and Save are not reached as written.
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

         public static bool CanDeleteObject()
         {
             return true;
         }

         #endregion

         #region " Factory Methods "

         public static KpiSettings NewKpiSettings()
         {
             return DataPortal.Create<KpiSettings>();
         }

         public static KpiSettings NewChildKpiSettings()
         {
             return DataPortal.CreateChild<KpiSettings>();
         }

         /// <summary>
         /// Takes only KpiIndividualSettingsID; DataPortal_Fetch adds the current user's ID to the
         /// lookup.
         /// </summary>
         public static KpiSettings Get(int kpiIndividualSettingsID)
         {
             if (!CanGetObject()) 
                 throw new SecurityException(
                     String.Format(ExceptionResources.ObjectViewNotAllowed, "KpiSettings"));
             return DataPortal.Fetch<KpiSettings>(kpiIndividualSettingsID); 
         }

         /// <summary>
         /// Delete, add and edit checks run in that order, and the edit check applies to every
         /// save. Callers should keep the instance returned by base.Save.
         /// </summary>
         public KpiSettings Save()
         {
             if (IsDeleted && !CanDeleteObject()) 
                 throw new SecurityException(
                     String.Format(ExceptionResources.ObjectDeleteNotAllowed, "KpiSettings"));
             if (IsNew && !CanAddObject())
                 throw new SecurityException(
                     String.Format(ExceptionResources.ObjectAddNotAllowed, "KpiSettings"));
             if (!CanEditObject())
                 throw new SecurityException(
                     String.Format(ExceptionResources.ObjectUpdateNotAllowed, "KpiSettings"));
             return base.Save();
         }

         #endregion

         #region " DataAccess "

         /// <summary>
         /// Runs locally and stamps the new object with the current user's ID before checking
         /// rules, so a later insert and its existence check use that user.
         /// </summary>
         [RunLocal]
         protected override void DataPortal_Create()
         {
             LoadProperty(UserIDProperty, Function.GetCurrentUserID());
             CheckObjectRules();
         }

         /// <summary>
         /// Child-creation counterpart: sets UserID the same way, then calls the base class's
         /// DataPortal_Create rather than this class's override.
         /// </summary>
         protected override void Child_Create()
         {
             LoadProperty(UserIDProperty, Function.GetCurrentUserID());
             base.DataPortal_Create(); 
         }

         /// <summary>
         /// Looks up the row for the current user and the given ID and reads only the first row; no
         /// row throws DataPortalException with the KpiSettingsGet message.
         /// </summary>
         private void DataPortal_Fetch(int kpiIndividualSettingsID)
         {
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiIndividualSettingsID", kpiIndividualSettingsID));
                     using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                     {
                         if (dr.Read())
                         {
                             Fetch(dr);
                         }
                         else
                             throw new DataPortalException(ExceptionResources.KpiSettingsGet, this);
                     }
                 }
             }
         }

         /// <summary>
         /// The Setting column maps to KpiSetting, while the other columns match their property
         /// names. The checksum is taken last, after all six values are in the field manager.
         /// </summary>
         private void Fetch(NullableDataReader dr)
         {
             LoadProperty(UserIDProperty, dr.GetInt32("UserID"));
             LoadProperty(KpiIndividualSettingsIDProperty, dr.GetInt32("KpiIndividualSettingsID"));
             LoadProperty(KpiIDProperty, dr.GetInt32("KpiID"));
             LoadProperty(KpiSettingProperty, dr.GetString("Setting"));
             LoadProperty(ValueProperty, dr.GetString("Value"));
             LoadProperty(TypeProperty, dr.GetString("Type")); 
             LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); 
         }

         /// <summary>
         /// Runs in a TransactionScope. CheckInsert throws EntityExist if a row already exists for
         /// this UserID and KpiIndividualSettingsID; then the insert runs, its affected-row count
         /// is checked, and Crc32 is refreshed from the values just written.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         protected override void DataPortal_Insert()
         {
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 CheckInsert(ReadProperty(UserIDProperty), ReadProperty(KpiIndividualSettingsIDProperty));
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsInsert"))
                 {
                     SetParameters(ctx, cmd);
                     Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.KpiSettingsNew, this);
                     LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                 }
             }
         }

         /// <summary>
         /// Shared by insert and update: sends UserID, KpiIndividualSettingsID, Value and Type,
         /// never the read-only KpiID or KpiSetting and never Crc32.
         /// </summary>
         private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
         {
             cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
             cmd.Parameters.Add(ctx.CreateParameter("@p_KpiIndividualSettingsID", ReadProperty(KpiIndividualSettingsIDProperty)));
             cmd.Parameters.Add(ctx.CreateParameter("@p_Value", ReadProperty(ValueProperty)));
             cmd.Parameters.Add(ctx.CreateParameter("@p_Type", ReadProperty(TypeProperty)));
         }

         /// <summary>
         /// The two-argument CheckConcurrency runs before the update with the object's own UserID,
         /// so a row changed or removed since loading stops the save before the update procedure
         /// runs.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         protected override void DataPortal_Update()
         {
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 CheckConcurrency(ReadProperty(UserIDProperty), ReadProperty(KpiIndividualSettingsIDProperty));
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsUpdate"))
                 {
                     SetParameters(ctx, cmd);
                     Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.KpiSettingsUpdate, this);
                     LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                 }
             }
         }

         /// <summary>
         /// Passes only the ID; DataPortal_Delete takes UserID from this object.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         protected override void DataPortal_DeleteSelf()
         {
             DataPortal_Delete(ReadProperty(KpiIndividualSettingsIDProperty)); 
         }

         /// <summary>
         /// Used when a parent removes a child; reaches DataPortal_Delete by a direct method call,
         /// so its Transactional attribute is not involved in this call.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         private void Child_DeleteSelf()
         {
             DataPortal_Delete(ReadProperty(KpiIndividualSettingsIDProperty)); 
         }

         /// <summary>
         /// The criteria is only the ID. Both the concurrency check and the delete procedure take
         /// UserID from this object, so an object whose UserID was never loaded looks up and
         /// deletes with the default 0.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         private void DataPortal_Delete(int criteria)
         {
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 CheckConcurrency(criteria);
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsDelete"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiIndividualSettingsID", criteria));
                     Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.KpiSettingsDelete, this); 
                 }
             }
         }

         /// <summary>
         /// Child saves reuse the root insert and update, including the existence and concurrency
         /// checks.
         /// </summary>
         private void Child_Insert()
         {
             DataPortal_Insert(); 
         }

         private void Child_Update()
         {
             DataPortal_Update(); 
         }

         /// <summary>
         /// Uses the fetch procedure as an existence test. ExecuteScalar returns null only when no
         /// row comes back, and a database null arrives as DBNull.Value, so any returned row throws
         /// EntityExist.
         /// </summary>
         private void CheckInsert(int userId, int kpiIndividualSettingsID)
         {
             bool isExist = false;
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_UserId", userId));
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiIndividualSettingsID", kpiIndividualSettingsID));
                     isExist = !Equals(cmd.ExecuteScalar(), null); 
                 }
             }

             if (isExist)
                 throw new DataPortalException(StringResources.EntityExist, this);
         }

         /// <summary>
         /// One-argument overload used by delete. It matches the two-argument version below, except
         /// that the user ID comes from this object instead of a parameter.
         /// </summary>
         private void CheckConcurrency(int kpiIndividualSettingsID)
         {
             KpiSettings obj = null;

             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiIndividualSettingsID", kpiIndividualSettingsID));
                     using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                     {
                         if (dr.Read())
                             obj = new KpiSettings(dr);
                     }
                 }
             }

             if (Equals(obj, null))
                 throw new DataPortalException(String.Format(StringResources.EntityNotExist, "KpiSettings"), this);

             if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                 throw new DataPortalException(
                     String.Format(StringResources.ConcurrencyException, "KpiSettings"), this);
         }

         /// <summary>
         /// Loads the stored row into a new instance, whose checksum is computed on load, and
         /// compares it with this object's Crc32. Example: the object loads with Type "A" and
         /// checksum X; another save changes the row, so the fresh copy's checksum differs from X
         /// and ConcurrencyException is thrown. No row at all throws EntityNotExist instead.
         /// </summary>
         private void CheckConcurrency(int userID, int kpiIndividualSettingsID)
         {
             KpiSettings obj = null;

             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiSettingsGet"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", userID));
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiIndividualSettingsID", kpiIndividualSettingsID));
                     using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                     {
                         if (dr.Read())
                             obj = new KpiSettings(dr);
                     }
                 }
             }

             if (Equals(obj, null))
                 throw new DataPortalException(String.Format(StringResources.EntityNotExist, "KpiSettings"), this);

             if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                 throw new DataPortalException(
                     String.Format(StringResources.ConcurrencyException, "KpiSettings"), this);
         }

         #endregion
    }
}

/*
 * Represents one dashboard KPI default setting, keyed by the pair KpiID and KpiSettingsID, as a
 * CSLA business object whose data access goes through stored procedures in the Dashboard schema.
 * Factory methods and Save go through the CSLA data portal to the DataPortal_* methods. When a
 * parent list saves, child instances go through the Child_* methods, which reuse the same insert,
 * update and delete code. Every load and every successful insert or update stores a checksum of
 * the field values in Crc32. Update and delete first reload the row and stop when its checksum
 * differs from the one held in memory.
 */
using System;
using Csla;
using System.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Dashboard
{
     /// <summary>
     /// Serializable so instances can be copied across the CSLA data portal.
     /// </summary>
     [Serializable]
    public class KpiDefaultSettings : BusinessBase<KpiDefaultSettings>
    {
         #region " Property "

        /// <summary>
        /// Registered managed property; together with KpiSettingsID it forms the key pair used by
        /// Get, CheckInsert, CheckConcurrency and the delete path.
        /// </summary>
        private static readonly PropertyInfo<int> KpiIDProperty = RegisterProperty<int>(c => c.KpiID);
        public int KpiID 
        {
            get { return GetProperty(KpiIDProperty); }
            set { SetProperty(KpiIDProperty, value); }
        }

        private static readonly PropertyInfo<int> KpiSettingsIDProperty = RegisterProperty<int>(c => c.KpiSettingsID);
        public int KpiSettingsID 
        {
            get { return GetProperty(KpiSettingsIDProperty); }
            set { SetProperty(KpiSettingsIDProperty, value); }
        }

        /// <summary>
        /// Value and Type are held as plain strings; nothing in this class interprets them, and
        /// they are passed unchanged to the insert and update procedures.
        /// </summary>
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
        /// Checksum of the field values taken when the object was last loaded, inserted or updated.
        /// It has no public setter and is the baseline that CheckConcurrency compares against the
        /// database copy.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); } 
        }

         #endregion

         #region " Constructor "

         private KpiDefaultSettings() { /* require use of factory methods */ }

         /// <summary>
         /// Builds an already-persisted instance from the reader's current row. MarkOld clears the
         /// new flag so a later save takes the update path rather than insert. CheckConcurrency
         /// uses this form to get the database copy.
         /// </summary>
         internal KpiDefaultSettings(NullableDataReader dr)
         {
             MarkOld();
             Fetch(dr);
         }

         /// <summary>
         /// Same as the one-argument form but can also mark the object as a child, which is how
         /// KpiDefaultSettingsList builds its items so they are saved through the Child_* methods.
         /// </summary>
         internal KpiDefaultSettings(NullableDataReader dr, bool isChild)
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

         public static KpiDefaultSettings NewKpiDefaultSettings()
         {
             return DataPortal.Create<KpiDefaultSettings>();
         }

         public static KpiDefaultSettings NewChildKpiDefaultSettings()
         {
             return DataPortal.CreateChild<KpiDefaultSettings>();
         }

         /// <summary>
         /// Fetches a single row by both keys; the Criteria object carries the pair through the
         /// data portal to DataPortal_Fetch(Criteria).
         /// </summary>
         public static KpiDefaultSettings Get(int kpiID, int kpiSettingsID)
         {
             if (!CanGetObject()) 
                 throw new SecurityException(
                     String.Format(ExceptionResources.ObjectViewNotAllowed, "KpiDefaultSettings"));
             return
                  DataPortal.Fetch<KpiDefaultSettings>(new Criteria(kpiID, kpiSettingsID));
         }

         /// <summary>
         /// Checks run in the order delete, add, then edit, and the edit check applies to every
         /// save, including new and deleted objects. base.Save returns the instance produced by the
         /// data portal, so callers should keep the returned object.
         /// </summary>
         public KpiDefaultSettings Save()
         {
             if (IsDeleted && !CanDeleteObject()) 
                 throw new SecurityException(
                     String.Format(ExceptionResources.ObjectDeleteNotAllowed, "KpiDefaultSettings"));
             if (IsNew && !CanAddObject())
                 throw new SecurityException(
                     String.Format(ExceptionResources.ObjectAddNotAllowed, "KpiDefaultSettings"));
             if (!CanEditObject())
                 throw new SecurityException(
                     String.Format(ExceptionResources.ObjectUpdateNotAllowed, "KpiDefaultSettings"));
             return base.Save();
         }

         /// <summary>
         /// Serializable so the key pair can travel through the data portal; both values are
         /// read-only after construction.
         /// </summary>
         [Serializable]
         private class Criteria
         {
             private readonly int _kpiID;
             public int KpiID { get { return _kpiID; } }
             private readonly int _kpiSettingsID;
             public int KpiSettingsID { get { return _kpiSettingsID; } }

             public Criteria(int kpiID, int kpiSettingsID)
             {
                 _kpiID = kpiID;
                 _kpiSettingsID = kpiSettingsID;
             }
         }

         #endregion

         #region " DataAccess "

         /// <summary>
         /// RunLocal keeps creation on the calling side with no database call; only the object
         /// rules are checked, and every property keeps its default.
         /// </summary>
         [RunLocal]
         protected override void DataPortal_Create()
         {
             CheckObjectRules();
         }

         /// <summary>
         /// Reads only the first row returned for the key pair; an empty result throws
         /// DataPortalException instead of leaving an empty object.
         /// </summary>
         private void DataPortal_Fetch(Criteria criteria)
         {
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiID", criteria.KpiID));
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiSettingsID", criteria.KpiSettingsID));
                     using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                     {
                         if (dr.Read())
                         {
                             Fetch(dr);
                         }
                         else
                             throw new DataPortalException(ExceptionResources.KpiDefaultSettingsGet, this);
                     }
                 }
             }
         }


         /// <summary>
         /// Copies the KpiID, KpiSettingsID, Value and Type columns into the fields with
         /// LoadProperty. The checksum is taken last, once those four values are in the field
         /// manager.
         /// </summary>
         private void Fetch(NullableDataReader dr)
         {
             LoadProperty(KpiIDProperty, dr.GetInt32("KpiID"));
             LoadProperty(KpiSettingsIDProperty, dr.GetInt32("KpiSettingsID"));
             LoadProperty(ValueProperty, dr.GetString("Value"));
             LoadProperty(TypeProperty, dr.GetString("Type")); 
             LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); 
         }

         /// <summary>
         /// Runs in a TransactionScope. CheckInsert throws first if a row with the same key pair
         /// already exists; then the insert procedure runs, and its affected-row count goes to
         /// Function.CheckRowsAffected with the insert error message. Crc32 is refreshed afterwards
         /// so that a following update of this instance compares against the values just written.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         protected override void DataPortal_Insert()
         {
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 CheckInsert(ReadProperty(KpiIDProperty), ReadProperty(KpiSettingsIDProperty));
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsInsert"))
                 {
                     SetParameters(ctx, cmd);
                     Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.KpiDefaultSettingsNew, this);
                     LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                 }
             }
         }

         /// <summary>
         /// Shared by insert and update: sends the two keys plus Value and Type. Crc32 is never
         /// sent and exists only in memory.
         /// </summary>
         private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
         {
             cmd.Parameters.Add(ctx.CreateParameter("@p_KpiID", ReadProperty(KpiIDProperty)));
             cmd.Parameters.Add(ctx.CreateParameter("@p_KpiSettingsID", ReadProperty(KpiSettingsIDProperty)));
             cmd.Parameters.Add(ctx.CreateParameter("@p_Value", ReadProperty(ValueProperty)));
             cmd.Parameters.Add(ctx.CreateParameter("@p_Type", ReadProperty(TypeProperty)));
         }

         /// <summary>
         /// CheckConcurrency runs before the update, so a row changed or removed since this object
         /// loaded stops the save. Example: the object loads with Value "5" and checksum A; another
         /// save changes the row to "7", so the reloaded copy's checksum differs from A and
         /// ConcurrencyException is thrown before the update procedure runs.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         protected override void DataPortal_Update()
         {
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 CheckConcurrency(ReadProperty(KpiIDProperty), ReadProperty(KpiSettingsIDProperty));
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsUpdate"))
                 {
                     SetParameters(ctx, cmd);
                     Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.KpiDefaultSettingsUpdate, this);
                     LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                 }
             }
         }

         /// <summary>
         /// Deletes by the object's own keys, wrapped in a Criteria so root and child deletes share
         /// DataPortal_Delete.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         protected override void DataPortal_DeleteSelf()
         {
             DataPortal_Delete(new Criteria(ReadProperty(KpiIDProperty), ReadProperty(KpiSettingsIDProperty))); 
         }

         /// <summary>
         /// Invoked when a parent list saves a removed child. DataPortal_Delete is reached by a
         /// direct method call here, so its Transactional attribute is not involved in this call.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         private void Child_DeleteSelf()
         {
             DataPortal_Delete(new Criteria(ReadProperty(KpiIDProperty), ReadProperty(KpiSettingsIDProperty))); 
         }

         /// <summary>
         /// Reloads the row and compares checksums before deleting, so an object whose row was
         /// changed elsewhere is not deleted from stale data. A missing row throws EntityNotExist.
         /// </summary>
         [Transactional(TransactionalTypes.TransactionScope)]
         private void DataPortal_Delete(Criteria criteria)
         {
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 CheckConcurrency(criteria.KpiID, criteria.KpiSettingsID);
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsDelete"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiID", criteria.KpiID));
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiSettingsID", criteria.KpiSettingsID));
                     Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.KpiDefaultSettingsDelete, this); 
                 }
             }
         }

         /// <summary>
         /// Child save paths call the root insert and update directly, including their existence
         /// and concurrency checks.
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
         /// Uses the fetch procedure as an existence test. ExecuteScalar returns the first column
         /// of the first row, or null when no row comes back; a database null there arrives as
         /// DBNull.Value, which is not null. Any returned row therefore counts as existing and
         /// throws EntityExist.
         /// </summary>
         private void CheckInsert(int kpiID, int kpiSettingsID)
         {
             bool isExist = false;
             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiID", kpiID));
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiSettingsID", kpiSettingsID));
                     isExist = !Equals(cmd.ExecuteScalar(), null); 
                 }
             }

             if (isExist)
                 throw new DataPortalException(StringResources.EntityExist, this);
         }

         /// <summary>
         /// Builds a fresh instance from the stored row through the reader constructor, which
         /// computes its own checksum, and compares that with this object's Crc32. Throws
         /// EntityNotExist when no row comes back and ConcurrencyException when the checksums
         /// differ.
         /// </summary>
         private void CheckConcurrency(int kpiID, int kpiSettingsID)
         {
             KpiDefaultSettings obj = null;

             using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
             {
                 using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                 {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiID", kpiID));
                     cmd.Parameters.Add(ctx.CreateParameter("@p_KpiSettingsID", kpiSettingsID));
                     using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                     {
                         if (dr.Read())
                             obj = new KpiDefaultSettings(dr);
                     }
                 }
             }

             if (Equals(obj, null))
                 throw new DataPortalException(String.Format(StringResources.EntityNotExist, "KpiDefaultSettings"), this);

             if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                 throw new DataPortalException(
                     String.Format(StringResources.ConcurrencyException, "KpiDefaultSettings"), this);
         }

         #endregion
    }
}

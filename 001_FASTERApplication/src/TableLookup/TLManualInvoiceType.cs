/*
 * Editable lookup record for a manual invoice type that loads, inserts, updates and deletes one
 * row through faster.* stored procedures via CSLA's data portal. Factory methods and Save run the
 * static Can* checks, then hand off to DataPortal, which calls the matching DataPortal_ method.
 * Every load or write ends by storing the description as OriginalManualInvoiceTypeDesc and
 * recomputing Crc32 from the field manager. Updates and deletes compare that Crc32 with one taken
 * from a fresh read of the same row, and inserts and changed-description updates first query for
 * an existing row with the same description.
 */
#region Using Directives

using System;
using System.Security;

using Csla;
using Csla.Serialization;
using Csla.Serialization.Mobile;
using Csla.Validation;
using Csla.Properties;
using Csla.Rules;

using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

using FASTER.Application.Security;
#endregion

namespace FASTER.Application.TableLookup
{
        [Serializable]
        public class TLManualInvoiceType : BusinessBase<TLManualInvoiceType>
    {
#region Method

        /// <summary>
        /// Read-only property metadata: the ID is never set by callers, only loaded by Fetch or
        /// from the insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> ManualInvoiceTypeIDProperty = RegisterProperty<int>(c => c.ManualInvoiceTypeID);


        public int ManualInvoiceTypeID
        {
            get { return GetProperty(ManualInvoiceTypeIDProperty); }
        }


        private static readonly PropertyInfo<string> ManualInvoiceTypeDescProperty = RegisterProperty<string>(c => c.ManualInvoiceTypeDesc);


        public string ManualInvoiceTypeDesc
        {
            get { return GetProperty(ManualInvoiceTypeDescProperty); }
            // SetProperty goes through CSLA's change tracking and rules, unlike the LoadProperty
            // calls used in data access.
            set { SetProperty(ManualInvoiceTypeDescProperty, value); }
        }


        private static readonly PropertyInfo<string> SpecialUseProperty = RegisterProperty<string>(c => c.SpecialUse);


        public string SpecialUse
        {
            get { return GetProperty(SpecialUseProperty); }
            set { SetProperty(SpecialUseProperty, value); }
        }


        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);


        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Description as last read or saved; CheckUpdate compares against it to decide whether the
        /// duplicate-description query is needed, and fetch, insert and update refresh it.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalManualInvoiceTypeDescProperty = RegisterProperty<string>(c => c.OriginalManualInvoiceTypeDesc);



        public string OriginalManualInvoiceTypeDesc
        {
            get { return GetProperty(OriginalManualInvoiceTypeDescProperty); }
        }

        /// <summary>
        /// Checksum of the fields as last loaded or saved; CheckConcurrency compares it with the
        /// value computed from a fresh read of the same row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);


        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Private so callers go through NewTLManualInvoiceType or Get, leaving instantiation to
        /// DataPortal.
        /// </summary>
        private TLManualInvoiceType()
        {
            /* Require use of factory method */
        }

        /// <summary>
        /// Builds an instance from a row the caller has already positioned the reader on; MarkOld
        /// flags it as existing so a later Save updates rather than inserts. CheckConcurrency uses
        /// this to get a checksum for the stored row.
        /// </summary>
        internal TLManualInvoiceType(Csla.Data.SafeDataReader rdr)
        {
            MarkOld();
            this.Fetch(rdr);
        }


#endregion

#region Authorization Rules

        /// <summary>
        /// Each Can* method returns true, so the security checks in the factory methods and Save
        /// never throw as the code stands.
        /// </summary>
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

#region Factory Methods

        /// <summary>
        /// DataPortal.Create ends in DataPortal_Create, which is marked RunLocal.
        /// </summary>
        public static TLManualInvoiceType NewTLManualInvoiceType()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "TLManualInvoiceType"));

            return DataPortal.Create<TLManualInvoiceType>();
        }


        /// <summary>
        /// A missing ID surfaces as the DataPortalException thrown in DataPortal_Fetch.
        /// </summary>
        public static TLManualInvoiceType Get(int manualInvoiceTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLManualInvoiceType"));

            return DataPortal.Fetch<TLManualInvoiceType>(manualInvoiceTypeID);
        }

        /// <summary>
        /// Checks run in order: delete permission for deleted objects, add permission for new ones,
        /// then edit permission on every save, including inserts and deletes; base.Save then
        /// dispatches to insert, update or delete.
        /// </summary>
        public TLManualInvoiceType Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "TLManualInvoiceType"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(String.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "TLManualInvoiceType"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(String.Format(FASTER.Application.Common.ExceptionResources.ObjectUpdateNotAllowed, "TLManualInvoiceType"));

            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side; CheckObjectRules evaluates validation rules
        /// so a new object starts with its broken-rule state.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }



#endregion

#region Data Access

        /// <summary>
        /// Reads by ID; when no row comes back a DataPortalException is thrown, so callers never
        /// receive an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLManualInvoiceTypeGet"))
                {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceTypeID", criteria));
                using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    if (dr.Read())
                        this.Fetch(dr);
                    else
                        throw new Csla.DataPortalException(FASTER.Application.Common.ExceptionResources.TLManualInvoiceTypeGet, this);
                }
        }

      /// <summary>
      /// Shared by DataPortal_Fetch and the reader constructor, so both paths set the original
      /// description and checksum the same way.
      /// </summary>
      private void Fetch(Csla.Data.SafeDataReader dr)
       {		
            LoadProperty(ManualInvoiceTypeIDProperty, dr.GetInt32("ManualInvoiceTypeID"));
            LoadProperty(ManualInvoiceTypeDescProperty, dr.GetString("ManualInvoiceTypeDesc"));
            LoadProperty(SpecialUseProperty, dr.GetString("SpecialUse"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Copies the just-loaded description so CheckUpdate can later tell whether it changed.
            LoadProperty(OriginalManualInvoiceTypeDescProperty, ReadProperty(ManualInvoiceTypeDescProperty));

            // Computed after every other field is loaded, so it is taken from the row as read.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
       }


        /// <summary>
        /// The duplicate check, the insert and the ID read-back all run inside one
        /// TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
              {
                // Throws if a row with this description already exists, before any write happens.
                CheckInsert(ReadProperty(ManualInvoiceTypeDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLManualInvoiceTypeInsert"))
                {
                        SetParameters(ctx, cmd);
                        // Output parameter receives the new key, which is read back after
                        // execution into ManualInvoiceTypeID.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_ManualInvoiceTypeID", DbType.Int32));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, FASTER.Application.Common.ExceptionResources.TLManualInvoiceTypeNew, this);

                        LoadProperty(ManualInvoiceTypeIDProperty, (int)cmd.Parameters["@p_ManualInvoiceTypeID"].Value);
                        LoadProperty(OriginalManualInvoiceTypeDescProperty, ReadProperty(ManualInvoiceTypeDescProperty));
                        // Recomputed so a later update's concurrency check compares against the
                        // state just saved.
                        LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                    }
                }
        }

        /// <summary>
        /// Adds the three editable fields; insert and update each add the ID parameter themselves,
        /// as output for insert and input for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceTypeDesc", ReadProperty(ManualInvoiceTypeDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse", ReadProperty(SpecialUseProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
              { 
                // Order matters: duplicate check first, then the concurrency check against the
                // stored row, then the write, all before any data changes.
                CheckUpdate(ReadProperty(ManualInvoiceTypeDescProperty));
                CheckConcurrency(ReadProperty(ManualInvoiceTypeIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLManualInvoiceTypeUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceTypeID", ReadProperty(ManualInvoiceTypeIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, FASTER.Application.Common.ExceptionResources.TLManualInvoiceTypeUpdate, this); 
                    // Resetting the original description and checksum lets the same instance be
                    // saved again without a false duplicate or concurrency error.
                    LoadProperty(OriginalManualInvoiceTypeDescProperty, ReadProperty(ManualInvoiceTypeDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
               }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by this object's own ID through the same path as the criteria delete.
            DataPortal_Delete(ReadProperty(ManualInvoiceTypeIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
             using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
               { 
                // Uses this instance's Crc32; a missing row or a mismatch throws before anything
                // is deleted.
                CheckConcurrency(criteria);

                // Refuses deletion when GetForeignKeyCount reports any references to this ID under
                // the ManualInvoiceTypeID column name.
                if (ForeignKeyInfoList.GetForeignKeyCount("ManualInvoiceTypeID", criteria) > 0)
                {
                    throw new Csla.DataPortalException(FASTER.Application.Common.ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLManualInvoiceTypeDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceTypeID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, FASTER.Application.Common.ExceptionResources.TLManualInvoiceTypeDelete, this);
                }
               }
        }

        
#endregion

#region Common

        /// <summary>
        /// Calls the Get procedure with only a description parameter and treats any result as an
        /// existing record, throwing EntityExist.
        /// </summary>
        private void CheckInsert(string manualInvoiceTypeDesc)
        {
            bool recordFound = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLManualInvoiceTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceTypeDesc", manualInvoiceTypeDesc));

                    // ExecuteScalar returns null when the result set has no rows, so null means
                    // the description is not yet used.
                    recordFound = !object.Equals(cmd.ExecuteScalar(), null);
                }

                 if (recordFound)
                     throw new Csla.DataPortalException(FASTER.Application.Common.StringResources.EntityExist, this);
        }

        /// <summary>
        /// Skips the duplicate query when Function.GetChangeState reports NoChange between the
        /// original and current description; otherwise applies the same check as an insert.
        /// </summary>
        private void CheckUpdate(string manualInvoiceTypeDesc)
        {
            if (Function.GetChangeState(ReadProperty(OriginalManualInvoiceTypeDescProperty), manualInvoiceTypeDesc) == ChangeState.NoChange)
                return;

            CheckInsert(manualInvoiceTypeDesc);
        }

        /// <summary>
        /// Loads a second instance for the ID through the reader constructor, whose Fetch computes
        /// its Crc32, and compares that with this instance's Crc32.
        /// </summary>
        private void CheckConcurrency(int manualInvoiceTypeID)
        {
            TLManualInvoiceType obj = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLManualInvoiceTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceTypeID", manualInvoiceTypeID));

                    using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            obj = new TLManualInvoiceType(dr);
                    }
                }

                // No matching row means the record no longer exists, so the operation stops with
                // EntityNotExist.
                if (object.Equals(obj, null))
                    throw new Csla.DataPortalException(string.Format(FASTER.Application.Common.StringResources.EntityNotExist, "TLManualInvoiceType"), this);

                // Any difference means the stored row no longer matches what this instance last
                // loaded or saved.
                if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                    throw new Csla.DataPortalException(string.Format(FASTER.Application.Common.StringResources.ConcurrencyException, "TLManualInvoiceType"), this);
        }
        
#endregion
    }
}

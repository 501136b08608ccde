/*
 * Defines an editable tire lookup record that is created, loaded, inserted, updated and deleted
 * through the CSLA data portal, with each database operation going through one of four
 * `faster.TLTire*` stored procedures. Loading a row, and each insert or update, records the saved
 * tire name in `OriginalTire` and stores a checksum of the loaded fields in `Crc32`. Before
 * writing, update and delete re-read the stored row and compare checksums to detect concurrent
 * changes. Insert and update first look the name up in the database and refuse to save a
 * duplicate.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Principal;
using Csla;
using Csla.Serialization;
using System.Data;
using Csla.Data;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLTire : BusinessBase<TLTire>
    {
        #region Business Methods

        #region Property Definitions

        private static readonly PropertyInfo<int> TireIDProperty
            = RegisterProperty<int>(typeof(TLTire), new PropertyInfo<int>("TireID", "Tire ID"));
        public int TireID
        {
            get { return this.GetProperty(TireIDProperty); }
        }

        private static readonly PropertyInfo<string> TireProperty
            = RegisterProperty<string>(typeof(TLTire), new PropertyInfo<string>("Tire", "Tire"));
        public string Tire
        {
            get { return GetProperty(TireProperty); }
            set { SetProperty(TireProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty
            = RegisterProperty<bool>(typeof(TLTire), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return this.GetProperty(IsObsoleteProperty); }
            set { this.SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Holds the tire name as last loaded or saved, so `CheckUpdate` can tell whether the name
        /// changed; it has no setter and is set only through `LoadProperty`.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalTireProperty
            = RegisterProperty<string>(typeof(TLTire), new PropertyInfo<string>("OriginalTire", "Original Tire"));
        public string OriginalTire
        {
            get { return GetProperty(OriginalTireProperty); }
        }

        /// <summary>
        /// The checksum is taken from the field manager whenever the object is loaded or saved;
        /// `CheckConcurrency` compares it with a freshly read copy of the stored row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property
            = RegisterProperty<uint>(typeof(TLTire), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return this.GetProperty(Crc32Property); }
        }

        #endregion Property Definitions

        /// <summary>
        /// The database key identifies the object, so two instances loaded from the same row share
        /// an identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return this.ReadProperty(TireIDProperty);
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // A tire name is mandatory and may be at most 60 characters; breaking either rule
            // leaves the object invalid.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(TireProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(TireProperty, 60));
        }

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

        /// <summary>
        /// `DataPortal.Create` leads to `DataPortal_Create` below; nothing is read from the
        /// database.
        /// </summary>
        public static TLTire NewTLTire()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, "TLTire"));

            return DataPortal.Create<TLTire>();
        }

        /// <summary>
        /// The data portal routes the int criteria to `DataPortal_Fetch(int)`, which throws when no
        /// row has this ID.
        /// </summary>
        public static TLTire Get(int tireID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLTire"));

            return DataPortal.Fetch<TLTire>(tireID);
        }

        /// <summary>
        /// Marking the attribute as an error makes any call to this method fail to compile, so
        /// deletion must go through `Delete_Self()` and `Save()`.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int tireID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectDeleteNotAllowed, "TLTire"));

            DataPortal.Delete<TLTire>(new SingleCriteria<TLTire, int>(tireID));
        }

        /// <summary>
        /// The checks run as one else-if chain, and each condition is false when its permission
        /// holds, so the chain falls through and the edit check is reached on every save.
        /// `base.Save()` then dispatches to insert, update or delete-self according to `IsNew` and
        /// `IsDeleted`.
        /// </summary>
        public new TLTire Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectDeleteNotAllowed, "TLTire"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(String.Format(Common.ExceptionResources.ObjectAddNotAllowed, "TLTire"));
            else if (!CanEditObject())
                throw new SecurityException(String.Format(Common.ExceptionResources.ObjectUpdateNotAllowed, "TLTire"));

            return base.Save();
        }

        /// <summary>
        /// `RunLocal` keeps creation on the calling side. `CheckObjectRules` runs the rules at
        /// once, so a new object's validity reflects its empty name before any edit.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            this.CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireGet"))
                {
                    // Parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TireID", criteria));

                    // Call Stored Procedure.
                    using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; an empty result raises `TLTireGet` instead
                        // of returning a blank object.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                            throw new DataPortalException(Common.ExceptionResources.TLTireGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the fetch path and by the private reader constructor used for concurrency
        /// checks. Both build `OriginalTire` and `Crc32` from the row in the same way.
        /// </summary>
        private void Fetch(Common.NullableDataReader dr)
        {
            this.LoadProperty(TireIDProperty, dr.GetInt32("TireID"));
            this.LoadProperty(TireProperty, dr.GetString("Tire"));
            this.LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Copying the name after it is loaded gives the baseline that `CheckUpdate` compares
            // against.
            this.LoadProperty(OriginalTireProperty, this.ReadProperty(TireProperty));
            // The checksum is loaded last so that it is computed after all other fields have been
            // filled.
            this.LoadProperty(Crc32Property, Common.Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Runs inside a transaction scope, so the duplicate check and the insert commit or roll
        /// back together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // A name that already exists throws before the insert procedure is called.
                this.CheckInsert(this.ReadProperty(TireProperty));

                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireInsert"))
                {
                    // Parameters.
                    SetParameters(ctx, cmd);
                    // The procedure returns the new key through this output parameter.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TireID", DbType.Int32));

                    // Call Stored Procedure.
                    Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, Common.ExceptionResources.TLTireNew, this);
                    // `LoadProperty` stores the key without running rules, which fits because the
                    // key has no setter.
                    this.LoadProperty(TireIDProperty, (int)cmd.Parameters["@p_TireID"].Value);
                    // Resetting the baseline and checksum after the insert makes a later update
                    // compare against what was just saved.
                    this.LoadProperty(OriginalTireProperty, this.ReadProperty(TireProperty));
                    this.LoadProperty(Crc32Property, Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Insert and update pass the same name and obsolete flag; each caller adds the ID
        /// parameter that suits it.
        /// </summary>
        private void SetParameters(Common.ZennotiaConnectionManager ctx, Common.CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Tire", this.ReadProperty(TireProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Runs inside a transaction scope; the concurrency check, the duplicate check and the
        /// update run in that order before the write.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
           
            Common.Logger.Info("Tire DataPortal_Update");
    
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Throws when the row has been deleted, or when its checksum no longer matches the
                // one held by this object.
                this.CheckConcurrency(this.ReadProperty(TireIDProperty));
                // `CheckUpdate` skips the duplicate lookup when the name equals `OriginalTire`,
                // because otherwise the record's own row would count as a duplicate. For example,
                // with original "A" and current "A" it returns at once, but with current "B" it
                // calls `CheckInsert("B")`.
                this.CheckUpdate(this.ReadProperty(TireProperty));

                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireUpdate"))
                {
                    // Parameters.
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TireID", this.ReadProperty(TireIDProperty)));

                    // Call Stored Procedure.
                    Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, Common.ExceptionResources.TLTireUpdate, this);
                    // After a successful update the new name becomes the baseline and the checksum
                    // is recomputed for the next save.
                    this.LoadProperty(OriginalTireProperty, this.ReadProperty(TireProperty));
                    this.LoadProperty(Crc32Property, Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Reached from `Save()` on a deleted object; it passes the object's own ID to the
        /// criteria-based delete below.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Common.Logger.Info("Tire DataPortal_Delete");
            this.DataPortal_Delete(this.ReadProperty(TireIDProperty));
        }

        /// <summary>
        /// Checks concurrency first, then refuses to delete while other records refer to this
        /// `TireID`, and only then calls the delete procedure.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                this.CheckConcurrency(criteria);

                // A count above zero from the foreign key lookup means the tire is still
                // referenced, so the delete stops with `DatabaseForeignKeyError`.
                if (Security.ForeignKeyInfoList.GetForeignKeyCount("TireID", criteria) > 0)
                    throw new DataPortalException(Common.ExceptionResources.DatabaseForeignKeyError, this);

                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireDelete"))
                {
                    // Parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TireID", criteria));

                    // Call Stored Procedure.
                    Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, Common.ExceptionResources.TLTireDelete, this);
                }
            }
        }

        // This method checks if the Insert statement will fail.
        private void CheckInsert(string tire)
        {
            bool isTireExist = false;

            // Check for duplicate
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Looks the tire up by name. Any non-null scalar means a row with that name
                // exists.
                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireGet"))
                {
                    // Parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Tire", tire));

                    // Call Stored Procedure.
                    isTireExist = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            // The duplicate is reported as `EntityExist` before any insert or update is attempted.
            if (isTireExist)
                throw new DataPortalException(Common.StringResources.EntityExist, this);
        }

        // This method checks if the Update statement will fail.
        private void CheckUpdate(string tire)
        {
            // No changes
            if (tire.Equals(this.ReadProperty(OriginalTireProperty)))
                return;
            else
                this.CheckInsert(tire);
        }

        // Retrieve the record for concurrency check
        private void CheckConcurrency(int tireID)
        {
            // Builds a second instance from the stored row; its checksum is computed by the same
            // `Fetch` code that set this object's checksum.
            TLTire tempObject = null;

            // Try to retrieve the stored record
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireGet"))
                {
                    // Parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TireID", tireID));

                    // Call Stored Procedure.
                    using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // When no row is read, `tempObject` stays null, and the check below
                        // reports `EntityNotExist`.
                        if (dr.Read())
                        {
                            tempObject = new TLTire(dr);
                        }
                    }
                }
            }

            // A missing row and a changed row are reported as separate errors; any difference
            // between the two checksums counts as a concurrent change.
            if (Equals(tempObject, null))
                throw new DataPortalException(
                    String.Format(Common.StringResources.EntityNotExist, "TLTire"), this);
            else if (!this.ReadProperty(Crc32Property).Equals(tempObject.Crc32))
                throw new DataPortalException(
                    String.Format(Common.StringResources.ConcurrencyException, "TLTire"), this);
        }

        /// <summary>
        /// Keeps construction private so that outside code goes through the factory methods and the
        /// data portal.
        /// </summary>
        private TLTire() { /* Require use of factory methods */ }

        /// <summary>
        /// `MarkOld` flags the instance as existing data, and `Fetch` then loads the row the reader
        /// is already positioned on.
        /// </summary>
        private TLTire(Common.NullableDataReader dr) { this.MarkOld(); Fetch(dr); }

        #endregion Business Methods
    }
}

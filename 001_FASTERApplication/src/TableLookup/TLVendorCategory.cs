/*
 * Editable vendor category record built on CSLA's BusinessBase. Static factories check permissions
 * and hand off to the DataPortal, which calls the DataPortal_ methods to read, insert, update or
 * delete the row through stored procedures. Every load or save stores the name as loaded in
 * OriginalVendorCategory and a checksum of the fields in Crc32. Before an update or delete,
 * CheckConcurrency rereads the row and compares checksums. Inserts and renamed updates call
 * CheckInsert to reject a name that already exists, and deletes are refused while
 * GetForeignKeyCount reports references to the ID.
 */
using System;
using System.Text;
using System.Data;
using Csla;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    #region TLVendorCategory
    [Serializable()]
    public class TLVendorCategory : BusinessBase<TLVendorCategory>
    {
        private TLVendorCategory() { }
        /// <summary>
        /// Builds a copy of an existing row from a reader. MarkOld flags it as not new, and
        /// CheckConcurrency uses this constructor to load the database's current version for
        /// comparison.
        /// </summary>
        private TLVendorCategory(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        #region Properties and Methods
        private static readonly PropertyInfo<int> VendorCategoryIDProperty =
            RegisterProperty<int>(typeof(TLVendorCategory), new PropertyInfo<int>("VendorCategoryID", "Vendor Category ID"));

        public int VendorCategoryID
        {
            get { return GetProperty<int>(VendorCategoryIDProperty); }
        }

        private static readonly PropertyInfo<string> VendorCategoryProperty =
            RegisterProperty<string>(typeof(TLVendorCategory), new PropertyInfo<string>("VendorCategory", "Vendor Category"));

        public string VendorCategory
        {
            get { return GetProperty<string>(VendorCategoryProperty); }
            set { SetProperty<string>(VendorCategoryProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLVendorCategory), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Name as last loaded or saved, with no public setter. CheckUpdate compares against it to
        /// decide whether a duplicate-name lookup is needed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalVendorCategoryProperty =
            RegisterProperty<string>(typeof(TLVendorCategory), new PropertyInfo<string>("OriginalVendorCategory", "Original VendorCategory"));

        public string OriginalVendorCategory
        {
            get { return GetProperty<string>(OriginalVendorCategoryProperty); }
        }

        /// <summary>
        /// Checksum taken at the end of each load, insert and update; CheckConcurrency compares it
        /// with a checksum of the row as it is now stored.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(TLVendorCategory), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

        /// <summary>
        /// Throws SecurityException if adding is not allowed; otherwise DataPortal.Create runs
        /// DataPortal_Create locally.
        /// </summary>
        public static TLVendorCategory NewTLVendorCategory()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLVendorCategory"));
            return DataPortal.Create<TLVendorCategory>();
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// The base class uses this ID as the object's identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(VendorCategoryIDProperty);
        }

        protected override void AddBusinessRules()
        {
        }

        /// <summary>
        /// All four permission checks return true unconditionally, so the checks in the factories
        /// and in Save always pass as written.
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

        /// <summary>
        /// Runs DataPortal_Fetch(int) through the DataPortal; a missing ID surfaces as the
        /// DataPortalException thrown there.
        /// </summary>
        public static TLVendorCategory Get(int vendorCategoryID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                                                          "TLVendorCategory"));
            return DataPortal.Fetch<TLVendorCategory>(vendorCategoryID);
        }

        /// <summary>
        /// The true argument makes any call to this method a compile error.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int vendorCategoryID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLVendorCategory"));
            DataPortal.Delete<TLVendorCategory>(new SingleCriteria<TLVendorCategory, int>(vendorCategoryID));
        }

        /// <summary>
        /// Checks run in the order delete, add, then edit, and the edit check applies to every
        /// save, including inserts and deletes. base.Save then dispatches to DataPortal_Insert,
        /// DataPortal_Update or DataPortal_DeleteSelf.
        /// </summary>
        public override TLVendorCategory Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLVendorCategory"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLVendorCategory"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLVendorCategory"));
            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side. CheckObjectRules runs against default
        /// values, and AddBusinessRules registers no rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Reads by ID and loads only the first row; no row raises TLVendorCategoryGet.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLVendorCategoryGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorCategoryID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLVendorCategoryGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the three stored columns, then derives the two snapshot fields. Crc32 must come
        /// last so the checksum is taken after every other value is loaded.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorCategoryIDProperty, dr.GetInt32("VendorCategoryID"));
            LoadProperty(VendorCategoryProperty, dr.GetString("VendorCategory"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Snapshot of the name as read, e.g. "Freight", so a later update that leaves
            // "Freight" unchanged skips the duplicate-name check.
            LoadProperty(OriginalVendorCategoryProperty, this.ReadProperty(VendorCategoryProperty));
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// TransactionScope wraps the duplicate check and the insert in one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                var vendorCategory = this.ReadProperty(VendorCategoryProperty);       
                // Checked before the insert, so an existing name throws EntityExist and no row is
                // written.
                CheckInsert(vendorCategory);

                using (CommandWrapper cm = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorCategoryInsert"))
                {
                    SetParameters(ctx, cm);
                    // Output parameter that returns the ID the database assigned; it is read back
                    // after execution.
                    cm.Parameters.Add(ctx.CreateOutParameter("@p_VendorCategoryID", DbType.Int32));
                    // CheckRowsAffected receives the affected-row count, with TLVendorCategoryNew
                    // as its error message.
                    Function.CheckRowsAffected(cm.ExecuteNonQuery(), true, ExceptionResources.TLVendorCategoryNew, this);
                    LoadProperty(VendorCategoryIDProperty, (int)cm.Parameters["@p_VendorCategoryID"].Value);
                    // Refreshing both snapshots after the insert lets a later update on this same
                    // object pass CheckUpdate and CheckConcurrency without a refetch.
                    LoadProperty(OriginalVendorCategoryProperty, this.ReadProperty(VendorCategoryProperty));
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. Each caller adds the ID parameter itself: as an output on
        /// insert and as an input on update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCategory", this.ReadProperty(VendorCategoryProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("VendorCategory DataPortal_Update");

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the name check and the update. A stale object
                // fails with ConcurrencyException, or with EntityNotExist if the row is gone,
                // before anything is written.
                CheckConcurrency(this.ReadProperty(VendorCategoryIDProperty));

                var vendorCategory = this.ReadProperty(VendorCategoryProperty);
                CheckUpdate(vendorCategory);
                using (CommandWrapper cm = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorCategoryUpdate"))
                {
                    SetParameters(ctx, cm);
                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorCategoryID", this.ReadProperty(VendorCategoryIDProperty)));
                    Function.CheckRowsAffected(cm.ExecuteNonQuery(), true, ExceptionResources.TLVendorCategoryUpdate, this);
                    // Snapshots are reset to the saved values, so the next save compares against
                    // this state.
                    LoadProperty(OriginalVendorCategoryProperty, this.ReadProperty(VendorCategoryProperty));
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("VendorCategory DataPortal_Delete");
            // Deletes by the object's own ID, so CheckConcurrency compares this object's checksum
            // with the stored row.
            DataPortal_Delete(this.ReadProperty(VendorCategoryIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                // A count above zero throws DatabaseForeignKeyError before the delete procedure
                // runs.
                if (ForeignKeyInfoList.GetForeignKeyCount("VendorCategoryID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cm = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLVendorCategoryDelete"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorCategoryID", criteria));
                    Function.CheckRowsAffected(cm.ExecuteNonQuery(), true, ExceptionResources.TLVendorCategoryDelete, this);
                }
            }
        }

        /// <summary>
        /// Looks up the name through TLVendorCategoryGet with a name parameter, and any non-null
        /// first column counts as an existing row. Example: inserting "Freight" when a "Freight"
        /// row already exists throws EntityExist.
        /// </summary>
        private void CheckInsert(string vendorCategory)
        {
            bool exist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorCategoryGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorCategory", vendorCategory));
                    exist = !(cm.ExecuteScalar() == null);
                }
            }
            if (exist) throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// vendorCategory must not be null, since Equals is called on it. Example: an object loaded
        /// as "Freight" and saved as "Freight" returns at once, because CheckInsert would find its
        /// own row. If it is renamed to "Shipping", the method checks whether "Shipping" exists.
        /// </summary>
        private void CheckUpdate(string vendorCategory)
        {
            if (vendorCategory.Equals(this.ReadProperty(OriginalVendorCategoryProperty))) return;
            CheckInsert(vendorCategory);
        }

        /// <summary>
        /// Rereads the row by ID into a new instance, whose constructor computes a fresh checksum.
        /// A missing row throws EntityNotExist, and a checksum different from the one held here
        /// throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int vendorCategoryID)
        {
            TLVendorCategory old = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorCategoryGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorCategoryID", vendorCategoryID));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            old = new TLVendorCategory(dr);
                        }
                    }
                }
            }
            if (old == null) throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLVendorCategory"), this);
            if (!this.ReadProperty(Crc32Property).Equals(old.Crc32)) throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLVendorCategory"), this);
        }
        #endregion
    }
    #endregion 
}

/*
 * Represents one vendor's part-number record for a part as a CSLA business object, together with a
 * list type that loads such records. Reads, inserts, updates and deletes all go through stored
 * procedures in the Inventory schema, each opened through a fresh ZennotiaConnectionManager. Each
 * loaded or saved object records the values it was last stored with in the Original* fields, and
 * takes a Crc32 checksum over its fields. Before an update or delete, the current row is re-read
 * and its checksum compared with the stored one. A vendor and part-number pair is checked for
 * duplicates only on insert, or on update when it differs from the original. The list fetches rows
 * either by part or in full, and writes back only the items flagged IsBeingMerged.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class VendorPart : BusinessBase<VendorPart>
    {
        #region Attributes
        /// <summary>
        /// Key of the record. It is read-only here and set only from a fetched row, or from the
        /// output parameter of an insert.
        /// </summary>
        public int VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
        }

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        /// <summary>
        /// The part and storeroom display fields are read-only. They come only from the row loaded
        /// in Fetch and are never sent back on save.
        /// </summary>
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        /// <summary>
        /// Holds the vendor name and code combined into one display string. It is built in Fetch
        /// rather than read from a column.
        /// </summary>
        public string VendorNameEx
        {
            get { return GetProperty(VendorNameExProperty); }
        }

        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
            // The value is passed through Function.Trim before it is stored, so the duplicate
            // checks and the saved row see the processed text rather than the raw input.
            set { SetProperty(VendorPartNumberProperty, Function.Trim(value)); }
        }

        public string Comment
        {
            get { return GetProperty(CommentProperty); }
            set { SetProperty(CommentProperty, value); }
        }

        /// <summary>
        /// The three Original* values hold what was last read from or written to the database.
        /// CheckUpdate compares against them to decide whether a duplicate check is needed.
        /// </summary>
        public int OriginalVendorID
        {
            get { return GetProperty(OriginalVendorIDProperty); }
        }

        public int OriginalPartID
        {
            get { return GetProperty(OriginalPartIDProperty); }
        }

        public string OriginalVendorPartNumber
        {
            get { return GetProperty(OriginalVendorPartNumberProperty); }
        }

        /// <summary>
        /// Flags the item for VendorPartList.Update. Only flagged items in a list are written back
        /// by that method.
        /// </summary>
        public bool IsBeingMerged
        {
            get { return GetProperty(IsBeingMergedProperty); }
            set { SetProperty(IsBeingMergedProperty, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Holds the checksum taken when the object was last fetched or saved. Editing properties
        /// does not recompute it, so CheckConcurrency can compare it with a freshly read copy of
        /// the row.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        /// <summary>
        /// Each property is registered with CSLA under a friendly name. The getters and setters
        /// above, LoadProperty and ReadProperty, and the business rules all refer to these
        /// PropertyInfo fields.
        /// </summary>
        private static readonly PropertyInfo<int> VendorPartIDProperty = RegisterProperty<int>(typeof(VendorPart), new PropertyInfo<int>("VendorPartID", "Vendor Part ID"));
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(VendorPart), new PropertyInfo<int>("PartID", "Part ID"));
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(VendorPart), new PropertyInfo<string>("PartNumber", "Part Number"));
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(VendorPart), new PropertyInfo<string>("Storeroom", "Storeroom"));
        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(typeof(VendorPart), new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorPart), new PropertyInfo<int>("VendorID", "Vendor ID"));
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(VendorPart), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(VendorPart), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        private static readonly PropertyInfo<string> VendorNameExProperty = RegisterProperty<string>(typeof(VendorPart), new PropertyInfo<string>("VendorNameEx", "Vendor Name Extended"));
        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(typeof(VendorPart), new PropertyInfo<string>("VendorPartNumber", "Vendor Part Number"));
        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(VendorPart), new PropertyInfo<string>("Comment", "Comment"));
        private static readonly PropertyInfo<int> OriginalVendorIDProperty = RegisterProperty<int>(typeof(VendorPart), new PropertyInfo<int>("OriginalVendorID", "Original Vendor ID"));
        private static readonly PropertyInfo<int> OriginalPartIDProperty = RegisterProperty<int>(typeof(VendorPart), new PropertyInfo<int>("OriginalPartID", "Original Part ID"));
        private static readonly PropertyInfo<string> OriginalVendorPartNumberProperty = RegisterProperty<string>(typeof(VendorPart), new PropertyInfo<string>("OriginalVendorPartNumber", "Original Vendor Part Number"));
        /// <summary>
        /// This registration is public, unlike the others, so code outside the class can refer to
        /// the merge flag's PropertyInfo.
        /// </summary>
        public static readonly PropertyInfo<bool> IsBeingMergedProperty = RegisterProperty<bool>(c => c.IsBeingMerged);
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(VendorPart), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Use this method to add rules to be checked when an object of this type is validated
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A new object breaks two of these rules at once: VendorID defaults to 0, which is
            // below the minimum of 1, and VendorPartNumber starts empty. It stays invalid until
            // both are set, the number is at most 27 characters and the comment at most 60.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(VendorPartNumberProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(VendorIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(VendorPartNumberProperty, 27));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(CommentProperty, 60));
        }

        private VendorPart() { /* Allow use by DataPortal only */ }

        /// <summary>
        /// Used for rows read elsewhere, such as the fresh copy in CheckConcurrency. MarkOld makes
        /// CSLA treat the object as existing, so a later save takes the update or delete path
        /// rather than insert.
        /// </summary>
        internal VendorPart(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// The list fetch passes true here, so each item becomes a child that is saved through its
        /// parent list instead of on its own.
        /// </summary>
        internal VendorPart(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            if (isChild.Equals(true))
            {
                MarkAsChild();
            }
            Fetch(rdr);
        }

        protected override object GetIdValue()
        {
            return ReadProperty(VendorPartIDProperty);
        }

        #region Factory Methods


        /// <summary>
        /// Adding and editing are gated by the same VendorPartUpdate permission. Viewing and
        /// deleting each have their own permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return PartPermission.Check(PartPerm.VendorPartUpdate);
        }
        public static bool CanGetObject()
        {
            return PartPermission.Check(PartPerm.PartVendorPartView);
        }

        public static bool CanDeleteObject()
        {
            return PartPermission.Check(PartPerm.PartVendorPartDelete);
        }

        public static bool CanEditObject()
        {
            return PartPermission.Check(PartPerm.VendorPartUpdate);
        }


        public static VendorPart NewVendorPart()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorPart"));

            return DataPortal.Create<VendorPart>();
        }

        /// <summary>
        /// Asks the database whether the vendor, part-number and part combination exists, without
        /// needing a permission check or an instance. Returns the parsed scalar, or 0 if there is
        /// none.
        /// </summary>
        public static int CheckVendorPartExists(int vendorID, string vendorPartNumber, int partID)
        {
            return CheckVendorPartExist(vendorID, vendorPartNumber, partID);
        }

        public static VendorPart Get(int vendorPartID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPart"));

            return DataPortal.Fetch<VendorPart>(vendorPartID);
        }

        /// <summary>
        /// Because the attribute's error flag is true, any call to this method fails at compile
        /// time. Deletion goes through marking the object deleted and saving it, which runs
        /// DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int vendorPartID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "VendorPart"));

            DataPortal.Delete<VendorPart>(new SingleCriteria<VendorPart, int>(vendorPartID));
        }

        public VendorPart Save()
        {
            // Each branch only throws, so a deleted or new object that passes its own check still
            // falls through to the edit check. For example, a new object needs VendorPartUpdate
            // through both the add branch and the edit branch.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "VendorPart"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorPart"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "VendorPart"));

            return base.Save();
        }

        #endregion

        #region DataPortal

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Runs locally with no database access. Its only effect is to evaluate the rules, so a
            // freshly created object reports its broken rules straight away.
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a single record by VendorPartID. If the procedure returns no row, it throws a
        /// DataPortalException instead of leaving an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.VendorPartGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Column order does not matter to the reader, but the order of the loads does.
        /// VendorNameEx and the Original* fields read properties loaded earlier in this method, and
        /// the checksum is taken last so that it is computed after every other field has been set.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorPartIDProperty, dr.GetInt32("VendorPartID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartNumberProperty, dr.GetNullableString("PartNumber"));
            LoadProperty(StoreroomProperty, dr.GetNullableString("Storeroom"));
            LoadProperty(StoreroomDescProperty, dr.GetNullableString("StoreroomDesc"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorNameProperty, dr.GetNullableString("VendorName"));
            LoadProperty(VendorCodeProperty, dr.GetNullableString("VendorCode"));
            LoadProperty(VendorPartNumberProperty, dr.GetString("VendorPartNumber"));
            LoadProperty(CommentProperty, dr.GetNullableString("Comment"));
            // The format starts with a space. For example, name North and code N1 give " North
            // [N1]". A missing name or code leaves that slot empty.
            LoadProperty(VendorNameExProperty, string.Format(" {0} [{1}]",
                ReadProperty(VendorNameProperty), ReadProperty(VendorCodeProperty)));
            LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
            LoadProperty(OriginalPartIDProperty, ReadProperty(PartIDProperty));
            LoadProperty(OriginalVendorPartNumberProperty, ReadProperty(VendorPartNumberProperty));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        
        /// <summary>
        /// The duplicate check runs inside the same transaction scope as the insert, before the
        /// command is built. If a match is found, the insert never executes.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(VendorIDProperty), ReadProperty(VendorPartNumberProperty), ReadProperty(PartIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorPartID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
                    // The new key is read from the output parameter only after the row count has
                    // been checked. The Original* values and the checksum are then reset to the
                    // saved state, so a later update compares against what was actually stored.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorPartNew, this);
                    LoadProperty(VendorPartIDProperty, (int)cmd.Parameters["@p_VendorPartID"].Value);
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(OriginalPartIDProperty, ReadProperty(PartIDProperty));
                    LoadProperty(OriginalVendorPartNumberProperty, ReadProperty(VendorPartNumberProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the parameters shared by insert and update. Each caller adds its own key and
        /// identity parameters afterwards.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartNumber", ReadProperty(VendorPartNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", ReadProperty(CommentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }
        
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            FASTER.Application.Common.Logger.Info("VendorPart DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs first, so a row changed or removed by someone else
                // fails before any duplicate check or write. CheckUpdate then queries for
                // duplicates only when the vendor, number or part has changed.
                CheckConcurrency(ReadProperty(VendorPartIDProperty));
                CheckUpdate(ReadProperty(VendorIDProperty), ReadProperty(VendorPartNumberProperty), ReadProperty(PartIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The current user's identity name is passed to the procedure as context
                    // information with the update.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartID", ReadProperty(VendorPartIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorPartUpdate, this);
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(OriginalPartIDProperty, ReadProperty(PartIDProperty));
                    LoadProperty(OriginalVendorPartNumberProperty, ReadProperty(VendorPartNumberProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        /// <summary>
        /// Lets VendorPartList.Update write a single item directly, bypassing Save and its
        /// permission checks.
        /// </summary>
        internal void Update()
        {
            DataPortal_Update();
        }
        /// <summary>
        /// CSLA calls this when a parent saves this object as a child. It runs the same update path
        /// as a root save.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }
        
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            FASTER.Application.Common.Logger.Info("VendorPart DataPortal_Delete");
            // Deletes by this object's own key, so the concurrency and foreign-key checks below
            // apply to a self-delete too.
            DataPortal_Delete(ReadProperty(VendorPartIDProperty));
        }
        
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The record must still exist and match the loaded checksum before deletion. Then
                // any row elsewhere that refers to this VendorPartID blocks the delete with a
                // foreign-key error.
                CheckConcurrency(criteria);

                if (ForeignKeyInfoList.GetForeignKeyCount("VendorPartID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);


                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorPartDelete, this);
                }
            }
        }
        #endregion Data Access

        #region
        private static int CheckVendorPartExist(int vendorID, string vendorPartNumber, int partID)
        {
            try
            {
                int VendorPartExist = 0;//return vendorpartexist
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "[Inventory].[VendorPartNumberIsExists]"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartNumber", vendorPartNumber));

                        // Convert.ToString turns a null or database-null scalar into an empty
                        // string. That case, like text that does not parse as an integer, leaves
                        // the result at 0.
                        string result = Convert.ToString(cmd.ExecuteScalar());
                        if (!result.Equals(""))
                        {
                            int.TryParse(result.ToString(), out VendorPartExist);
                        }
                    }
                }
                return VendorPartExist;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Any scalar that is not a null reference counts as an existing match. In that case it
        /// throws EntityExist and the caller does not write.
        /// </summary>
        private void CheckInsert(int vendorID, string vendorPartNumber, int partID)
        {
            #region Exist
            bool _exists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartNumber", vendorPartNumber));
                    _exists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (_exists) throw new DataPortalException(StringResources.EntityExist, this);
            #endregion

        }

        /// <summary>
        /// If neither the vendor-and-number pair nor the part differs from the Original* values,
        /// the duplicate query is skipped. This stops a row from being reported as a duplicate of
        /// itself. For example, editing only Comment skips the query, while changing the number
        /// from A1 to A2 runs it.
        /// </summary>
        private void CheckUpdate(int vendorID, string vendorPartNumber, int partID)
        {
            ChangeState vendorChanged = Function.GetChangeState(ReadProperty(OriginalVendorIDProperty), vendorID, ReadProperty(OriginalVendorPartNumberProperty), vendorPartNumber);
            ChangeState partChanged = Function.GetChangeState(ReadProperty(OriginalPartIDProperty), partID);

            if (vendorChanged.Equals(ChangeState.NoChange) && partChanged.Equals(ChangeState.NoChange))
                return;

            CheckInsert(vendorID, vendorPartNumber, partID);
        }

        /// <summary>
        /// Re-reads the row through the same Fetch used for loading, so the fresh copy's Crc32 is
        /// computed the same way. A missing row throws EntityNotExist. A checksum different from
        /// the one this object holds throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int vendorPartID)
        {
            VendorPart currentValue = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartID", vendorPartID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            currentValue = new VendorPart(dr);
                        }
                    }
                }
            }

            if (object.Equals(currentValue, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "VendorPart"), this);


            if (!ReadProperty(Crc32Property).Equals(currentValue.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "VendorPart"), this);
        }
        #endregion
    }

    #region VendorPartList

    /// <summary>
    /// Holds VendorPart children for either one part or all parts. Updates are written item by item
    /// through each VendorPart's own update.
    /// </summary>
    [Serializable()]
    public class VendorPartList : BusinessListBase<VendorPartList, VendorPart>
    {
        #region Factory Methods

        private VendorPartList() {/* require use of factory methods */ }
        public static VendorPartList GetVendorPartList(int partID)
        {
            return DataPortal.Fetch<VendorPartList>(partID);
        }      

        public static VendorPartList GetVendorPartList()
        {
            return DataPortal.Fetch<VendorPartList>();
        }

        #endregion

        #region Child Factory Methods

        /// <summary>
        /// Only moves the item into DeletedList. Nothing is deleted from the database by this
        /// list's Update.
        /// </summary>
        internal void Delete(VendorPart vendorPart)
        {
            DeletedList.Add(vendorPart);
        }
       
        /// <summary>
        /// List-change events are suppressed while looping and restored afterwards. Only items with
        /// IsBeingMerged set are written, and each one goes through VendorPart.Update with its
        /// concurrency and duplicate checks.
        /// </summary>
        internal void Update()
        {
            RaiseListChangedEvents = false;
            DeletedList.Clear();
            foreach (VendorPart vendorPart in this)
            {
                if (!DeletedList.Contains(vendorPart))
                    if (vendorPart.IsBeingMerged)
                        vendorPart.Update();
            }
            RaiseListChangedEvents = true;
        }

        #endregion

        #region DataPortal

        [RunLocal()]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Hands the save to the base list's child update inside a transaction scope. That save
            // runs through CSLA's child handling rather than the merge-only Update above.
            Child_Update();
        }
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new VendorPart(dr, true));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Calls the procedure with no parameters. It adds every returned row as a child, with
        /// events suppressed during loading as in the fetch by part.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new VendorPart(dr, true));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }
        #endregion
    }
    #endregion
}

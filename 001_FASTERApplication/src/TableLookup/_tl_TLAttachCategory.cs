namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Security;

    using Csla;
    using Csla.Data;
    using Csla.Rules;
    using Csla.Rules.CommonRules;

    using FASTER.Application.Common;
    using FASTER.Application.Security;

    /// <summary>
    /// TLAttachCategory (editable root object).<br />
    /// This is a generated base class of <see cref="TLAttachCategory"/> business object.
    /// </summary>
    [Serializable]
    public class TLAttachCategory : BusinessBase<TLAttachCategory>
    {
        /// <summary>
        /// AttachCategoryID (Key) Maps to column: AttachCategoryID.
        /// </summary>
        private static readonly PropertyInfo<int> AttachCategoryIDProperty = RegisterProperty<int>(typeof(TLAttachCategory), new PropertyInfo<int>("AttachCategoryID", "Attachment Category ID"));

        /// <summary>
        /// CategoryName Maps to column: CategoryName.
        /// </summary>
        private static readonly PropertyInfo<string> CategoryNameProperty = RegisterProperty<string>(typeof(TLAttachCategory), new PropertyInfo<string>("CategoryName", "Category Name"));

        /// <summary>
        /// IsObsolete Maps to column: IsObsolete.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAttachCategory), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// OriginalCategoryName Maps to column: CategoryName.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalCategoryNameProperty = RegisterProperty<string>(typeof(TLAttachCategory), new PropertyInfo<string>("OriginalCategoryName", "Original Category Name"));

        /// <summary>
        /// Conncurency tracking Maps to column: CRC.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLAttachCategory), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAttachCategory"/> class.<br />
        /// This will be used by Framework for internal use.
        /// </summary>
        private TLAttachCategory()
        {
            // Prevent direct creation
        }

        /// <summary>
        /// Gets an instance of <see cref="TLAttachCategory"/> business object that was pre-populated using the data in NullableDataReader
        /// .<br />
        /// This will be used by Framework for internal use.
        /// </summary>
        private TLAttachCategory(NullableDataReader dr)
        {
            // Marked old before loading because this constructor builds a snapshot of an existing
            // row, used by CheckConcurrency; the snapshot must not count as a new object.
            this.MarkOld();
            this.Fetch(dr);
        }

        /// <summary>
        /// Gets the Attachment Category (Key).
        /// </summary>
        /// <value>The Attachment Category (Key).</value>
        public int AttachCategoryID => this.GetProperty(AttachCategoryIDProperty);

        /// <summary>
        /// Gets or sets the Category Name.
        /// </summary>
        /// <value>The Category Name.</value>
        public string CategoryName
        {
            get => this.GetProperty(CategoryNameProperty);
            set => this.SetProperty(CategoryNameProperty, value);
        }

        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get => this.GetProperty(IsObsoleteProperty);
            set => this.SetProperty(IsObsoleteProperty, value);
        }

        /// <summary>
        /// Gets the Original Category Name.
        /// </summary>
        /// <value>The Original Category Name.</value>
        public string OriginalCategoryName => this.GetProperty(OriginalCategoryNameProperty);

        /// <summary>
        /// Gets the Conncurency tracking.
        /// </summary>
        /// <value>The Conncurency tracking.</value>
        public uint Crc32 => this.GetProperty(Crc32Property);

        /// <summary>
        /// Factory method. Creates a new <see cref="TLAttachCategory"/> object, if current user is authorized to do so
        /// .
        /// </summary>
        /// <returns>A reference to the created <see cref="TLAttachCategory"/> object.</returns>
        public static TLAttachCategory NewTLAttachCategory()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAttachCategory"));
            }

            return DataPortal.Create<TLAttachCategory>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAttachCategory"/> object, based on given parameters.
        /// </summary>
        /// <param name="AttachCategoryID">The AttachCategoryID parameter of the TLAttachCategory to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLAttachCategory"/> object.</returns>
        public static TLAttachCategory Get(int AttachCategoryID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAttachCategory"));
            }

            return DataPortal.Fetch<TLAttachCategory>(AttachCategoryID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLAttachCategory"/> object, based on given parameters.
        /// </summary>
        /// <param name="AttachCategoryID">The AttachCategoryID of the TLAttachCategory to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int AttachCategoryID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAttachCategory"));
            }

            DataPortal.Delete<TLAttachCategory>(new SingleCriteria<TLAttachCategory, int>(AttachCategoryID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLAttachCategory"/> object, if current user is authorized to do so
        /// .
        /// </summary>
        /// <returns>A reference to the updated <see cref="TLAttachCategory"/> object.</returns>
        public TLAttachCategory Save()
        {
            // Each check applies only to its state: deleting needs delete rights and inserting
            // needs add rights, and every save also needs edit rights, including a delete or an
            // insert.
            if (this.IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAttachCategory"));
            }

            if (this.IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAttachCategory"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAttachCategory"));
            }

            return base.Save();
        }

        /// <summary>
        /// Gets the unique business object identifier.
        /// </summary>
        /// <returns>The Attachment Category ID of this object.</returns>
        protected override object GetIdValue()
        {
            return this.ReadProperty(AttachCategoryIDProperty);
        }

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Name is required and capped at 60 characters; a rule that is broken keeps the object
            // invalid, so it cannot be saved.
            this.BusinessRules.AddRule(new Required(CategoryNameProperty));
            this.BusinessRules.AddRule(new MaxLength(CategoryNameProperty, 60));
        }

        /// <summary>
        /// Determines whether the new TLAttachCategory object can be created by the user. In this class returns true.
        /// </summary>
        /// <returns>true if this instance [can add object]; otherwise, false.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the instance of TLAttachCategory object can be retrived by the user. In this class returns true.
        /// </summary>
        /// <returns>true if this instance [can get obhect]; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the instance of TLAttachCategory object can be deleted by the user. In this class returns true.
        /// </summary>
        /// <returns>true if this instance [can delete object]; otherwise, false.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the instance of TLAttachCategory object can be edited by the user. In this class returns true.
        /// </summary>
        /// <returns>true if this instance [can edit object]; otherwise, false.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new <see cref="TLAttachCategory" /> object and checks its rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Rules run at creation so a new object with an empty name starts out invalid.
            this.CheckObjectRules();
        }

        /// <summary>
        /// Loads a <see cref="TLAttachCategory" /> object with given ID, from DB, using ADO.NET.
        /// </summary>
        /// <param name="attachCategoryID">The Attachment Category.</param>
        private void DataPortal_Fetch(int attachCategoryID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAttachCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", attachCategoryID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            // No row for the ID is an error, not an empty object.
                            throw new DataPortalException(ExceptionResources.TLAttachCategoryGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a new <see cref="TLAttachCategory" /> object into the database and loads the new identity assigned.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The duplicate-name check runs inside the same transaction scope as the insert,
                // so a refused name leaves nothing written.
                this.CheckInsert(this.ReadProperty(CategoryNameProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAttachCategoryInsert"))
                {
                    this.SetParameters(ctx, cmd);
                    // The key is assigned by the database and comes back through this output
                    // parameter; until then AttachCategoryID keeps its default of zero.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AttachCategoryID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAttachCategoryNew, this);
                    this.LoadProperty(AttachCategoryIDProperty, (int)cmd.Parameters["@p_AttachCategoryID"].Value);
                    this.LoadProperty(OriginalCategoryNameProperty, this.ReadProperty(CategoryNameProperty));
                    // The checksum is taken over the field values after the new ID is loaded, so
                    // it matches what a later Get of the same row would compute, and the next
                    // update's concurrency check passes.
                    this.LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_CategoryName", this.ReadProperty(CategoryNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLAttachCategory" /> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("AttachCategory DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Concurrency is checked before the name check and the write: if the row changed
                // or vanished since it was loaded, the update stops here with no write.
                this.CheckConcurrency(this.ReadProperty(AttachCategoryIDProperty));
                // An unchanged name skips the duplicate lookup, so saving a category under its own
                // name is not refused as a duplicate of itself.
                this.CheckUpdate(this.ReadProperty(CategoryNameProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAttachCategoryUpdate"))
                {
                    this.SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", this.ReadProperty(AttachCategoryIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAttachCategoryUpdate, this);
                    // The checksum is refreshed after a successful write so a second save of the
                    // same instance compares against the row as now stored.
                    this.LoadProperty(OriginalCategoryNameProperty, this.ReadProperty(CategoryNameProperty));
                    this.LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Self deletes the <see cref="TLAttachCategory" /> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("AttachCategory DataPortal_Delete");
            this.DataPortal_Delete(this.ReadProperty(AttachCategoryIDProperty));
        }

        /// <summary>
        /// Deletes a <see cref="TLAttachCategory" /> object, based on given parameters.
        /// </summary>
        /// <param name="attachCategoryID">The AttachCategoryID of the TLAttachCategory to delete.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int attachCategoryID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The row must still exist with the same checksum as when loaded; a stale copy is
                // refused before any usage check or delete.
                this.CheckConcurrency(attachCategoryID);

                // Categories still referenced elsewhere through AttachCategoryID are refused
                // rather than deleted; any count above zero blocks the delete.
                if (ForeignKeyInfoList.GetForeignKeyCount("AttachCategoryID", attachCategoryID) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAttachCategoryDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", attachCategoryID));
                #pragma warning disable CS0618
                    // The delete must affect a row, otherwise CheckRowsAffected raises the delete
                    // error with this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAttachCategoryDelete, this);
                #pragma warning restore CS0618
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            this.LoadProperty(AttachCategoryIDProperty, dr.GetInt32("AttachCategoryID"));
            this.LoadProperty(CategoryNameProperty, dr.GetString("CategoryName"));
            this.LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The loaded name is kept apart from the editable one so CheckUpdate can tell a rename
            // from an unchanged name.
            this.LoadProperty(OriginalCategoryNameProperty, this.ReadProperty(CategoryNameProperty));
            // The checksum covers the loaded fields and is what CheckConcurrency compares against
            // a fresh read of the same row.
            this.LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        private void CheckInsert(string categoryName)
        {
            bool exists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAttachCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CategoryName", categoryName));
                    // Any non-null first column from the lookup by name means a category with that
                    // name already exists; a null result, meaning no row, lets the insert or
                    // rename go ahead.
                    exists = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        private void CheckConcurrency(int attachCategoryID)
        {
            TLAttachCategory attachCategory = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAttachCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", attachCategoryID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // The current row is rebuilt through the same Fetch as a loaded
                            // object, so its checksum is computed the same way as the one held by
                            // this object.
                            attachCategory = new TLAttachCategory(dr);
                        }
                    }
                }
            }

            // A missing row is reported as not existing rather than as a conflict, so a category
            // deleted by someone else gives a distinct error.
            if (Equals(attachCategory, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAttachCategory"), this);
            }
            else if (this.ReadProperty(Crc32Property).Equals(attachCategory.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAttachCategory"), this);
            }
        }

        private void CheckUpdate(string categoryName)
        {
            // The comparison is exact and case-sensitive: changing only the case of the name still
            // runs the duplicate lookup.
            if (categoryName.Equals(this.ReadProperty(OriginalCategoryNameProperty)))
            {
                return;
            }

            this.CheckInsert(categoryName);
        }
    }
}

/*
 * Holds the properties and database code of the TLCustomSpecCategory root object, loading,
 * inserting, updating and deleting its row through the faster.TLCustomSpecCategory* stored
 * procedures. Every path that reads or writes the row ends by refreshing two shadow values,
 * OriginalCustomSpecCategory and Crc32. The checks in the other part of this partial class rely on
 * them: CheckUpdate compares the name against the original, and CheckConcurrency compares the
 * checksum with one rebuilt from a fresh read. Updates and deletes therefore verify the stored row
 * before writing.
 */
using System;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLCustomSpecCategory (editable root object).<br/>
    /// This is a generated base class of <see cref="TLCustomSpecCategory"/> business object.
    /// </summary>
    public partial class TLCustomSpecCategory : BusinessBase<TLCustomSpecCategory>
    {
        #region Properties

        private static readonly PropertyInfo<int> CustomSpecCategoryIDProperty = RegisterProperty<int>(typeof(TLCustomSpecCategory), new PropertyInfo<int>("CustomSpecCategoryID", "Custom Spec Category ID"));
        /// <summary>
        /// Gets the Custom Spec Category ID.
        /// </summary>
        /// <value>The Custom Spec Category ID.</value>
        public int CustomSpecCategoryID
        {
            get { return GetProperty(CustomSpecCategoryIDProperty); }
        }

        private static readonly PropertyInfo<string> CustomSpecCategoryProperty = RegisterProperty<string>(typeof(TLCustomSpecCategory), new PropertyInfo<string>("CustomSpecCategory", "Custom Spec Category"));
        /// <summary>
        /// Gets or sets the Custom Spec Category.
        /// </summary>
        /// <value>The Custom Spec Category.</value>
        public string CustomSpecCategory
        {
            get { return GetProperty(CustomSpecCategoryProperty); }
            set { SetProperty(CustomSpecCategoryProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLCustomSpecCategory), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Last name read from or written to the database. It has no setter and is set only by
        /// LoadProperty in Fetch, Insert and Update, so CheckUpdate can tell whether the user
        /// renamed the category.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalCustomSpecCategoryProperty = RegisterProperty<string>(typeof(TLCustomSpecCategory), new PropertyInfo<string>("OriginalCustomSpecCategory", "Original CustomSpecCategory"));
        public string OriginalCustomSpecCategory
        {
            get { return GetProperty(OriginalCustomSpecCategoryProperty); }
        }

        /// <summary>
        /// Version stamp of the loaded field values, recomputed after every load and write.
        /// CheckConcurrency rejects a save when a fresh read of the row yields a different value.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLCustomSpecCategory), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the checksum value for the current object.
        /// </summary>
        /// <value>Returns the unique value-identifier of the current object version.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TLCustomSpecCategory"/> class.
        /// </summary>
        private TLCustomSpecCategory()
        {
            // Use factory methods and do not use direct creation.
        }

        #endregion

        #region CslaObject methods

        protected override object GetIdValue()
        {
            // The database ID serves as the object's identity, so it is 0 until DataPortal_Insert
            // loads the generated key.
            return ReadProperty<int>(CustomSpecCategoryIDProperty);
        }

        /// <summary>
        /// Used by CheckConcurrency to build a comparison copy from an open reader; MarkOld flags
        /// it as an existing row rather than a new one before its fields are loaded.
        /// </summary>
        internal TLCustomSpecCategory(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// Loads default values for a new <see cref="TLCustomSpecCategory"/> object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the client; checking rules here makes a new object start
            // invalid, because the Required rule fails on the empty category.
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a <see cref="TLCustomSpecCategory"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The customSpecCategoryID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomSpecCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategoryID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing ID is an error rather than an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLCustomSpecCategoryGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(CustomSpecCategoryIDProperty, dr.GetInt32("CustomSpecCategoryID"));
            LoadProperty<string>(CustomSpecCategoryProperty, dr.GetString("CustomSpecCategory"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Stored after the name is loaded, so the original equals the current value until the
            // user edits it.
            LoadProperty<string>(OriginalCustomSpecCategoryProperty, ReadProperty(CustomSpecCategoryProperty));
            // Computed last, after all other fields are loaded. Insert and Update follow the same
            // order, so a later CheckConcurrency read rebuilds a comparable value.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }


        /// <summary>
        /// Inserts a new TLCustomSpecCategory object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws if any row already has this category text, so duplicate names never reach
                // the insert procedure.
                CheckInsert(ReadProperty(CustomSpecCategoryProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomSpecCategoryInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The procedure returns the new key through this output parameter, read back
                    // just below once the row is written.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CustomSpecCategoryID", System.Data.DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCustomSpecCategoryNew, this);
                    LoadProperty<int>(CustomSpecCategoryIDProperty, (int)cmd.Parameters["@p_CustomSpecCategoryID"].Value);
                    LoadProperty<string>(OriginalCustomSpecCategoryProperty, ReadProperty(CustomSpecCategoryProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
				}
            }
        }
              
        /// <summary>
        /// Shared by insert and update; the ID is added by each caller because it is an output
        /// parameter on insert and an input on update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategory", ReadProperty(CustomSpecCategoryProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }


        /// <summary>
        /// Updates in the database all changes made to the TLCustomSpecCategory object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("CustomSpecCategory DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs first, so a row deleted or changed by someone else since it was loaded
                // fails before the uniqueness check or the write.
                CheckConcurrency(ReadProperty(CustomSpecCategoryIDProperty));
                // Queries for duplicates only when the name changed. Example: Original "Bolts",
                // current "Nuts" runs CheckInsert("Nuts") and throws if "Nuts" exists, while
                // saving "Bolts" unchanged skips the query.
                CheckUpdate(ReadProperty(CustomSpecCategoryProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomSpecCategoryUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategoryID", ReadProperty(CustomSpecCategoryIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCustomSpecCategoryUpdate, this);

                    // Refreshing both shadow values lets the same object be saved again without
                    // failing its own concurrency or duplicate checks.
                    LoadProperty<string>(OriginalCustomSpecCategoryProperty, ReadProperty(CustomSpecCategoryProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

        /// <summary>
        /// Deletes the TLCustomSpecCategory object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("CustomSpecCategory DataPortal_Delete");
            // Reuses the criteria-based delete with this object's own ID, so it goes through the
            // same checks.
            DataPortal_Delete(ReadProperty<int>(CustomSpecCategoryIDProperty));
        }

        /// <summary>
        /// Deletes the TLCustomSpecCategory object from database based on given criteria.
        /// </summary>
        /// <param name="criteria">The CustomSpecCategoryID of the TLCustomSpecCategory to delete.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Confirms the row still exists and matches this object's checksum before
                // deleting.
                CheckConcurrency(criteria);

                // Refuses to delete a category whose ID is still counted as a foreign key, so
                // referencing rows are never left behind.
                if (ForeignKeyInfoList.GetForeignKeyCount("CustomSpecCategoryID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }


                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomSpecCategoryDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategoryID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCustomSpecCategoryDelete, this);
                }
            }
        }



        #endregion
    }
}

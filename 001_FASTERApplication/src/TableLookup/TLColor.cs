using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLColor (Editable object).<br/>
    /// </summary>
    [Serializable]
    public class TLColor : BusinessBase<TLColor>
    {
        #region Business Properties and Methods

        //declare members
        private static readonly PropertyInfo<int> ColorIDProperty = RegisterProperty<int>(typeof(TLColor), new PropertyInfo<int>("ColorID", "Color ID"));
        /// <summary>
        /// The colour name is the unique key checked by CheckInsert, in addition to the numeric ID.
        /// </summary>
        private static readonly PropertyInfo<string> ColorProperty = RegisterProperty<string>(typeof(TLColor), new PropertyInfo<string>("Color", "Color"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLColor), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Holds the name as loaded, so CheckUpdate can skip the duplicate check when the name is
        /// unchanged.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalColorProperty = RegisterProperty<string>(typeof(TLColor), new PropertyInfo<string>("OriginalColor", "Original Color"));
        /// <summary>
        /// NotUndoable keeps the loaded checksum out of undo, so cancelling an edit does not roll
        /// back the concurrency baseline.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLColor), new PropertyInfo<uint>("Crc32", "Checksum"));

        //declare properties
        public int ColorID
        {
            get { return GetProperty(ColorIDProperty); }
        }

        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public string OriginalColor
        {
            get { return GetProperty(OriginalColorProperty); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Identifier
        /// </summary>
        protected override object GetIdValue()
        {
            // ColorID is 0 until DataPortal_Insert loads the generated ID.
            return ReadProperty(ColorIDProperty);
        }

        /// <summary>
        /// Add business rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            //mandatory/required fields
            BusinessRules.AddRule(new Required(ColorProperty));
            // Caps the name at 60 characters; Required also rejects an empty name before any save.
            BusinessRules.AddRule(new MaxLength(ColorProperty, 60));
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only to be used for Create Factory Method
        /// </summary>
        private TLColor()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Only to be used for Fetch Factory Method
        /// </summary>
        private TLColor(NullableDataReader dr)
        {
            // Marks the object as existing, so a later Save runs Update or DeleteSelf rather than
            // Insert.
            MarkOld(); //Always do this
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// check security rights to create
        /// </summary>
        public static bool CanAddObject()
        {          
            // These rights checks always return true, so the guards in the factory and Save
            // methods never throw while they stay unchanged.
            return true;
        }

        /// <summary>
        /// check security rights to get object
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// check security rights to delete
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// check security rights to edit
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new new <see cref="TLColor"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLColor"/> object.</returns>
        public static TLColor NewTLColor()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLColor"));
            }

            return DataPortal.Create<TLColor>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLColor"/> object, based on given parameters,
        /// from the database.
        /// </summary>
        /// <param name="colorID">The ColorID parameter value.</param>
        /// <returns>A reference to the fetched <see cref="TLColor"/> object.</returns>
        public static TLColor Get(int colorID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLColor"));
            }

            return DataPortal.Fetch<TLColor>(colorID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLColor"/> object, based on given parameters.
        /// </summary>
        /// <param name="colorID">The ColorID of the object to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int colorID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLColor"));
            }

            // Kept uncallable by the Obsolete error flag; deletion goes through marking the object
            // deleted and saving it.
            DataPortal.Delete<TLColor>(new SingleCriteria<TLColor, int>(colorID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLColor"/> object.
        /// </summary>
        /// <returns>A new object of type <see cref="TLColor"/>.</returns>
        public TLColor Save()
        {
            // Delete, add and edit checks are all applied; a deleted object must still pass the
            // edit check.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLColor"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLColor"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLColor"));
            }

            // The base Save returns a new instance; callers must use the returned object, not the
            // one they called Save on.
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Create
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            //call rules because these include default values that are to be passed to view
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a <see cref="TLColor"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="colorID">The Color ID.</param>
        private void DataPortal_Fetch(int colorID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLColorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ColorID", colorID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                    }
                }
            }

            // Reached only when no row exists for the ID.
            throw new DataPortalException(ExceptionResources.TLColorGet, this);
        }

        /// <summary>
        /// Loads a <see cref="TLColor"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader dr)
        {
            {
                LoadProperty(ColorIDProperty, dr.GetInt32("ColorID"));
                LoadProperty(ColorProperty, dr.GetString("Color"));
                LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

                // Set after the name is loaded so it records the stored name.
                LoadProperty(OriginalColorProperty, ReadProperty(ColorProperty));
                // The checksum covers the loaded fields; CheckConcurrency compares it with a fresh
                // read of the same row.
                LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            }
        }

        /// <summary>
        /// Inserts a new <see cref="TLColor"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate-name check runs in its own connection inside the same transaction
                // scope, before the insert.
                CheckInsert(ReadProperty(ColorProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLColorInsert"))
                {
                    SetParameters(ctx, cmd);

                    //output paramater
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ColorID", DbType.Int32));

                    // The insert must touch exactly the expected rows or the shared helper raises
                    // the TLColorNew error.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLColorNew, this);

                    //load the out parameters to this specific object
                    LoadProperty(ColorIDProperty, (int)cmd.Parameters["@p_ColorID"].Value);
                    LoadProperty(OriginalColorProperty, ReadProperty(ColorProperty));
                    // The checksum is recomputed after the ID is set, so a later update compares
                    // against the saved state.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Set parameters
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            //input parameters
            cmd.Parameters.Add(ctx.CreateParameter("@p_Color", ReadProperty(ColorProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }
        
        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLColor"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Color DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before uniqueness, so a stale copy fails with the
                // concurrency error even when the name is also a duplicate.
                CheckConcurrency(ReadProperty(ColorIDProperty));
                CheckUpdate(ReadProperty(ColorProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLColorUpdate"))
                {
                    SetParameters(ctx, cmd);

                    //primary key / where clause
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ColorID", ReadProperty(ColorIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLColorUpdate, this);
                    LoadProperty(OriginalColorProperty, ReadProperty(ColorProperty));
                    // The checksum is refreshed so a second save of this same object does not fail
                    // the concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Self deletes the <see cref="TLColor"/> 
        /// object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Color DataPortal_Delete");
            // Self-deletion reuses the criteria delete, so it also runs the concurrency and in-use
            // checks.
            DataPortal_Delete(ReadProperty(ColorIDProperty));
        }

        /// <summary>
        /// Deletes the Color object(s) from the database as specified in the given criteria
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A concurrency check runs before deletion too, so a stale copy cannot delete a
                // colour edited by someone else.
                CheckConcurrency(criteria);
                // Any row still referring to this ColorID blocks the delete with a foreign key
                // error.
                if (ForeignKeyInfoList.GetForeignKeyCount("ColorID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLColorDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ColorID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLColorDelete, this);
                }
            }
        }

        /// <summary>
        /// Check the uniqueness of the Color before inserting them in the database.
        /// </summary>
        /// <param name="color">Color Name.</param>
        private void CheckInsert(string color)
        {
            // check that no duplicate colors exist
            bool exists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLColorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Color", color));
                    // Any non-null first value counts as a match; a DBNull result would still
                    // count as existing.
                    exists = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Check the concurrency of Color data before updating them in the database.
        /// </summary>
        /// <param name="colorID">The Color ID</param>
        private void CheckConcurrency(int colorID)
        {
            TLColor color = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLColorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ColorID", colorID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // The row is loaded into a second TLColor, whose checksum is computed
                            // the same way as this object's.
                            color = new TLColor(dr);
                        }
                    }
                }
            }

            if (Equals(color, null))
            {
                // The row was deleted since this object was loaded.
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLColor"), this);
            }

            // A different checksum means the stored row changed after this object was loaded.
            if (!ReadProperty(Crc32Property).Equals(color.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLColor"), this);
            }
        }

        /// <summary>
        /// Check the uniqueness of the Color before updating them in the database.
        /// </summary>
        /// <param name="color">Color Name.</param>
        private void CheckUpdate(string color)
        {
            // Compares with the name as loaded; an exact match skips the duplicate lookup, since
            // the only match would be this row itself.
            if (color.Equals(ReadProperty(OriginalColorProperty)))
            {
                return;
            }

            // A changed name must not match any existing colour, using the same lookup as for
            // inserts.
            CheckInsert(color);
        }
        #endregion
    }
}

using System;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;
using System.Data.SqlClient;
using System.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Object imlpementation class for TLUnit.
    /// </summary>
    [Serializable()]
    public class TLUnit : BusinessBase<TLUnit>
    {
        #region Business Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private TLUnit() { }

        /// <summary>
        /// Constructor with DataReader
        /// </summary>
        /// <param name="dr"></param>
        private TLUnit(NullableDataReader dr)
        {
            // Marked old before loading so this copy counts as an existing row; it is used only as
            // the stored state to compare checksums against.
            MarkOld();
            Fetch(dr);
        }

        #region Identification

        /// <summary>
        /// Assigned only by loading from the database, so a new unit keeps the default 0 until the
        /// insert returns the generated ID.
        /// </summary>
        private static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(typeof(TLUnit), new PropertyInfo<int>("UnitID", "Unit ID"));

        /// <summary>
        /// Gets the Unit ID.
        /// </summary>
        /// <value>The Unit ID.</value>
        public int UnitID
        {
            get { return GetProperty<int>(UnitIDProperty); }
        }

        /// <summary>
        /// Returns the identifier of the current object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(UnitIDProperty);
        }

        #endregion Identification

        #region Business Rules

        /// <summary>
        /// Required and limited to 60 characters by the rules in AddBusinessRules.
        /// </summary>
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(TLUnit), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));

        /// <summary>
        /// Gets or sets the Unit Measure.
        /// </summary>
        /// <value>The Unit Measure.</value>
        public string UnitMeasure
        {
            get { return GetProperty<string>(UnitMeasureProperty); }
            set { SetProperty<string>(UnitMeasureProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLUnit), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Holds the name as last loaded from the database; CheckUpdate compares against it so
        /// keeping the same name skips the duplicate lookup.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalUnitMeasureProperty = RegisterProperty<string>(typeof(TLUnit), new PropertyInfo<string>("OriginalUnitMeasure", "Original UnitMeasure"));

        /// <summary>
        ///Handle data intregrity and concurrency.
        /// </summary>
        public string OriginalUnitMeasure
        {
            get { return GetProperty<string>(OriginalUnitMeasureProperty); }
        }

        /// <summary>
        /// Checksum over the loaded fields; CheckConcurrency refuses a save or delete when it no
        /// longer matches the stored row's checksum. Kept out of undo so cancelling an edit cannot
        /// roll it back to a stale value.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLUnit), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        ///Update, Insert, Delete concurrency check.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

        /// <summary>
        /// Adds the object validation rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new Required(UnitMeasureProperty));
            BusinessRules.AddRule(new MaxLength(UnitMeasureProperty, 60));
        }

        #endregion Business Rules

        #region Factory Methods

        /// <summary>
        /// Whether the business logic provides support to add a new object.
        /// </summary>
        /// <returns>True if the user is allowed to add the object.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Whether the business logic provides support to retrieve an object.
        /// </summary>
        /// <returns>True if the user is allowed to retrieve the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Whether the business logic provides support to delete an object.
        /// </summary>
        /// <returns>True if the user is allowed to delete the object.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Whether the business logic provides support to update an object.
        /// </summary>
        /// <returns>True if the user is allowed to update the object.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Create a new object.
        /// </summary>
        public static TLUnit NewTLUnit()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(TLUnit).Name));

            return DataPortal.Create<TLUnit>();
        }

        /// <summary>
        /// Retrieves an existing object.
        /// </summary>
        /// <param name="unitID"></param>
        /// <returns><see>TLUnit</see></returns>
        public static TLUnit Get(int unitID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLUnit).Name));

            return DataPortal.Fetch<TLUnit>(unitID);
        }

        /// <summary>
        /// Delete an existing object. This is an overload method.
        /// </summary>
        /// <param name="unitID"></param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int unitID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, typeof(TLUnit).Name));

            DataPortal.Delete<TLUnit>(new SingleCriteria<TLUnit, int>(unitID));
        }

        /// <summary>
        /// Save an existing object.
        /// </summary>
        /// <returns><see>TLUnit</see></returns>
        public new TLUnit Save()
        {
            // Only one permission is checked per save: delete for deleted objects, add for new
            // ones, edit otherwise.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, typeof(TLUnit).Name));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(TLUnit).Name));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, typeof(TLUnit).Name));

            return base.Save();
        }

        #endregion Factory Methods

        #region Data Access

        /// <summary>
        ///Invoked when a new object is created.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the rules at once so an empty new unit starts out invalid because of the
            // Required rule.
            CheckObjectRules();
        }

        /// <summary>
        ///Retrieves an existing object from the database.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UnitID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // No row for the ID means the unit does not exist, so the fetch fails
                        // instead of returning an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLUnitGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(UnitIDProperty, dr.GetInt32("UnitID"));
            LoadProperty<string>(UnitMeasureProperty, dr.GetString("UnitMeasure"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The name is copied only after it is loaded, so the original always matches what was
            // read.
            LoadProperty<string>(OriginalUnitMeasureProperty, ReadProperty<string>(UnitMeasureProperty));
            // The checksum is taken last, after every field is loaded, so it covers the full
            // stored state.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));

        }
        /// <summary>
        ///Called by the Save method to insert a new object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A name that already exists is refused before anything is written.
                CheckInsert(ReadProperty<string>(UnitMeasureProperty));
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitInsert"))
                {
                    SetParameters(mgr, cmd);
                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_UnitID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLUnitNew, this);

                    // The new ID comes back through the output parameter; the checksum is
                    // recomputed after it so later saves compare against the inserted state.
                    LoadProperty<int>(UnitIDProperty, Convert.ToInt32(cmd.Parameters["@p_UnitID"].Value));
                    LoadProperty<string>(OriginalUnitMeasureProperty, ReadProperty<string>(UnitMeasureProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitMeasure", ReadProperty<string>(UnitMeasureProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
        }

        /// <summary>
        ///Called by the Save method to update an existing object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Unit DataPortal_Update");
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the name, so a row changed or removed by someone
                // else is reported as such rather than as a duplicate name.
                CheckConcurrency(ReadProperty<int>(UnitIDProperty));
                CheckUpdate(ReadProperty<string>(UnitMeasureProperty));
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitUpdate"))
                {
                    SetParameters(mgr, cmd);
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UnitID", ReadProperty<int>(UnitIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLUnitUpdate, this);
                    // Refreshed after writing so a second save of this same object passes the
                    // concurrency check.
                    LoadProperty<string>(OriginalUnitMeasureProperty, ReadProperty<string>(UnitMeasureProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        ///Called by the Save method to delete an existing object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Unit DataPortal_Delete");
            DataPortal_Delete(ReadProperty<int>(UnitIDProperty));
        }

        /// <summary>
        ///Delete an object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The caller's copy must still match the stored row before deleting, so a unit
                // changed by someone else since loading is not removed.
                CheckConcurrency(criteria);
                // A unit still referenced through UnitID is refused before the delete is issued.
                if (ForeignKeyInfoList.GetForeignKeyCount("UnitID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UnitID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLUnitDelete, this);
                }
            }
        }

        /// <summary>
        ///Checks for Inserts.
        /// </summary>
        /// <param name="unitMeasure"></param>
        private void CheckInsert(string unitMeasure)
        {
            bool isEntityExist = false;
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UnitMeasure", unitMeasure));
                    // Any non-null first value from the name lookup counts as an existing unit.
                    isEntityExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (isEntityExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(string unitMeasure)
        {
            // An unchanged name needs no duplicate check; comparing against the loaded name stops
            // the unit from clashing with itself. A null name here would throw, but the Required
            // rule is expected to block that first.
            if (unitMeasure.Equals(ReadProperty<string>(OriginalUnitMeasureProperty)).Equals(true))
                return;
   
            CheckInsert(unitMeasure);
        }

        private void CheckConcurrency(int unitID)
        {
            TLUnit tmp = null;
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UnitID", unitID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            tmp = new TLUnit(dr);
                    }
                }
            }
            // Throws if the row is gone, or if its checksum differs from the one taken when this
            // object was loaded or last saved.
            if (object.Equals(tmp, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, typeof(TLUnit).Name), this);
            else if (ReadProperty<uint>(Crc32Property).Equals(tmp.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, typeof(TLUnit).Name), this);
        }

        #endregion Data Access
        #endregion
    }
}

using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// Child object for one field of a fuel import layout, tying the layout to a transformation
    /// setting. Loaded from a reader by the list, or fetched alone by Get, and saved with its
    /// leading-zero setting through SaveLeadingZeroTransformation.
    /// </summary>
    [Serializable()]
    public class FuelImportLayoutTransformation : BusinessBase<FuelImportLayoutTransformation>
    {
        private static readonly PropertyInfo<int> FuelImportLayoutTransformationIDProperty = RegisterProperty<int>(c => c.FuelImportLayoutTransformationID);
        private static readonly PropertyInfo<int> FuelImportLayoutIDProperty = RegisterProperty<int>(c => c.FuelImportLayoutID);
        private static readonly PropertyInfo<int> TransformationTypeIDProperty = RegisterProperty<int>(c => c.TransformationTypeID);
        private static readonly PropertyInfo<DataTransformationType> FuelImportDataTransformationProperty = RegisterProperty<DataTransformationType>(c => c.FuelImportDataTransformation);
        private static readonly PropertyInfo<FuelImportLeadingZeroTransformation> FuelImportLeadingZeroTransformationProperty = RegisterProperty<FuelImportLeadingZeroTransformation>(c => c.FuelImportLeadingZeroTransformation);
        /// <summary>
        /// Excluded from undo so that a CancelEdit cannot roll the checksum back to a value that no
        /// longer matches the stored row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        private static readonly PropertyInfo<int> FieldIDProperty = RegisterProperty<int>(c => c.FieldID);
        private static readonly PropertyInfo<string> FieldDescProperty = RegisterProperty<string>(c => c.FieldDesc);

        public int FuelImportLayoutTransformationID => GetProperty(FuelImportLayoutTransformationIDProperty);
        public int FuelImportLayoutID { get => GetProperty(FuelImportLayoutIDProperty); set => SetProperty(FuelImportLayoutIDProperty, value); }
        public int TransformationTypeID { get => GetProperty(TransformationTypeIDProperty); set => SetProperty(TransformationTypeIDProperty, value); }

        public DataTransformationType FuelImportDataTransformation
        {
            get => GetProperty(FuelImportDataTransformationProperty);
            set => SetProperty(FuelImportDataTransformationProperty, value);
        }
        public FuelImportLeadingZeroTransformation FuelImportLeadingZeroTransformation
        {
            get => GetProperty(FuelImportLeadingZeroTransformationProperty);
            set => SetProperty(FuelImportLeadingZeroTransformationProperty, value);
        }
        public UInt32 Crc32 => GetProperty(Crc32Property);
        public int FieldID => GetProperty(FieldIDProperty);
        public string FieldDesc => GetProperty(FieldDescProperty);

        /// <summary>
        /// Private so that instances come only from the factory methods, the data portal or the
        /// reader constructor.
        /// </summary>
        private FuelImportLayoutTransformation() { }

        /// <summary>
        /// Used by the list fetch and by CheckConcurrency. The row comes from the database, so the
        /// object is marked old and Save performs an update or delete, never an insert.
        /// </summary>
        internal FuelImportLayoutTransformation(SafeDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
            Fetch(rdr);
        }
        #region Factory Methods
        /// <summary>
        /// Checks if the current user is authorized to create a new <see cref="FuelImportLayoutTransformation"/> in the current
        /// <see cref="Csla.ApplicationContext.LocalContext">LocalContext</see>.
        /// </summary>
        /// <returns>A value indicating if the user is authorized to perform the task.</returns>
        public static bool CanAddObject()
        {
            return FuelPermission.Check(FuelPerm.Layout);
        }

        /// <summary>
        /// Checks if the current user is authorized to retrieve an instance of <see cref="FuelImportLayoutTransformation"/> in the current
        /// <see cref="Csla.ApplicationContext.LocalContext">LocalContext</see>.
        /// </summary>
        /// <returns>A value indicating if the user is authorized to perform the task.</returns>
        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.Layout);
        }

        /// <summary>
        /// Checks if the current user is authorized to delete an instance of <see cref="FuelImportLayoutTransformation"/> in the current
        /// <see cref="Csla.ApplicationContext.LocalContext">LocalContext</see>.
        /// </summary>
        /// <returns>A value indicating if the user is authorized to perform the task.</returns>
        public static bool CanDeleteObject()
        {
            return FuelPermission.Check(FuelPerm.Layout);
        }

        /// <summary>
        /// Checks if the current user is authorized to change an instance of <see cref="FuelImportLayoutTransformation"/> in the current
        /// <see cref="Csla.ApplicationContext.LocalContext">LocalContext</see>.
        /// </summary>
        /// <returns>A value indicating if the user is authorized to perform the task.</returns>
        public static bool CanEditObject()
        {
            return FuelPermission.Check(FuelPerm.Layout);
        }
        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="FuelImportLayoutTransformation"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="FuelImportLayoutTransformation"/> object.</returns>
        public static FuelImportLayoutTransformation NewFuelImportLayoutTransformation()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportLayoutTransformation"));
            return DataPortal.Create<FuelImportLayoutTransformation>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="FuelImportLayoutTransformation"/> object based on the given fuelImportTransformationLayoutID.
        /// </summary>
        /// <param name="fuelImportTransformationLayoutID">The Criteria.</param>
        /// <returns>A reference to the fetched <see cref="FuelImportLayoutTransformation"/> object.</returns>
        public static FuelImportLayoutTransformation Get(int fuelImportTransformationLayoutID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLayoutTransformation"));
            return DataPortal.Fetch<FuelImportLayoutTransformation>(new FuelImportTransformationCriteria(null, fuelImportTransformationLayoutID, null));
        }

        #endregion
        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        /// <returns>A reference to the updated object.</returns>
        public FuelImportLayoutTransformation Save()
        {
            // Each applicable permission is checked in turn. Every save, including a delete or an
            // insert, must also pass CanEditObject.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FuelImportLayoutTransformation"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportLayoutTransformation"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "FuelImportLayoutTransformation"));
            return base.Save();
        }
        #endregion
        #region Data Access
        /// <summary>
        /// Create new instance
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
        }
        /// <summary>
        /// Fetch data contents.
        /// </summary>
        private void DataPortal_Fetch(FuelImportTransformationCriteria criteria)
        {

            // The criteria carry three optional IDs. A missing ID is sent as DBNull so the stored
            // procedure can treat it as no filter, and the transformation type is never filtered
            // here.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutTransformationGet"))
                {
                    if (criteria.FuelImportConfigurationID.HasValue) cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria.FuelImportConfigurationID));
                    else cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID",DBNull.Value));
                    if (criteria.FuelImportLayoutTransformationID.HasValue) cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", criteria.FuelImportLayoutTransformationID));
                    else cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", DBNull.Value));
                    if (criteria.FuelImportLayoutID.HasValue) cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", criteria.FuelImportLayoutID));
                    else cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", DBNull.Value));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransformationTypeID", DBNull.Value)); 

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. If there are no rows, the fetch fails
                        // instead of returning an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.FuelImportConfigurationGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetch data contents.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            LoadProperty(FuelImportLayoutTransformationIDProperty, dr.GetInt32("FuelImportLayoutTransformationID"));
            LoadProperty(FuelImportLayoutIDProperty, dr.GetInt32("FuelImportLayoutID"));
            LoadProperty(TransformationTypeIDProperty, dr.GetInt32("TransformationTypeID"));
            // The transformation type ID is used as the key of the leading-zero setting, so this
            // makes a second fetch for every row read.
            LoadProperty(FuelImportLeadingZeroTransformationProperty, FuelImportLeadingZeroTransformation.Get(ReadProperty(TransformationTypeIDProperty)));
            LoadProperty(FieldIDProperty, dr.GetInt32("FieldID"));
            LoadProperty(FieldDescProperty, dr.GetString("FieldDesc"));
            // The data transformation type is not stored in the row and is always reset to Default
            // on load.
            LoadProperty(FuelImportDataTransformationProperty, DataTransformationType.Default);
            // The checksum is taken after every field is loaded, as it is in Insert, Update and
            // CheckConcurrency, so the values match.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Insert data contents.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutTransformationInsert"))
                {
                    SetValues(ctx, cmd);
                    // The procedure returns the new key through this output parameter, and the key
                    // is read back after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_FuelImportLayoutTransformationID", DbType.Int32));
                    // Fails unless the procedure reports affected rows, so an insert that changed
                    // nothing does not go unnoticed.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportConfigurationNew, this);
                    LoadProperty(FuelImportLayoutTransformationIDProperty, (int)cmd.Parameters["@p_FuelImportLayoutTransformationID"].Value);
                    // The stored row is read back so that the field, its description, the
                    // leading-zero setting and the checksum match what a later update compares.
                    DataPortal_Fetch(new FuelImportTransformationCriteria(null, ReadProperty(FuelImportLayoutTransformationIDProperty), null));
                }
            }

        }

        /// <summary>
        /// Update data contents.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("FuelImportLayoutTransformation DataPortal_Update");

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the update command. If the stored row is gone or its checksum
                // differs, the update throws and nothing is written.
                CheckConcurrency(ReadProperty(FuelImportLayoutTransformationIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutTransformationUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", ReadProperty(FuelImportLayoutTransformationIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportConfigurationUpdate, this);
                    // Read back so that a second save of the same instance passes
                    // CheckConcurrency.
                    DataPortal_Fetch(new FuelImportTransformationCriteria(null, ReadProperty(FuelImportLayoutTransformationIDProperty), null));
                }
            }

        }

        /// <summary>
        /// Self deletion.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(FuelImportLayoutTransformationIDProperty));
        }

        /// <summary>
        /// Delete data contents.
        /// </summary>
        /// <param name="fuelImportLayoutTransformationID">The FuelImportLayoutTransformationID.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int fuelImportLayoutTransformationID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A delete also requires an unchanged row, so it cannot remove a record that
                // someone else has edited since it was loaded.
                CheckConcurrency(fuelImportLayoutTransformationID);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutTransformationDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", fuelImportLayoutTransformationID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportConfigurationDelete, this);
                }
            }
        }

        /// <summary>
        /// Set the parameters for insert or update.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", ReadProperty(FuelImportLayoutIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransformationTypeID", ReadProperty(TransformationTypeIDProperty)));
        }
        /// <summary>
        /// Check concurrency.
        /// </summary>
        private void CheckConcurrency(int fuelImportLayoutTransformationID)
        {
            FuelImportLayoutTransformation dbBalanceTransfer = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutTransformationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", fuelImportLayoutTransformationID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", DBNull.Value));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", DBNull.Value));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransformationTypeID", DBNull.Value));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            dbBalanceTransfer = new FuelImportLayoutTransformation(dr);
                    }
                }
            }

            if (object.Equals(dbBalanceTransfer, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, this.GetType().Name), this);
            }
            else
            {
                if (ReadProperty(Crc32Property).Equals(dbBalanceTransfer.Crc32).Equals(false))
                {
                    throw new DataPortalException(String.Format(StringResources.ConcurrencyException, this.GetType().Name), this);
                }
            }
        }

        /// <summary>
        /// Saves the leading-zero setting first, then stores its key as this transformation's type
        /// ID and saves this object, all inside a single data portal command. Returns the saved
        /// transformation, with its ID, for the caller to use in place of the one passed in.
        /// </summary>
        public static FuelImportLayoutTransformation SaveLeadingZeroTransformation(FuelImportLayoutTransformation fuelImportLayoutTransformation, FuelImportLeadingZeroTransformation fuelImportLeadingZeroTransformation)
        {
            return DataPortal.Execute(new SaveLeadingZeroTransformationCommand(fuelImportLayoutTransformation, fuelImportLeadingZeroTransformation)).FuelImportLayoutTransformation;
        }

        [Serializable()]
        private class SaveLeadingZeroTransformationCommand : CommandBase<SaveLeadingZeroTransformationCommand>
        {
            public FuelImportLeadingZeroTransformation FuelImportLeadingZeroTransformation { get; set; }
            public FuelImportLayoutTransformation FuelImportLayoutTransformation { get; set; }

            public SaveLeadingZeroTransformationCommand(FuelImportLayoutTransformation fuelImportLayoutTransformation, FuelImportLeadingZeroTransformation fuelImportLeadingZeroTransformation)
            {
                FuelImportLeadingZeroTransformation = fuelImportLeadingZeroTransformation;
                FuelImportLayoutTransformation = fuelImportLayoutTransformation;
            }

            protected override void DataPortal_Execute()
            {
                // The results of Save are kept because Save returns the persisted instance, which
                // carries the ID assigned on insert.
                FuelImportLeadingZeroTransformation = FuelImportLeadingZeroTransformation.Save();
                // Must follow the save above, because a new setting has no ID until it is stored.
                FuelImportLayoutTransformation.TransformationTypeID = FuelImportLeadingZeroTransformation.FuelImportLeadingZeroTransformationID;
                FuelImportLayoutTransformation = FuelImportLayoutTransformation.Save();
            }
        }

        #endregion
    }
}

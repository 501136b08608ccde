using System;
using System.Data;

using FASTER.Application.Common;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Core;
using System.Security;
using FASTER.Application.Security;
using System.Reflection;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLModel (editable root business object).
    /// </summary>
    [Serializable]
    public class TLModel : BusinessBase<TLModel>
    {
        #region Business Properties and Methods

        //Declare properties
        private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(typeof(TLModel), new PropertyInfo<int>("ModelID", "Model ID"));

        /// <summary>
        /// Make the model belongs to. The rule below requires it to be at least 1, so a new object
        /// with the default 0 is invalid until a make is set.
        /// </summary>
        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(typeof(TLModel), new PropertyInfo<int>("MakeID", "Make ID"));

        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(TLModel), new PropertyInfo<string>("Model", "Model"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLModel), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Snapshot of Model as last loaded from the database. CheckUpdate compares against it to
        /// decide whether the uniqueness query is needed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalModelProperty = RegisterProperty<string>(typeof(TLModel), new PropertyInfo<string>("OriginalModel", "Original Model"));

        /// <summary>
        /// Snapshot of MakeID as last loaded. CheckUpdate uses it for uniqueness, and CheckInUse
        /// uses it to look for assets still tied to the old make.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalMakeIDProperty = RegisterProperty<int> (c => c.OriginalMakeID);

        /// <summary>
        /// Checksum of the loaded field values, used for optimistic concurrency. NotUndoable keeps
        /// CancelEdit from rolling it back, so it keeps describing the last database state, not an
        /// undone edit level.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLModel), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Gets the Model ID.
        /// </summary>
        /// <value>The Model ID.</value>
        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
        }

        /// <summary>
        /// Gets or sets the Make ID.
        /// </summary>
        /// <value>The Make ID.</value>
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set
            {
                SetProperty(MakeIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Model.
        /// </summary>
        /// <value>The Model.</value>
        public String Model
        {
            get { return GetProperty(ModelProperty); }
            set
            {
                SetProperty(ModelProperty, value);
            }
        }

        /// <summary>
        /// Gets the Is obsolete.
        /// </summary>
        /// <value>The Is obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set
            {
                SetProperty(IsObsoleteProperty, value);
            }
        }
        /// <summary>
        /// Gets the Original Model.
        /// </summary>
        /// <value>The Original Model.</value>
        public String OriginalModel
        {
            get { return GetProperty(OriginalModelProperty); }
        }

        /// <summary>
        /// Gets the Original Make ID.
        /// </summary>
        /// <value>The Original Make ID.</value>
        public int OriginalMakeID
        {
            get { return GetProperty(OriginalMakeIDProperty); }
        }

        /// <summary>
        /// Gets the crc32.
        /// </summary>
        /// <value>The crc32.</value>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Returns the properties used to uniquely identify a business object.
        /// </summary>
        protected override object GetIdValue()
        {
            // Identity is the database key only. New objects all share the default 0 until the
            // insert loads the generated ID.
            return ReadProperty<int>(ModelIDProperty);
        }

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Model must be non-empty and at most 60 characters, and MakeID must be 1 or more.
            // CheckUpdate calls Equals on Model, so it relies on Required keeping Model non-null
            // before a save reaches the database.
            BusinessRules.AddRule(new Required(ModelProperty));
            BusinessRules.AddRule(new MaxLength(
                ModelProperty, 60));
            BusinessRules.AddRule(new MinValue<int>(
                MakeIDProperty, 1));
        }

        #endregion // Business Methods

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can create a new object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete the object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can delete object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit the object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="TLModel"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLModel"/> object.</returns>
        public static TLModel NewTLModel()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException (string.Format (ExceptionResources.ObjectAddNotAllowed, "TLModel"));

            return DataPortal.Create<TLModel> ();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLModel"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLModel"/> object.</returns>
        public static TLModel Get(int modelID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectViewNotAllowed, "TLModel"));

            return DataPortal.Fetch<TLModel> (modelID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLModel"/> object.
        /// </summary>
        /// <param name="modelID">The Model ID.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int modelID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectDeleteNotAllowed, "TLModel"));

            DataPortal.Delete<TLModel> (new SingleCriteria<TLModel, int>(modelID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLModel"/> object.
        /// </summary>
        /// <returns>A reference to the saved <see cref="TLModel"/> object.</returns>
        /// <exception cref="System.Security.SecurityException">Thrown when user is not allowed to edit the Model.</exception>
        public new TLModel Save()
        {
            // The delete and add checks apply only in their own states, but the edit check below
            // runs for every save, including inserts and deletes.
            if (this.IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectDeleteNotAllowed, "TLModel"));
            
            if (this.IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectAddNotAllowed, "TLModel"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectUpdateNotAllowed, "TLModel"));

            return base.Save();
        }

        private TLModel()
        { /* Require use of factory method */ }

        /// <summary>
        /// Used by CheckConcurrency to build a fresh copy from a reader. MarkOld runs first so the
        /// copy is treated as an existing row, not a new one.
        /// </summary>
        internal TLModel(NullableDataReader rdr)
        {
            // load from DataReader
            MarkOld();
            Fetch(rdr);
        }

        #endregion // Factory Methods

        #region Data Access
        
        /// <summary>
        /// RunLocal lets creation run where it is called without a database trip. Checking rules
        /// here makes a blank object report as invalid at once, because the required Model and the
        /// MakeID minimum fail.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            //validate now so that all business rules get checked
            //which will mark bro as not valid
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a <see cref="TLModel"/> object from the database.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            // A missing row is raised as an error, not returned as an empty
                            // object.
                            throw new DataPortalException(ExceptionResources.TLModelGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLModel"/> object from the given DataReader.
        /// </summary>
        /// <param name="rdr">The DataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ModelIDProperty, rdr.GetInt32("ModelID"));
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(ModelProperty, rdr.GetString("Model"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The originals are copied from the values just loaded, so this must come after the
            // Model and MakeID loads.
            LoadProperty(OriginalModelProperty, ReadProperty(ModelProperty));
            LoadProperty(OriginalMakeIDProperty, ReadProperty(MakeIDProperty));
            // The checksum is taken last so it covers every value loaded above. CheckConcurrency
            // later compares it with the checksum of a fresh load of the same row.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts a new <see cref="TLModel"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Runs inside a TransactionScope, so the uniqueness query and the insert share one
            // transaction. A duplicate throws before anything is written.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //Check Model uniqueness for the Make
                //if exist we give the exception to client for proper handling
                CheckInsert(this.ReadProperty(ModelProperty), this.ReadProperty(MakeIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelInsert"))
                {
                    SetValues(ctx, cmd);

                    // The new key comes back through this output parameter and is only readable
                    // after ExecuteNonQuery.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModelID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLModelNew, this);
                    LoadProperty(ModelIDProperty, (int)cmd.Parameters["@p_ModelID"].Value);
                    LoadProperty(OriginalModelProperty, ReadProperty(ModelProperty));
                    LoadProperty(OriginalMakeIDProperty, ReadProperty(MakeIDProperty));
                    // The checksum is recomputed after the generated ID is loaded, so a later
                    // update compares against the saved state.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLModel"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Order matters: first confirm the row still exists and is unchanged, then check
                // uniqueness, then check use by assets, and only then write. Any failure throws
                // before the update runs.
                CheckConcurrency(this.ReadProperty<int>(ModelIDProperty));

                //Check Model uniqueness for the Make if user changed it
                //if changed and exist we give the exception to client for proper handling
                CheckUpdate(this.ReadProperty(ModelProperty), this.ReadProperty(MakeIDProperty));

                // Passes the original make, so the asset lookup finds assets recorded under the
                // make the model is moving away from.
                CheckInUse(this.ReadProperty(OriginalMakeIDProperty), this.ReadProperty(ModelIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelUpdate"))
                {
                    SetValues(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", this.ReadProperty(ModelIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLModelUpdate, this);
                    LoadProperty(OriginalModelProperty, ReadProperty(ModelProperty));
                    LoadProperty(OriginalMakeIDProperty, ReadProperty(MakeIDProperty));
                    // The checksum is refreshed from the values just written, so a second save of
                    // this same object passes the concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }

            }
        }

        /// <summary>
        /// Description: Function that is used by both DataPortal_Insert and DataPortal_Update to assign new values to parameters 
        /// </summary>
        /// <param name="ctx">SQL Connection</param>
        /// <param name="cmd">SQL Statement reference for appending new parameters</param>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Shared by insert and update. Update adds @p_ModelID after these, while insert adds
            // it as an output parameter.
            cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", this.ReadProperty(MakeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Model", this.ReadProperty(ModelProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Self deletes the <see cref="TLModel"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by this object's own key, so the concurrency and foreign-key checks below
            // apply to self-deletes too.
            DataPortal_Delete (this.ReadProperty(ModelIDProperty));
        }

        /// <summary>
        /// Deletes the <see cref="TLModel"/> object identified by the given ID from database.
        /// </summary>
        /// <param name="criteria">The criteria which is the TLModel ID</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete (int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //check if already modified, deleted by other client, throw specific exception for proper handling by client 
                CheckConcurrency (criteria);

                //Check Model is in use, if yes, throw exception for proper error handling
                if (ForeignKeyInfoList.GetForeignKeyCount("ModelID", criteria) > 0) //if in use
                {
                    throw new Csla.DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", criteria));
                    // The delete must affect rows, checked by CheckRowsAffected. Otherwise
                    // TLModelDelete is raised.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLModelDelete, this);
                }
            }
        }

        /// <summary>
        /// Reloads the row by ID and compares checksums. A missing row gives EntityNotExist, and a
        /// changed row gives ConcurrencyException, so the client can tell the two cases apart.
        /// </summary>
        private void CheckConcurrency(int modelID)
        {
            TLModel modelTemp = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", modelID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // The constructor marks the copy as old and computes its checksum the
                            // same way Fetch does for this object.
                            modelTemp = new TLModel(dr);
                        }
                    }
                }
            }

            if (Object.Equals(modelTemp, null))
            {
                throw new Csla.DataPortalException(String.Format(StringResources.EntityNotExist, "TLModel"), this);
            }
            else if (this.ReadProperty(Crc32Property).Equals(modelTemp.Crc32).Equals(false))
            {
                throw new Csla.DataPortalException(string.Format (StringResources.ConcurrencyException, "TLModel"), this);
            }
        }

        /// <summary>
        /// Existence test by make and model name. Any non-null scalar from TLModelGet counts as an
        /// existing row, and a null means none.
        /// </summary>
        private void CheckInsert(string model, int makeID)
        {
            bool isExists = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Model", model));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", makeID));

                    isExists = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (isExists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        private void CheckUpdate(string model, int makeID)
        {
            // Skips the query only when both the name and the make are unchanged. Changing either
            // one re-runs the uniqueness check, so a model moved to a make that already has that
            // name is rejected.
            if (model.Equals(this.ReadProperty(OriginalModelProperty)).Equals(true) 
                && makeID == this.ReadProperty(OriginalMakeIDProperty))
            {
                return;
            }
            else
            {
                CheckInsert(model, makeID);
            }
        }

        /// <summary>
        /// Blocks moving a model to another make while assets still record it under its original
        /// make.
        /// </summary>
        private void CheckInUse(int makeID, int modalID)
        {
            // The make is unchanged, so existing assets are unaffected and no query is needed.
            if (makeID.Equals(this.ReadProperty(MakeIDProperty)).Equals(true))
            {
                return;
            }

            bool isExists = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", modalID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", makeID));

                    // Any non-null scalar from AssetGet means at least one asset uses this model
                    // with the original make.
                    isExists = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (isExists)
            {
                throw new DataPortalException(StringResources.ModalIsInUse, this);
            }
        }

        #endregion // Data Access

        #region Is Exists


        /// <summary>
        /// Description: Determines whether a Model exists for the given Make
        /// </summary>
        public static bool IsExists(int makeID, string model)
        {

            // Runs through the data portal, so the query executes wherever the portal is
            // configured to reach the database.
            return Csla.DataPortal.Execute<TLModelIsExistsCommand>(new TLModelIsExistsCommand(makeID, model)).IsExist;

        }

        /// <summary>
        /// Checks whether a Model exists for a Make.
        /// </summary>
        [Serializable]
        private class TLModelIsExistsCommand : CommandBase<TLModelIsExistsCommand>
        {
            private readonly int _makeID;
            private readonly string _model;
            private bool _isExist;

            public bool IsExist
            {
                get { return _isExist; }
            }

            public TLModelIsExistsCommand(int makeID, string model)
            {
                _makeID = makeID;
                _model = model;
                _isExist = false;
            }

            /// <summary>
            /// Checks the database for the Model.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", _makeID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Model", _model));

                        // A non-null scalar means a model with this name exists for the make.
                        _isExist = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// TLModelInfo (read only object).
    /// </summary>
    /// <remarks>
    /// This is a read-only base class that automatically
    /// implements the necessary interfaces
    /// for a typical CSLA .NET read-only business object. 
    /// </remarks>
    [Serializable]
    public class TLModelInfo : ReadOnlyBase<TLModelInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(typeof(TLModelInfo), new PropertyInfo<int>("ModelID", "Model ID"));

        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(typeof(TLModelInfo), new PropertyInfo<int>("MakeID", "Make ID"));

        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(TLModelInfo), new PropertyInfo<string>("Model", "Model"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLModelInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Display text combining name and key, filled in Fetch.
        /// </summary>
        private static readonly PropertyInfo<string> ModelExProperty = RegisterProperty<string>(typeof(TLModelInfo), new PropertyInfo<string>("ModelEx", "Model Extended"));

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);

        /// <summary>
        /// Gets the Model ID.
        /// </summary>
        /// <value>The Model ID.</value>
        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
        }

        /// <summary>
        /// Gets the Make ID.
        /// </summary>
        /// <value>The Make ID.</value>
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
        }

        /// <summary>
        /// Gets the Model.
        /// </summary>
        /// <value>The Model.</value>
        public String Model
        {
            get { return GetProperty(ModelProperty); }
        }

        /// <summary>
        /// Gets the Is obsolete.
        /// </summary>
        /// <value>The Is obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Gets the Model extended.
        /// </summary>
        /// <value>The Model extended.</value>
        public string ModelEx
        {
            get { return GetProperty(ModelExProperty); }
        }

        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        /// <summary>
        /// Returns the properties used to uniquely identify a business object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(ModelIDProperty);
        }

        #endregion // Business Methods

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can retrieve the object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLModelInfo"/> object identified by the given id.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLModelInfo"/> object.</returns>
        public static TLModelInfo GetInfo(int modelID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectViewNotAllowed, "TLModelInfo"));

            return DataPortal.Fetch<TLModelInfo> (modelID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLModelInfo"/> object identified by the given MakeID and Model.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLModelInfo"/> object.</returns>
        public static TLModelInfo GetInfo(int makeID, String model)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectViewNotAllowed, "TLModelInfo"));

            // Looks up by make and model name. It throws when no row matches, not returning null.
            return DataPortal.Fetch<TLModelInfo> (new Criteria (makeID, model));
        }

        /// <summary>
        /// Loads a <see cref="TLModelInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="makeID">The MakeID.</param>
        public static TLModelInfo GetInfo(int makeID, string model, bool? isObsolete)
        {
            // A null isObsolete means no filter on obsolete status. A value makes the fetch fail
            // unless the row's status matches. No permission check runs here.
            return Csla.DataPortal.Fetch<TLModelInfo>(new TLModelCriteria()
            {
                MakeID = makeID,
                Model = model,
                IsObsolete = isObsolete
            });
        }

        private TLModelInfo() { /* Require use of factory method */ }

        internal TLModelInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion // Factory Methods

        #region Data Access

        /// <summary>
        /// Criteria for the make-plus-name lookup. It is serializable so it can cross the data
        /// portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _makeID;
            private readonly string _model;

            public int MakeID
            {
                get { return _makeID; }
            }
            public String Model
            {
                get { return _model; }
            }
     
            public Criteria(int makeID, String model)
            {
                this._makeID = makeID;
                this._model = model;
            }
        }

        /// <summary>
        /// Loads a <see cref="TLModelInfo"/> object.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLModelInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLModelInfo"/> object.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", criteria.MakeID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Model", criteria.Model));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLModelInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLModelInfo"/> object.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        void DataPortal_Fetch(TLModelCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", criteria.MakeID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Model", criteria.Model));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // Only the first row returned is tested. A status mismatch raises the
                            // same error as a missing row, so callers cannot tell the two apart.
                            if ((criteria.IsObsolete != null))
                            {
                                if ((criteria.IsObsolete != null) && 
                                    dr.GetBoolean("IsObsolete").Equals(criteria.IsObsolete.Value) == false)
                                {
                                    throw new DataPortalException(ExceptionResources.TLModelInfoGet, this);
                                }
                            }

                            this.Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLModelInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLModelInfo"/> object from the given DataReader.
        /// </summary>
        /// <param name="rdr">The DataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ModelIDProperty, rdr.GetInt32("ModelID"));
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(ModelProperty, rdr.GetString("Model"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // Example: Model "X200" with ModelID 15 gives "X200 [15]". ModelID must be loaded
            // before this line.
            LoadProperty(ModelExProperty, string.Format("{0} [{1}]", ReadProperty(ModelProperty), ReadProperty(ModelIDProperty)));
            // The reader must supply a Make column in addition to the model columns.
            LoadProperty(MakeProperty, rdr.GetString("Make"));
        }

        /// <summary>
        /// Criteria for the filtered single lookup. IsObsolete is nullable so that null can mean
        /// "any status".
        /// </summary>
        [Serializable()]
        private class TLModelCriteria : CriteriaBase<TLModelCriteria>
        {
            public static readonly PropertyInfo<int>
                MakeIDProperty = RegisterProperty<int>(c => c.MakeID);

            public static readonly PropertyInfo<string>
                ModelProperty = RegisterProperty<string>(c => c.Model);

            public static readonly PropertyInfo<bool?>
                IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);

            public int MakeID
            {
                get { return ReadProperty(MakeIDProperty); }
                set { LoadProperty(MakeIDProperty, value); }
            }

            public string Model
            {
                get { return ReadProperty(ModelProperty); }
                set { LoadProperty(ModelProperty, value); }
            }

            public bool? IsObsolete
            {
                get { return ReadProperty(IsObsoleteProperty); }
                set { LoadProperty(IsObsoleteProperty, value); }
            }
        }
   
        #endregion // Data Access
    }
}

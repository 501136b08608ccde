namespace FASTER.Business.Field
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Xml.Serialization;
    using System.Data;
    using System.Data.SqlClient;
    using System.Security;
    using System.Transactions;   

    using Csla;

    using FASTER.Application.Common;
    using String = System.String;


    /// <summary>
    /// Field business object (editable root).
    /// </summary>
    [Serializable()]
    public class Field : BusinessBase<Field>
    {
        #region Business Methods
        #region Private Fields
        private static readonly PropertyInfo<int> FieldIDProperty = RegisterProperty<int>(typeof(Field), new PropertyInfo<int>("FieldID", "FieldID"));

        private static readonly  PropertyInfo<int?> FieldCategoryIDProperty = RegisterProperty<int?>(typeof(Field), new PropertyInfo<int?>("FieldCategoryID", "FieldCategoryID"));

        private static readonly PropertyInfo<int> LabelIDProperty = RegisterProperty<int>(typeof(Field), new PropertyInfo<int>("LabelID", "LabelID"));

        private static readonly PropertyInfo<string> FieldDomainProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("FieldDomain", "FieldDomain"));

        private static readonly PropertyInfo<string> FieldCategoryProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("FieldCategory", "FieldCategory"));

        private static readonly PropertyInfo<string> PicklistTableNameProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("PicklistTableName", "PicklistTableName"));

        private static readonly PropertyInfo<string> ColumnNameProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("ColumnName", "ColumnName"));

        private static readonly PropertyInfo<string> FieldDescProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("FieldDesc", "FieldDesc"));

        private static readonly PropertyInfo<string> DataTypeProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("DataType", "DataType"));

        private static readonly PropertyInfo<string> FieldTableNameProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("FieldTableName", "FieldTableName"));


        private static readonly PropertyInfo<string> DisplayFormatProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("DisplayFormat", "Display Format"));

        private static readonly PropertyInfo<string> LabelDefaultProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("LabelDefault", "Label Default"));

        private static readonly PropertyInfo<string> LabelCurrentProperty = RegisterProperty<string>(typeof(Field), new PropertyInfo<string>("LabelCurrent", "Label Current"));

        private static readonly PropertyInfo<bool> CanRelabelProperty = RegisterProperty<bool>(typeof(Field), new PropertyInfo<bool>("CanRelabel", "Can Relabel"));

        /// <summary>
        /// Excluded from undo so that cancelling an edit never rolls back the checksum taken at the
        /// last fetch or save.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Field), new PropertyInfo<uint>("Crc32", "Checksum"));

        private static readonly PropertyInfo<FieldControlList> FieldControlListProperty = RegisterProperty<FieldControlList>(typeof(Field), new PropertyInfo<FieldControlList>("FieldControlList", "FieldControlList"));
        #endregion Private Fields

        #region Private Property Accessors

        #region FieldID
        /// <summary>
        /// Primary Key, Auto-Increment, Not null. Gets the Field ID.
        /// </summary>
        /// <value>The Field ID.</value>
        public int FieldID
        {
            get
            {
                return GetProperty<int>(FieldIDProperty);
            }
        }
        #endregion FieldID

        #region FieldCategoryID
        /// <summary>
        /// FieldCategory.FieldCategoryID (if any). Gets and sets the Field Category ID value.
        /// </summary>
        /// <value>The Field Category ID.</value>
        public int? FieldCategoryID
        {
            get
            {
                return GetProperty<int?>(FieldCategoryIDProperty);
            }
            set
            {
                SetProperty<int?>(FieldCategoryIDProperty, value);
            }
        }
        #endregion FieldCategoryID

        #region LabelID
        /// <summary>
        /// Auto-Increment, Not null. Gets the Label ID.
        /// </summary>
        /// <value>The label ID.</value>
        public int LabelID
        {
            get
            {
                return GetProperty<int>(LabelIDProperty);
            }
            set
            {
                SetProperty<int>(LabelIDProperty, value);
            }
        }
        #endregion LabelID

        #region FieldDomain
        /// <summary>
        /// Gets the Field Domain.
        /// </summary>
        /// <value>The Field Domain.</value>
        public string FieldDomain
        {
            get
            {
                return GetProperty<string>(FieldDomainProperty);
            }
            set
            {
                SetProperty<string>(FieldDomainProperty, value);
            }
        }
        #endregion FieldDomain

        #region FieldCategory
        /// <summary>
        /// Gets the Field Category.
        /// </summary>
        /// <value>The Field Category.</value>
        public string FieldCategory
        {
            get
            {
                return GetProperty<string>(FieldCategoryProperty);
            }
            set
            {
                SetProperty<string>(FieldCategoryProperty, value);
            }
        }
        #endregion FieldCategory

        #region PicklistTableName
        /// <summary>
        /// Gets or sets the Picklist Table Name value.
        /// </summary>
        /// <value>The PicklistTableName.</value>
        public string PicklistTableName
        {
            get
            {
                return GetProperty<string>(PicklistTableNameProperty);
            }
            set
            {
                SetProperty<string>(PicklistTableNameProperty, value);
            }
        }
        #endregion PicklistTableName

        #region Column Name
        /// <summary>
        /// Gets or sets the Column Name value.
        /// </summary>
        /// <value>The Column Name.</value>
        public string ColumnName
        {
            get
            {
                return GetProperty<string>(ColumnNameProperty);
            }
            set
            {
                SetProperty<string>(ColumnNameProperty, value);
            }
        }
        #endregion ColumnName

        #region FieldDesc
        /// <summary>
        /// Gets or sets the Field Description value.
        /// </summary>
        /// <value>The Field Description.</value>
        public string FieldDesc
        {
            get
            {
                return GetProperty<string>(FieldDescProperty);
            }
            set
            {
                SetProperty<string>(FieldDescProperty, value);
            }
        }
        #endregion FieldDesc


        #region DataType
        /// <summary>
        /// Gets or sets the Data Type value.
        /// </summary>
        /// <value>The Data Type .</value>
        public string DataType
        {
            get
            {
                return GetProperty<string>(DataTypeProperty);
            }
            set
            {
                SetProperty<string>(DataTypeProperty, value);
            }
        }
        #endregion DataType

        #region FieldTableName
        /// <summary>
        /// Gets or sets the Field Table Name value.
        /// </summary>
        /// <value>The Field Table Name.</value>
        public string FieldTableName
        {
            get
            {
                return GetProperty<string>(FieldTableNameProperty);
            }
            set
            {
                SetProperty<string>(FieldTableNameProperty, value);
            }
        }
        #endregion FieldTableName


        #region DisplayFormat
        /// <summary>
        /// Gets or sets the Display Format value.
        /// </summary>
        /// <value>The Display Format.</value>
        public string DisplayFormat
        {
            get
            {
                return GetProperty<string>(DisplayFormatProperty);
            }
            set
            {
                SetProperty<string>(DisplayFormatProperty, value);
            }
        }
        #endregion DisplayFormat


        #region LabelDefault
        /// <summary>
        /// Gets or sets the Label Default value.
        /// </summary>
        /// <value>The Label Default.</value>
        public string LabelDefault
        {
            get
            {
                return GetProperty<string>(LabelDefaultProperty);
            }
            set
            {
                SetProperty<string>(LabelDefaultProperty, value);
            }
        }
        #endregion LabelDefault

        #region LabelCurrent
        /// <summary>
        /// Gets or sets the Label Current value.
        /// </summary>
        /// <value>The Label Current.</value>
        public string LabelCurrent
        {
            get
            {
                return GetProperty<string>(LabelCurrentProperty);
            }
            set
            {
                SetProperty<string>(LabelCurrentProperty, value);
            }
        }
        #endregion LabelCurrent

        #region CanRelabel
        /// <summary>
        /// Gets or sets the Can Relabel value.
        /// </summary>
        /// <value>The Can Relabel value.</value>
        public bool CanRelabel
        {
            get
            {
                return GetProperty<bool>(CanRelabelProperty);
            }
            set
            {
                SetProperty<bool>(CanRelabelProperty, value);
            }
        }
        #endregion CanRelabel

        #region Crc32
        /// <summary>
        /// Gets the checksum.
        /// </summary>
        /// <value>The checksum.</value>
        public uint Crc32
        {
            get
            {
                return this.GetProperty(Crc32Property);
            }
        }
        #endregion Crc32

        #region FieldControlList
        /// <summary>
        /// Gets the Field Control List.
        /// </summary>
        /// <value>The Field Control.</value>
        public FieldControlList FieldControlList
        {
            get
            {
                return GetProperty(FieldControlListProperty);
            }
        }
        #endregion FieldControlList
        #endregion Private Property Accessors

        #region Object Authorization

        /// <summary>
        /// Generate authorization rules for Field.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Determines whether the current user can create a new object.
        /// </summary>
        /// <returns>true if the user can create a new object; otherwise, false.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested object.
        /// </summary>
        /// <returns>true if the user can retrieve the object; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete the specified object.
        /// </summary>
        /// <returns>true if the user can delete the object; otherwise, false.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can change the specified object.
        /// </summary>
        /// <returns>true if the user can change the object; otherwise, false.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion Object Authorization

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="Field"/> object.
        /// </summary>
        /// <returns>A new <see cref="Field"/> object.</returns>
        public static Field NewField()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Field"));
            }

            return DataPortal.Create<Field>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="Field"/> object, based on given parameters.
        /// </summary>
        /// <param name="fieldID">The ID of the Field to fetch.</param>
        /// <returns>A reference to the fetched object.</returns>
        public static Field GetField(int fieldID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Field"));
            }

                // Raises DataPortalException when no row exists for the given ID.
                return DataPortal.Fetch<Field>(fieldID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="Field"/> object, based on given parameters.
        /// </summary>
        /// <param name="fieldID">The ID of the Field to delete.</param>
        public static void DeleteField(int fieldID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Field"));
            }

            DataPortal.Delete<Field>(fieldID);
        }
        #endregion Factory Methods

        #region Constructors

        // <summary>
        // Prevents a default instance of the <see cref="Field"/> class from being created.
        // </summary>
        private Field()
        {

        }

        // <summary>
        // Initializes a new instance of the <see cref="Field"/> class.
        // </summary>
        // <param name="dataReader">The data reader.</param>
        internal Field(NullableDataReader dataReader)
        {
            // Marked old before loading, because this instance stands for a row that already
            // exists and is used only for comparison.
            MarkOld();
            this.Fetch(dataReader);
        }
        #endregion Constructors

        #region Save
        /// <summary>
        /// Saves an instance of this <see cref="Field"/> class to the database.
        /// </summary>
        /// <returns>A reference to the updated object.</returns>
        public new Field Save()
        {
            // Each permission is checked for the kind of save being made; the edit check applies
            // to every save, including inserts and deletes.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Field"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Field"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Field"));
            }

            return base.Save();
        }

        #endregion Save

        #region Data Access - Create

        /// <summary>
        /// Used by Csla to create a new Field. Database operations preformed
        /// as apart of this method do not contain a transaction.
        /// <example> This method is called when a new Field is created using 
        /// the DataPortal, e.g.; Field.NewField() </example>
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // A new field starts with an empty control list so that AddFieldControl and
            // UpdateChildren always have a list to work on.
            LoadProperty(FieldControlListProperty, FieldControlList.NewFieldControlList());
            base.DataPortal_Create();
        }
        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// Loads an Field object from the database based on the given parameters.
        /// <example> This method is called when a Field is fetched using 
        /// the DataPortal, e.g.; Field.GetField(<i>fieldID</i>) </example>
        /// </summary>
        /// <param name="criteria">The Field ID.</param>
        ///<exception cref="DataPortalException" /> thrown if no
        /// criteria is met in the database.
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Faster.FieldGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_FieldID", criteria));


                    using (var dataReader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dataReader.Read())
                        {
                            this.Fetch(dataReader);
                        }
                        else
                        {
                            // No row means no field with this ID exists.
                            throw new DataPortalException(ExceptionResources.FieldGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the specified data reader.
        /// </summary>
        /// <param name="dataReader">The data reader.</param>
        private void Fetch(NullableDataReader dataReader)
        {

            this.LoadProperty(FieldIDProperty, dataReader.GetInt32("FieldID"));
            // Kept in a local because it keys the child control list loaded further down.
            int labelId = dataReader.GetInt32("LabelID");
            this.LoadProperty(LabelIDProperty, labelId);
            this.LoadProperty(ColumnNameProperty, dataReader.GetString("ColumnName"));
            this.LoadProperty(DataTypeProperty, dataReader.GetString("DataType"));
            this.LoadProperty(FieldCategoryIDProperty, dataReader.GetNullableInt32("FieldCategoryID"));
            this.LoadProperty(FieldCategoryProperty, dataReader.GetString("FieldCategory"));
            this.LoadProperty(FieldDomainProperty, dataReader.GetString("FieldDomain"));
            this.LoadProperty(CanRelabelProperty, dataReader.GetBoolean("CanRelabel")); 
            
            // The picklist table name is the only text column read as nullable; the other text
            // columns are read as they stand.
            this.LoadProperty(PicklistTableNameProperty, dataReader.GetNullableString("PicklistTableName"));
            this.LoadProperty(FieldDescProperty, dataReader.GetString("FieldDesc"));
            
            this.LoadProperty(FieldTableNameProperty, dataReader.GetString("FieldTableName"));
            this.LoadProperty(DisplayFormatProperty, dataReader.GetString("DisplayFormat"));
            this.LoadProperty(LabelDefaultProperty, dataReader.GetString("LabelDefault"));
            this.LoadProperty(LabelCurrentProperty, dataReader.GetString("LabelCurrent"));
            // The control list is loaded by label ID, not field ID, so the label ID must already
            // be read before this line.
            this.LoadProperty(FieldControlListProperty, FieldControlList.GetFieldControlList(labelId));
            
            
            
            
            // The checksum is computed after every property and the control list are loaded, so it
            // covers the whole fetched state; CheckConcurrency compares against it, and loading it
            // any earlier would give a value that never matches.
            this.LoadProperty(Crc32Property, this.FieldManager.GetChecksum());
            Logger.Bug("Fetch Crc32: {0}", ReadProperty<uint>(Crc32Property));
        }

        #endregion

        #region Data Access - Insert

        /// <summary>
        /// Inserts the Field object into the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
          
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {   
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Faster.FieldInsert"))
                {
                    // SetValues may insert a new category before this command runs, so in the
                    // insert it is done inside the same transaction scope as the field row.
                    this.SetValues(cm, cmd);

                    cmd.Parameters.Add(cm.CreateOutParameter("@p_FieldID", DbType.Int32));
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_LabelID", DbType.Int32));

                    // An insert that changes no rows is treated as a failure and raises the update
                    // error resource.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.FieldUpdate, this);
                    // The procedure returns the new field and label IDs through output parameters;
                    // they have to be loaded before UpdateChildren so the child controls are saved
                    // against the new keys.
                    this.LoadProperty(FieldIDProperty, (int)cmd.Parameters["@p_FieldID"].Value);
                    this.LoadProperty(LabelIDProperty, (int)cmd.Parameters["@p_LabelID"].Value);
                    this.UpdateChildren();
                    // The checksum is taken again after the insert and the child save, so a later
                    // update of this same instance passes CheckConcurrency.
                    this.LoadProperty(Crc32Property, this.FieldManager.GetChecksum());
                    if(this.CanRelabel)
                    {
                        Logger.Comment("Field With CanRelabel  true" + ColumnName);
                    }
                }
            }

        }

        #endregion

        #region Data Access - Update

        /// <summary>
        /// Updates in the database all changes made to the Field object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {   
            // Runs before any change is written, so a stale copy is rejected before the update
            // procedure is called.
            this.CheckConcurrency(this.ReadProperty(FieldIDProperty));

          
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Faster.FieldUpdate"))
                {
                    this.SetValues(cm, cmd);

                    // The key parameters are added after SetValues; the procedure receives them by
                    // name, so their order among the other parameters is not significant.
                    cmd.Parameters.Add(cm.CreateParameter("@p_FieldID", this.ReadProperty(FieldIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_LabelID", this.ReadProperty(LabelIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.FieldUpdate, this);
                    this.UpdateChildren();
                    // The stored checksum is refreshed after the update so that further saves from
                    // this instance are not flagged as conflicts.
                    this.LoadProperty(Crc32Property, this.FieldManager.GetChecksum());
                    if(this.CanRelabel)
                    {
                        Logger.Comment("Field With CanRelabel  true" + ColumnName);
                    }
                }
            }

        }    

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ColumnName", this.ReadProperty(ColumnNameProperty)));
           
            // A null category ID together with non-empty category text means a new category; it is
            // saved first, and its new ID is written back here so the field row refers to it. A
            // null category text also passes this test, because null is not equal to String.Empty.
            if (this.ReadProperty(FieldCategoryIDProperty)==null && this.ReadProperty(FieldCategoryProperty) != String.Empty)
            {
                FieldCategory fc = FASTER.Business.Field.FieldCategory.NewFieldCategory();
                fc.FFieldCategory = this.ReadProperty(FieldCategoryProperty);
                // The saved category comes back as a new instance, so the ID must be read from the
                // returned object and not from the one that was built.
                fc = fc.Save();
                LoadProperty(FieldCategoryIDProperty, fc.FieldCategoryID);

            }
            cmd.Parameters.Add(ctx.CreateParameter("@p_FieldCategoryID", this.ReadProperty(FieldCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DataType", this.ReadProperty(DataTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FieldDomain", this.ReadProperty(FieldDomainProperty)));
            // An empty picklist name is sent as null so the column stores no value instead of an
            // empty string; a null property value goes through the other branch unchanged.
            if (this.ReadProperty(PicklistTableNameProperty) == string.Empty)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PicklistTableName", null));
            }
            else
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PicklistTableName", this.ReadProperty(PicklistTableNameProperty)));
            }
            cmd.Parameters.Add(ctx.CreateParameter("@p_FieldDesc", this.ReadProperty(FieldDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FieldTableName", 
                this.ReadProperty(FieldTableNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DisplayFormat", 
                this.ReadProperty(DisplayFormatProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanRelabel", 
                this.ReadProperty(CanRelabelProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LabelDefault", 
                this.ReadProperty(LabelDefaultProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LabelCurrent",
                this.ReadProperty(LabelCurrentProperty)));
          
        }

        #endregion

        #region Data Access - Delete
        /// <summary>
        /// Deletes the immediate field.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deleting a loaded object goes through the same path as deleting by ID, including the
            // concurrency check and child clean-up.
            this.DataPortal_Delete(GetProperty(FieldIDProperty));
        }

        /// <summary>
        /// Used by Csla to delete an Field object given a Field ID. Database operations preformed
        /// as apart of this method contain a transaction. If any operation fails, a complete rollback
        /// will be invoked.
        /// <example> This method is called when a Field is deleted using 
        /// the DataPortal, e.g.; DataPortal.Delete(<i>objectCriteria</i>) or 
        /// DataPortal.Delete&lt;Field&gt;(<i>objectCriteria</i>) </example>
        /// </summary>
        /// <param name="criteria">The Field ID.</param>
        ///<exception cref="DataPortalException" /> thrown if no rows were affected in the database.
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            // When deleting by ID the instance holds no loaded state yet, so the stored row is
            // read first to give the checksum and control list to work on.
            if (this.ReadProperty(FieldControlListProperty) == null)
            {
                this.DataPortal_Fetch(criteria);
            }

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {   
            // The concurrency check also covers delete, so a record changed elsewhere since it was
            // fetched cannot be deleted from a stale copy.
            this.CheckConcurrency(criteria);

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Faster.FieldDelete"))
                {
                    // The child controls are cleared and saved before the field row is removed, so
                    // their rows go first within the same transaction.
                    this.HandleChildren();

                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "Faster.FieldDelete";
                    cmd.Parameters.Add(cm.CreateParameter("@p_FieldID", criteria));
                    // For delete, the row-count check is called with true instead of false as in
                    // insert and update.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.FieldDelete, this);
                }
            }
        }

        #endregion Data Access - Delete

        #region Children Delegation
        private void UpdateChildren()
        {
            // Saves each added, changed or removed control with this field as parent.
            DataPortal.UpdateChild(this.ReadProperty(FieldControlListProperty), this);
        }

        private void HandleChildren()
        {
            // Clearing the list marks every child as deleted, so the following child update
            // removes their rows.
            this.ReadProperty(FieldControlListProperty).Clear();
            this.UpdateChildren();
        }

        #endregion

        #region Concurrency

        /// <summary>
        /// Checks if record is being edited by another user.
        /// </summary>
        /// <param name="fieldID">The ID of the record being checked for concurrency.</param>
        private void CheckConcurrency(int fieldID)
        {
            // Reads the row again through the same procedure used by fetch, so the fresh checksum
            // is built from the same set of columns as the one held by this object.
            Field field = null;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            { 
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Faster.FieldGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_FieldID", fieldID));

                    using (var dataReader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dataReader.Read())
                        {
                            // This constructor marks the copy as old and runs the normal Fetch,
                            // which loads its child list and computes its Crc32 the same way as
                            // for this object.
                            field = new Field(dataReader);
                        }
                    }
                }
            }
            // No row for the ID means the record was deleted elsewhere; this is reported as a
            // missing entity rather than as a concurrency clash.
            if (object.Equals(field, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Field"), this);
            }

            // The checksum taken at fetch must equal the one computed from a fresh read of the
            // stored row; any difference means another save changed the record since this copy was
            // loaded, and the save or delete is refused.
            if (this.ReadProperty(Crc32Property).Equals(field.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Field"), this);
            }
        }

        #endregion Concurrency
        #endregion Business Methods

        #region Public Methods
     
        public void AddFieldControl(string idAttribute)
        {
            FieldControl fc = FieldControl.NewFieldControl();
            fc.IdAttribute=idAttribute;
            // The new control has only its ID attribute set here; it is written to the database
            // when the field is saved.
            this.ReadProperty(FieldControlListProperty).Add(fc);
        }

        public void UpdatePackingSlip(FieldControl item)
        {

        }

        public void RemoveFieldControl(int controlID)
        {
            Boolean found = false;
            // The loop stops at the first match, so the list is not changed again while the
            // enumerator is still in use.
            foreach (FieldControl fc in this.ReadProperty(FieldControlListProperty))
            {
                if (fc.ControlID == controlID)
                {
                    this.ReadProperty(FieldControlListProperty).Remove(fc);
                    found = true;
                    break;
                }
            }

            // Removing a control ID that is not in the list is an error rather than a silent
            // no-op.
            if (found.Equals(false))
            {
                throw new Exception(string.Format(StringResources.EntityNotExist, "Field Control"));
            }
        }

#endregion
    }
}

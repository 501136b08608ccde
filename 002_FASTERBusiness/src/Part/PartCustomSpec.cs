/*
 * Wraps one custom specification row of a part as a CSLA editable object, and adds a list that
 * loads every row for one part. Rows are read and written through stored procedures over a
 * multi-tenant connection manager. Each load, insert or update stores a checksum of the field
 * values in Crc32. Before an update or delete, CheckConcurrency rereads the row, rebuilds an
 * object from it and compares checksums, so the save stops if the row changed since it was loaded.
 * Save checks permissions first, then lets the data portal pick insert, update or delete-self from
 * IsNew and IsDeleted.
 */
using System;
using System.Data;
using System.Security.Principal;
using System.Security;


using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;
using FASTER.Application.Security;


namespace FASTER.Business.Part
{

    #region Business Object

    [Serializable()] 
    
    public class PartCustomSpec : BusinessBase<PartCustomSpec>
    {
        #region Property Declarations

        /// <summary>
        /// Read-only to callers: the ID is set only by LoadProperty, either in Fetch or from the
        /// output parameter after an insert.
        /// </summary>
        private static readonly PropertyInfo<int> PartCustomSpecIDProperty = RegisterProperty<int>(typeof(PartCustomSpec), new PropertyInfo<int>("PartCustomSpecID","Part Custom Specification ID"));
        public int PartCustomSpecID
        {
            get { return GetProperty(PartCustomSpecIDProperty); }
        } 


        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartCustomSpec), new PropertyInfo<int>("PartID","Part ID"));
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        } 

        private static readonly PropertyInfo<int> PartCustomSpecCategoryIDProperty = RegisterProperty<int>(typeof(PartCustomSpec), new PropertyInfo<int>("PartCustomSpecCategoryID", "Part Custom Specification Category ID"));
        public int PartCustomSpecCategoryID
        {
            get { return GetProperty(PartCustomSpecCategoryIDProperty); }
            set { SetProperty(PartCustomSpecCategoryIDProperty, value); }
        } 

        private static readonly PropertyInfo<string> PartCustomSpecCategoryProperty = RegisterProperty<string>(typeof(PartCustomSpec), new PropertyInfo<string>("PartCustomSpecCategory", "Part Custom Specification Category"));
        public string PartCustomSpecCategory
        {
            get { return GetProperty(PartCustomSpecCategoryProperty); }
            set { SetProperty(PartCustomSpecCategoryProperty, value); }
        } 

        private static readonly PropertyInfo<int> PartCustomSpecTypeIDProperty = RegisterProperty<int>(typeof(PartCustomSpec), new PropertyInfo<int>("PartCustomSpecTypeID", "Part Custom Specification Type ID"));
        public int PartCustomSpecTypeID
        {
            get { return GetProperty(PartCustomSpecTypeIDProperty); }
            set { SetProperty(PartCustomSpecTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<string> PartCustomSpecTypeProperty = RegisterProperty<string>(typeof(PartCustomSpec), new PropertyInfo<string>("PartCustomSpecType", "Part Custom Specification Type"));
        public string PartCustomSpecType
        {
            get { return GetProperty(PartCustomSpecTypeProperty); }
            set { SetProperty(PartCustomSpecTypeProperty, value); }
        } 

        private static readonly PropertyInfo<string> PartCustomSpecNameProperty = RegisterProperty<string>(typeof(PartCustomSpec), new PropertyInfo<string>("PartCustomSpecName","Part Custom Specification Name"));
        public string PartCustomSpecName
        {
            get { return GetProperty(PartCustomSpecNameProperty); }
            set { SetProperty(PartCustomSpecNameProperty, value); }
        }

        private static readonly PropertyInfo<string> PartCustomSpecNumberProperty = RegisterProperty<string>(typeof(PartCustomSpec), new PropertyInfo<string>("PartCustomSpecNumber", "Part Custom Specification Number"));
        public string PartCustomSpecNumber
        {
            get { return GetProperty(PartCustomSpecNumberProperty); }
            set { SetProperty(PartCustomSpecNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> PartCustomSpecDescProperty = RegisterProperty<string>(typeof(PartCustomSpec), new PropertyInfo<string>("PartCustomSpecDesc", "Part Custom Specification Description"));
        public string PartCustomSpecDesc
        {
            get { return GetProperty(PartCustomSpecDescProperty); }
            set { SetProperty(PartCustomSpecDescProperty, value); }
        }

        private static readonly PropertyInfo<decimal> PartCustomSpecQtyProperty = RegisterProperty<decimal>(typeof(PartCustomSpec), new PropertyInfo<decimal>("PartCustomSpecQty", "Part Custom Specification Quantity"));
        public decimal PartCustomSpecQty
        {
            get { return GetProperty(PartCustomSpecQtyProperty); }
            set { SetProperty(PartCustomSpecQtyProperty, value); }
        }

        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(PartCustomSpec), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        /// <summary>
        /// Checksum over all field values, recomputed after every fetch, insert and update;
        /// CheckConcurrency compares it with a fresh reread to detect changes made elsewhere.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        } 


        #endregion // Property Declarations

        #region Validation

        /// <summary>
        /// Rules run as properties are set and again when DataPortal_Create calls CheckObjectRules.
        /// A new object has category ID 0, which breaks the minimum of 1, so it stays invalid until
        /// a category is chosen. A quantity of 9999.99 passes and 10000 breaks the maximum.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();


            // Add validation rules

            BusinessRules.AddRule(new MinValue<int>(PartCustomSpecCategoryIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(PartCustomSpecNumberProperty, 50));
            BusinessRules.AddRule(new MaxLength(PartCustomSpecDescProperty, 500));
            BusinessRules.AddRule(new MaxValue<decimal>(PartCustomSpecQtyProperty, 9999.99M));
        }

        #endregion // Validation

        #region Factory Methods

        /// <summary>
        /// Private so instances come only from the factory methods or the data portal, which still
        /// needs a parameterless constructor.
        /// </summary>
        private PartCustomSpec()
        { }


        /// <summary>
        /// Used by the list fetch and by CheckConcurrency to build an object from the reader's
        /// current row. MarkOld flags it as an existing row, so a later Save routes to update
        /// instead of insert.
        /// </summary>
        internal PartCustomSpec(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }


        /// <summary>
        /// The row ID is the object's identity for CSLA equality and lookups.
        /// </summary>
        protected override object GetIdValue()
        {

            return ReadProperty(PartCustomSpecIDProperty);
        }

        public static bool CanAddObject()
        {
            return PartPermission.Check(PartPerm.PartAddObject);
        }

        public static bool CanGetObject()
        {
            return PartPermission.Check(PartPerm.PartGetObject);
        }

        public static bool CanDeleteObject()
        {
            return PartPermission.Check(PartPerm.PartRemoveObject);
        }

        /// <summary>
        /// Editing uses the same add permission, so any user who may add may also update.
        /// </summary>
        public static bool CanEditObject()
        {
            return PartPermission.Check(PartPerm.PartAddObject);
        }

        /// <summary>
        /// The data portal runs DataPortal_Create locally because of RunLocal, so no server round
        /// trip happens and no database access occurs.
        /// </summary>
        public static PartCustomSpec NewPartCustomSpec()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartCustomSpec"));

            return DataPortal.Create<PartCustomSpec>();
        }

        /// <summary>
        /// Routes to DataPortal_Fetch(int), which throws if no row has this ID.
        /// </summary>
        public static PartCustomSpec Get(int partCustomSpecID)
        {
            if (!CanGetObject())

                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartCustomSpec"));

            return DataPortal.Fetch<PartCustomSpec>(partCustomSpecID);
        }

        /// <summary>
        /// The error flag makes every call a compile error; deletion goes through marking an object
        /// deleted and saving it.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int partCustomSpecID)
        {

            if (!CanDeleteObject())

                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartCustomSpec"));



            DataPortal.Delete<PartCustomSpec>(new SingleCriteria<PartCustomSpec, int>(partCustomSpecID)); 

        }

        /// <summary>
        /// The checks run in order, and the edit check applies to every save. A new object
        /// therefore needs add rights twice over, because both checks test PartAddObject. A deleted
        /// one needs both remove and add rights.
        /// </summary>
        public new PartCustomSpec Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartCustomSpec"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartCustomSpec"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartCustomSpec"));


            // The data portal returns a new instance, so callers must keep the returned object
            // instead of this one.
            return base.Save();
        }

        #endregion // Factory Methods

        #region Data Access

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Runs every rule against the default values so a new object reports its broken rules
            // before any property is set.
            CheckObjectRules();
        }


        /// <summary>
        /// Loads a single row by its own ID; an empty result becomes a DataPortalException rather
        /// than an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {

            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager()) 
            using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecGet"))
            {
                cmd.Parameters.Add(ccm.CreateParameter("@p_PartCustomSpecID", criteria));


                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {

                    if (dr.Read())
                    {
                        Fetch(dr);
                    }

                    else
                        throw new DataPortalException(ExceptionResources.PartCustomSpecGet, this);
                }

            }
        }

        /// <summary>
        /// Required columns use the plain getters and optional ones the nullable string getter.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartCustomSpecIDProperty, dr.GetInt32("PartCustomSpecID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartCustomSpecCategoryIDProperty, dr.GetInt32("PartCustomSpecCategoryID"));
            LoadProperty(PartCustomSpecCategoryProperty, dr.GetNullableString("PartCustomSpecCategory"));
            LoadProperty(PartCustomSpecTypeIDProperty, dr.GetInt32("PartCustomSpecTypeID"));
            LoadProperty(PartCustomSpecTypeProperty, dr.GetNullableString("PartCustomSpecType"));
            LoadProperty(PartCustomSpecNameProperty, dr.GetString("PartCustomSpecName"));
            LoadProperty(PartCustomSpecNumberProperty, dr.GetNullableString("PartCustomSpecNumber"));
            LoadProperty(PartCustomSpecDescProperty, dr.GetNullableString("PartCustomSpecDesc"));
            LoadProperty(PartCustomSpecQtyProperty, dr.GetDecimal("PartCustomSpecQty"));


            // Must come after every other field is loaded, because the checksum covers their
            // values. If it ran earlier, it would not match the one CheckConcurrency computes from
            // a fresh reread.
            LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Sends the shared field parameters plus the category text. The new ID comes back through
        /// an output parameter.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecInsert")) 
            {
                SetParameters(ccm, cmd);

                cmd.Parameters.Add(ccm.CreateParameter("@p_PartCustomSpecCategory", ReadProperty(PartCustomSpecCategoryProperty)));

                cmd.Parameters.Add(ccm.CreateOutParameter("@p_PartCustomSpecID", DbType.Int32));


                // Both branches run the command once. The only difference is the second argument
                // to the rows-affected check: false when no type ID is set (0), and true
                // otherwise.
                if (ReadProperty(PartCustomSpecTypeIDProperty) == 0)
                {
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.PartCustomSpecNew, this);
                }
                else
                {
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartCustomSpecNew, this);
                }

                // The ID is loaded before the checksum so the checksum includes it and matches
                // what a later reread produces.
                LoadProperty(PartCustomSpecIDProperty, (int)cmd.Parameters["@p_PartCustomSpecID"].Value);
                LoadProperty(Crc32Property, Function.GetChecksum((FieldManager)));

            }

        }

        /// <summary>
        /// Insert and update share these parameters. Neither the row ID nor the category text is
        /// sent here: insert adds the category text and an output ID, and update adds only the ID.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {

            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecCategoryID", ReadProperty(PartCustomSpecCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecTypeID", ReadProperty(PartCustomSpecTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecType", ReadProperty(PartCustomSpecTypeProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecName", ReadProperty(PartCustomSpecNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecNumber", ReadProperty(PartCustomSpecNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecDesc", ReadProperty(PartCustomSpecDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecQty", ReadProperty(PartCustomSpecQtyProperty)));
        }

        /// <summary>
        /// The concurrency check runs before the update command, so a stale object throws before
        /// anything is written. The checksum is then recomputed from the values just saved, so the
        /// returned object can be saved again.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PartCustomSpec DataPortal_Update");
            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The stored checksum dates from the last load or save, not from local edits. A
                // mismatch therefore means the database row changed, not this object.
                CheckConcurrency(ReadProperty(PartCustomSpecIDProperty));

                using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecUpdate"))
                {
                    SetParameters(ccm, cmd);
                    cmd.Parameters.Add(ccm.CreateParameter("@p_PartCustomSpecID", ReadProperty(PartCustomSpecIDProperty)));

                    if (ReadProperty(PartCustomSpecTypeIDProperty) == 0)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.PartCustomSpecUpdate, this);
                    }
                    else
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartCustomSpecUpdate, this);
                    }

                    LoadProperty(Crc32Property, Function.GetChecksum((FieldManager)));

                }
            }
        }

        /// <summary>
        /// Deletes by this object's own ID through the same path as a criteria-based delete,
        /// including the concurrency check.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartCustomSpec DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(PartCustomSpecIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager()) 
            {
                // Comparing with this object's checksum means a row edited elsewhere since loading
                // cannot be deleted.
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecDelete")) 
                {
                    cmd.Parameters.Add(ccm.CreateParameter("@p_PartCustomSpecID", criteria));
				    // Passes the current user's identity name along with the delete.
				    cmd.Parameters.Add(ccm.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartCustomSpecDelete, this);
                }
            }
        }




        /// <summary>
        /// Reads the row by ID with the same procedure as a fetch and builds a separate object from
        /// it. The reader constructor's Fetch computes that object's checksum. A missing row throws
        /// "entity does not exist". For example, if this object was loaded with checksum A and
        /// another user changed the quantity so the row now yields B, A differs from B and a
        /// concurrency exception is thrown.
        /// </summary>
        private void CheckConcurrency(int partCustomSpecID)
        {
            PartCustomSpec current = null;

            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecGet"))
                {
                    cmd.Parameters.Add(ccm.CreateParameter("@p_PartCustomSpecID", partCustomSpecID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            current = new PartCustomSpec(dr);
                        }

                    }
                }
            }

            // Checked first so a row deleted elsewhere gives its own message instead of a null
            // reference on current.Crc32.
            if (object.Equals(current, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "PartCustomSpec"), this);

            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "PartCustomSpec"), this);
        }
        #endregion // Data Access

        #region Methods

        /// <summary>
        /// Empty and null input both store null, so clearing a text box clears the column instead
        /// of saving an empty string. The setter still runs the length rule.
        /// </summary>
        public void SetPartCustomSpecNumber(string text)
        {
            if (string.IsNullOrEmpty(text))
                this.PartCustomSpecNumber = null;
            else
                this.PartCustomSpecNumber = text;
        }

        /// <summary>
        /// Same empty-to-null handling as the number; the description limit is 500 characters.
        /// </summary>
        public void SetPartCustomSpecDesc(string text)
        {
            if (string.IsNullOrEmpty(text))
                this.PartCustomSpecDesc = null;
            else
                this.PartCustomSpecDesc = text;
        }

        /// <summary>
        /// Same empty-to-null handling; the type text has no length rule of its own.
        /// </summary>
        public void SetPartCustomSpecType(string text)
        {
            if (string.IsNullOrEmpty(text))
                this.PartCustomSpecType = null;
            else
                this.PartCustomSpecType = text;
        }

        #endregion

    }

    #endregion  // Business Object

}

namespace FASTER.Business.Part
{

    #region List Factory Methods
    /// <summary>
    /// Holds every custom specification row belonging to one part.
    /// </summary>
    [Serializable()] 
    public class PartCustomSpecList : BusinessListBase<PartCustomSpecList, PartCustomSpec>
    {
        private PartCustomSpecList()
        { }



        /// <summary>
        /// The part ID is the fetch criteria and routes to DataPortal_Fetch(int).
        /// </summary>
        public static PartCustomSpecList GetPartCustomSpecList(int partID)
        {

            PartCustomSpecList returnValue = DataPortal.Fetch<PartCustomSpecList>(partID);
            return returnValue;
        }

        /// <summary>
        /// Calls the same stored procedure as the single-row fetch but passes the part ID, so the
        /// reader can return many rows. Each row becomes an object marked old through the reader
        /// constructor.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {

            // Turned off while rows are added so bound views get no event per row, then turned
            // back on once loading ends.
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager()) 
            using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecGet"))
            {

                cmd.Parameters.Add(ccm.CreateParameter("@p_PartID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        this.Add(new PartCustomSpec(dr));
                    }

                }

            }

            this.RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Each item is marked deleted and moved to the deleted list, then saved one by one.
        /// Because the items are typed as PartCustomSpec, each save goes through its permission
        /// checks and its concurrency check, and any failure throws out of the loop.
        /// </summary>
        internal void Delete()
        {
            // Move all items to deleted queue
            foreach (PartCustomSpec item in this)
            {
                // Marks the item for deletion, so its Save routes to DataPortal_DeleteSelf.
                item.Delete();
                DeletedList.Add(item);
            }

            // Save all items
            foreach (PartCustomSpec item in DeletedList)
                item.Save();
     
            // Empties the deleted list once every item has been saved, so these items are not
            // processed again through the list.
            DeletedList.Clear();
        }

    }

    #endregion
}

using System;
using System.Runtime.Serialization;
using System.Security.Principal;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>                                       
    /// TLTechnician (editable root object).  
    /// </summary>                                      
    /// <remarks>                                       
    /// <para>
    /// Before changing a business object class, view its Use Case document.
    /// </para><para>
    /// Some of the override methods may be omitted.
    /// Omit region but do not change it.
    /// Include only methods you need to override.
    /// </para><para>Do not remove the following:</para>
    /// <list type="number">
    /// <item>
    /// <term>[Serializable]</term>
    /// <description>Classes with CSLA object base that is [Serializable].
    /// Class with standard .NET base can omit this.</description>
    /// </item>
    /// </list><para>
    /// Prefix automatically generated methods with "Child_", "DataPortal_", 
    /// or no prefix (example: Save becomes DataPortal_Save).</para>
    /// <para>
    /// Add methods that are not part of CSLA
    /// signified by T:Csla.Core.BusinessBase`1[[FASTER.Application.TableLookup.TLTechnician]] <br />
    /// <br />
    /// This editable root object contains of the data members:<br />
    /// <list type="table">
    /// <listheader><term>Datatype</term><description>Name</description></listheader>
    /// <item><term>int</term><description>TechnicianID</description></item>
    /// <item><term>int</term><description>MaintShopID</description></item>
    /// <item><term>int</term><description>LaborRateID</description></item>
    /// <item><term>int</term><description>LaborShiftID</description></item>
    /// <item><term>string</term><description>PINCode</description></item>
    /// <item><term>bool</term><description>IsObsolete</description></item>
    /// <item><term>int</term><description>PersonID</description></item>
    /// <item><term>int</term><description>RoleID</description></item>
    /// <item><term>int</term><description>OriginalPersonID</description></item>
    /// <item><term>uint</term><description>checksum</description></item>
    /// </list>
    /// </para>
    /// </remarks>   
    [Serializable]
    public class TLTechnician : DeadlockRetryBusinessBase<TLTechnician>
    {

        #region Retain Static variables

        //  static variable initializers can be optimized out by the compiler (BeforeFieldInit optimization).
        //  to retain their values during a stateless session environment (web page or service method),
        //      assign these values within the constructor.
        //      _forceInit = 0; assignment is sufficient to prevent optimizing away the static constructor and assignment variables.

        static int _forceInit;
        #endregion

        /// <summary>
        /// This resets the static field after deserialization for the same reason the constructor
        /// does, as the region note above explains.
        /// </summary>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TLTechnician"/> class
        /// private so can not be directly created from outside of this generated base class (use NewMethod instead)
        /// </summary>
        private TLTechnician()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Loads a instance of the <see cref="TLTechnician"/> class from the data reader use static method Fetch in regions:Data Access
        /// internal so can not be created from outside of assembly that contains this generated base class
        /// </summary>
        /// <param name="rdr"></param>
        internal TLTechnician(NullableDataReader rdr)
        {
            // A row read from the database is marked old so that a later Save goes to
            // DataPortal_Update and not to DataPortal_Insert.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Loads a instance of the <see cref="TLTechnician"/> class from the data reader use static method Fetch in regions:Data Access
        /// internal so can not be created from outside of assembly that contains this generated base class
        /// </summary>
        /// <param name="rdr">IDataReader.</param>
        /// <param name="isChild">if set to <c>true</c> [is child].</param>
        internal TLTechnician(NullableDataReader rdr, bool isChild)
        {
            // MarkAsChild must run before the load, so that a parent list can save this object and
            // it cannot be saved as a root.
            this.MarkAsChild();
            MarkOld();
            Fetch(rdr);
        }

        #endregion // Constructors
        #region Business Rules

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            //  there are framework business rules like permission (CanReadProperty, CanWriteProperty)
            //  these business rules are in addition to those framework business rules. 
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Int32>(PersonIDProperty, 1));
            // Every foreign-key ID must be at least 1. A new object keeps its default of 0, so it
            // stays invalid until each of these IDs is set.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Int32>(MaintShopIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Int32>(LaborRateIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Int32>(LaborShiftIDProperty, 1));
            // The PIN may be at most 4 characters. A null or empty PIN passes this rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PINCodeProperty, 4));
        }
        #endregion // Business Rules
        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns></returns>
        public static bool CanAddObject()
        {
            //  default permission is to allow
            //  can be overriden by your own methods to not allow, no exception is thrown,
            //  both methods must match. (editable root), simple edit only has this method
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            //  default permission is to allow
            //  can be overriden by your own methods to not allow, no exception is thrown,
            //  both methods must match. (editable root), simple edit only has this method
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns></returns>
        public static bool CanDeleteObject()
        {
            //  default permission is to allow
            //  can be overriden by your own methods to not allow, no exception is thrown,
            //  simple edit only has this method
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns></returns>
        public static bool CanEditObject()
        {
            //  default permission is to allow
            //  can be overriden by your own methods to not allow, no exception is thrown,
            //  both methods must match. (editable root), simple edit only has this method
            return true;
        }

        /// <summary>
        /// News the TLTechnician.
        /// </summary>
        /// <returns></returns>
        public static TLTechnician NewTLTechnician()
        {
            if (!CanAddObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLTechnician"));
            return DataPortal.Create<TLTechnician>();
        }

        /// <summary>
        /// Gets generated business object.
        /// </summary>
        /// <param name="technicianID">The technician ID.</param>
        /// <returns></returns>
        public static TLTechnician Get(int technicianID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnician"));
            return DataPortal.Fetch<TLTechnician>(technicianID);
        }

        /// <summary>
        /// Deletes a generated business object.  Pass in ObjectID.
        /// </summary>
        /// <param name="technicianID">The technician ID.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int technicianID)
        {
            if (!CanDeleteObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTechnician"));
            DataPortal.Delete<TLTechnician>(new SingleCriteria<TLTechnician, int>(technicianID));
        }

        /// <summary>
        /// Saves instance of the <see cref="TLTechnician"/> class.
        /// </summary>
        /// <returns></returns>
        public new TLTechnician Save()
        {
            // Each check applies only to its own state: a delete needs delete rights, a new object
            // needs add rights, and every save also needs edit rights.
            if (IsDeleted && !CanDeleteObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTechnician"));
            if (IsNew && !CanAddObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLTechnician"));
            if (!CanEditObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLTechnician"));
            return base.Save();
        }

        #endregion // Factory Methods
        #region Data Access

        /// <summary>
        /// Called when [create].
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Rules are checked at once so that the broken MinValue rules for the zero IDs show up
            // on a new object before any edit is made.
            CheckObjectRules();
        }

        /// <summary>
        /// Fetches this port instance.
        /// </summary>
        /// <param name="criteria">The technician ID.</param>
        private void DataPortal_Fetch(int criteria)
        {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTechnicianGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria));                   
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing technician ID raises an exception instead of returning an
                        // empty object.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.TLTechnicianGet, this);
                    }
                }
            }
        }
       
        /// <summary>
        /// Fetches this instance.
        /// </summary>
        /// <param name="rdr">IDataReader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(LaborRateIDProperty, rdr.GetInt32("LaborRateID"));
            LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            LoadProperty(PINCodeProperty, rdr.GetNullableString("PINCode"));
            LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
            LoadProperty(RoleIDProperty, rdr.GetInt32("RoleID"));
            LoadProperty(PreviousRepairIDProperty, rdr.GetNullableInt32("PreviousRepairID"));
            LoadProperty(PreviousDocumentIDProperty, rdr.GetNullableInt32("PreviousDocumentID"));
            // The thumbnail is loaded only when the column is not null. Otherwise the property
            // keeps its default, which avoids a cast of DBNull to a byte array.
            if (rdr["TechnicianThumbnail"] != DBNull.Value) {
                LoadProperty(TechnicianThumbnailProperty, (Byte[])rdr["TechnicianThumbnail"]);
            }
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));

            // The person ID as loaded is stored here so that CheckUpdate can tell whether the user
            // changed it before it runs the duplicate check.
            LoadProperty(OriginalPersonIDProperty, ReadProperty(PersonIDProperty));

            // The checksum is taken over every loaded field. CheckConcurrency compares it with a
            // fresh read, so it must be computed after all other fields are loaded.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
    
        /// <summary>
        /// Inserts new TechnicianInfo items.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs before the insert. A person who already has a
                // technician record stops the save with EntityExist.
                CheckInsert(PersonID);
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTechnicianInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The new ID is returned through an output parameter and read back after the
                    // command runs.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TechnicianID", System.Data.DbType.Int32));

                    // The person ID is sent only on insert. SetParameters leaves it out, so the
                    // update procedure never receives it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty))); // note this is difference from SetParametes call
                    
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.TLTechnicianNew, this);
                    }
                    LoadProperty(TechnicianIDProperty, (int)cmd.Parameters["@p_TechnicianID"].Value);
                    LoadProperty(OriginalPersonIDProperty, ReadProperty(PersonIDProperty));
                    
                    // The checksum is recomputed after the new ID is loaded, so that the next
                    // update's concurrency check matches the stored row.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
                // Every repair category is assigned to the new technician inside the same
                // transaction scope, so a failure here also rolls back the technician insert.
                CreateTechnicianRepairCategories(ReadProperty(TechnicianIDProperty));
            }
        }
      
        /// <summary>
        /// Updates the TechnicianInfo items.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs first: the row is read again and its checksum is
                // compared with the one held since the load or the last save.
                CheckConcurrency(ReadProperty(TechnicianIDProperty));
                // The duplicate person check runs only when PersonID differs from the value loaded
                // from the database.
                CheckUpdate(PersonID);
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTechnicianUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PreviousRepairID", ReadProperty(PreviousRepairIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PreviousDocumentID", ReadProperty(PreviousDocumentIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", ReadProperty(TechnicianIDProperty)));
                    
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.TLTechnicianUpdate, this);
                    }
                    // The checksum is refreshed so that this same instance can be saved again
                    // without a false concurrency error.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="ctx">ZennotiaConnectionManager.</param>
        /// <param name="cmd">CommandWrapper.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The thumbnail's type is set to Binary explicitly, because a null byte array gives
            // the provider no type to infer.
            System.Data.Common.DbParameter technicianThumbnail = ctx.CreateParameter("@p_TechnicianThumbnail", ReadProperty(TechnicianThumbnailProperty));
            technicianThumbnail.DbType = System.Data.DbType.Binary;
            cmd.Parameters.Add(technicianThumbnail);
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateID", ReadProperty(LaborRateIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftID", ReadProperty(LaborShiftIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", ReadProperty(RoleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PINCode", ReadProperty(PINCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Deletes the TLTechnician items.  Pass in ObjectID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Self-delete reuses the keyed delete with this object's own ID.
            DataPortal_Delete(ReadProperty(TechnicianIDProperty));
        }
        
        /// <summary>
        /// Deletes the TLTechnician items.  Pass in ObjectID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Repair-category links are removed before the foreign-key count is taken. If they
                // stayed, they would be counted as references to this technician and would block
                // every delete.
                DeleteTechnicianRepairCategories(criteria);
                CheckConcurrency(criteria);
                // The count uses the TechnicianID property, not criteria. For a self-delete the
                // two values are the same.
                if (ForeignKeyInfoList.GetForeignKeyCount("TechnicianID", TechnicianID) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTechnicianDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria));

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                        ExceptionResources.TLTechnicianDelete, this);
                    }
                }
            }
        }
        /// <summary>
        /// Child Updates the TechnicianInfo items.
        /// </summary>
        private void Child_Update()
        {
             DataPortal_Update();
        }

        /// <summary>
        /// Checks the insert.
        /// </summary>
        /// <param name="personID">The person ID.</param>
        private void CheckInsert(int personID)
        {
            // This is a duplicate check by person. Any non-null scalar from the lookup by person
            // ID counts as an existing technician.
            bool found = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTechnicianGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", personID));
                    found = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (found)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks the update.
        /// </summary>
        /// <param name="personID">The person ID.</param>
        private void CheckUpdate(int personID)
        {
            // An unchanged person ID skips the check. Otherwise the technician's own row, which
            // still holds the old person, would not be found, but another technician's would.
            if (Function.GetChangeState(ReadProperty(OriginalPersonIDProperty), personID).Equals(ChangeState.NoChange))
            {
                return;
            }
            CheckInsert(personID);
        }

        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        /// <param name="technicianID">The technician ID.</param>
        private void CheckConcurrency(int technicianID)
        {
            // The current row is loaded as a full object so that its checksum is computed in the
            // same way as this object's.
            TLTechnician busObj = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTechnicianGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", technicianID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            busObj = new TLTechnician(rdr);
                        }
                    }
                }
            }
            // If the row has already been deleted, the result is EntityNotExist and not a
            // concurrency error.
            if (Object.Equals(busObj, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLTechnician"), this);
            }

            // Any difference between the checksums means the row changed after this object read
            // it, and the save is refused.
            if (ReadProperty(Crc32Property).Equals(busObj.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLTechnician"), this);
            }
        }
        /// <summary>
        /// Deletes the technician repair categories.
        /// </summary>
        /// <param name="technicianID">The technician ID.</param>
        private void DeleteTechnicianRepairCategories(int technicianID)
        {
            // The current links are loaded, cleared and saved, and that save deletes each link. If
            // there are no links, the save does nothing.
            TLTechnicianRepairCategoryList list = TLTechnicianRepairCategoryList.Get(technicianID);
            list.Clear();
            // The deadlock-retry setting is passed on so that the child save acts the same way as
            // this save.
            list.EnableDeadlockRetry = EnableDeadlockRetry;
            list.Save();
        }

        /// <summary>
        /// Creates the technician repair categories.
        /// </summary>
        /// <param name="technicianID">The technician ID.</param>
        private void CreateTechnicianRepairCategories(int technicianID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // One assigned link is built for every repair category found in the lookup. If the
                // lookup returns no categories, an empty list is saved and no links are made.
                IXLATORepairCategoryInfoList repairCategories = IXLATORepairCategoryInfoList.GetInfoList();
                TLTechnicianRepairCategory child = null;
                TLTechnicianRepairCategoryList list = TLTechnicianRepairCategoryList.NewTLTechnicianRepairCategoryList();
                foreach (IXLATORepairCategoryInfo repairCategory in repairCategories)
                {
                    child = TLTechnicianRepairCategory.NewChildTLTechnicianRepairCategory();
                    child.TechnicianID = technicianID;
                    child.RepairCategoryID = repairCategory.RepairCategoryID;
                    child.IsAssigned = true;
                    child.EnableDeadlockRetry = EnableDeadlockRetry;
                    list.Add(child);
                }
                list.Save();
            }
        }

        #endregion // Data Access  

        #region Properties

        private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(typeof(TLTechnician), new PropertyInfo<int>("TechnicianID", "Technician ID"));
        /// <summary>
        /// Gets the Technician ID.
        /// </summary>
        /// <value>The Technician ID.</value>
	    public int TechnicianID
	    {
		    get { return GetProperty(TechnicianIDProperty); }
	    }
	
        private static readonly PropertyInfo<Int32> MaintShopIDProperty = RegisterProperty<Int32>(typeof(TLTechnician), new PropertyInfo<Int32>("MaintShopID", "Maintenance Shop ID"));
        /// <summary>
        /// Gets or sets the Maintenance Shop ID.
        /// </summary>
        /// <value>The Maintenance Shop ID.</value>
	    public Int32 MaintShopID
	    {
		    get { return GetProperty(MaintShopIDProperty); }
		    set { SetProperty(MaintShopIDProperty, value); }
	    }
	
        private static readonly PropertyInfo<Int32> LaborRateIDProperty = RegisterProperty<Int32>(typeof(TLTechnician), new PropertyInfo<Int32>("LaborRateID", "Labor Rate ID"));
        /// <summary>
        /// Gets or sets the Labor Rate ID.
        /// </summary>
        /// <value>The Labor Rate ID.</value>
	    public Int32 LaborRateID
	    {
		    get { return GetProperty(LaborRateIDProperty); }
		    set { SetProperty(LaborRateIDProperty, value); }
	    }
	
        private static readonly PropertyInfo<Int32> LaborShiftIDProperty = RegisterProperty<Int32>(typeof(TLTechnician), new PropertyInfo<Int32>("LaborShiftID", "Labor Shift ID"));
        /// <summary>
        /// Gets or sets the Labor Shift ID.
        /// </summary>
        /// <value>The Labor Shift ID.</value>
	    public Int32 LaborShiftID
	    {
		    get { return GetProperty(LaborShiftIDProperty); }
		    set { SetProperty(LaborShiftIDProperty, value); }
	    }
	
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLTechnician), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value><c>true</c> if this instance is obsolete; otherwise, <c>false</c>.</value>
	    public bool IsObsolete
	    {
		    get { return GetProperty(IsObsoleteProperty); }
		    set { SetProperty(IsObsoleteProperty, value); }
	    }
	
        private static readonly PropertyInfo<Int32> PersonIDProperty = RegisterProperty<Int32>(typeof(TLTechnician), new PropertyInfo<Int32>("PersonID", "Person ID"));
        /// <summary>
        /// Gets or sets the Person ID.
        /// </summary>
        /// <value>The Person ID.</value>
	    public Int32 PersonID
	    {
		    get { return GetProperty(PersonIDProperty); }
		    set { SetProperty(PersonIDProperty, value); }
	    }
	
        private static readonly PropertyInfo<Int32> RoleIDProperty = RegisterProperty<Int32>(typeof(TLTechnician), new PropertyInfo<Int32>("RoleID", "Role ID"));
        /// <summary>
        /// Gets or sets the Role ID.
        /// </summary>
        /// <value>The Role ID.</value>
	    public Int32 RoleID
	    {
		    get { return GetProperty(RoleIDProperty); }
		    set { SetProperty(RoleIDProperty, value); }
	    }
	
        private static readonly PropertyInfo<int?> PreviousRepairIDProperty = RegisterProperty<int?>(typeof(TLTechnician), new PropertyInfo<int?>("PreviousRepairID", "Previous Repair ID"));
        /// <summary>
        /// Gets or sets the Previous Repair ID.
        /// </summary>
        /// <value>The Previous Repair ID.</value>
	    public int? PreviousRepairID
	    {
		    get { return GetProperty(PreviousRepairIDProperty); }
		    set { SetProperty(PreviousRepairIDProperty, value); }
	    }
	
        private static readonly PropertyInfo<int?> PreviousDocumentIDProperty = RegisterProperty<int?>(typeof(TLTechnician), new PropertyInfo<int?>("PreviousDocumentID", "Previous Document ID"));
        /// <summary>
        /// Gets or sets the Previous Document ID.
        /// </summary>
        /// <value>The Previous Document ID.</value>
	    public int? PreviousDocumentID
	    {
		    get { return GetProperty(PreviousDocumentIDProperty); }
		    set { SetProperty(PreviousDocumentIDProperty, value); }
	    }
	
        public static readonly PropertyInfo<byte[]> TechnicianThumbnailProperty = RegisterProperty<byte[]>(typeof(TLTechnician), new PropertyInfo<byte[]>("TechnicianThumbnail", "Technician Thumbnail"));
        /// <summary>
        /// Gets or sets the Technician Thumbnail.
        /// </summary>
        /// <value>The Technician Thumbnail.</value>
	    public byte[] TechnicianThumbnail
	    {
		    get { return GetProperty(TechnicianThumbnailProperty); }
		    set { SetProperty(TechnicianThumbnailProperty, value); }
	    }
	
        private static readonly PropertyInfo<string> PINCodeProperty = RegisterProperty<string>(typeof(TLTechnician), new PropertyInfo<string>("PINCode", "PIN Code"));
        /// <summary>
        /// Gets or sets the PIN Code.
        /// </summary>
        /// <value>The PIN Code.</value>
	    public string PINCode
	    {
		    get { return GetProperty(PINCodeProperty); }
		    set { SetProperty(PINCodeProperty, value); }
	    }
	
        /// <summary>
        /// The checksum is excluded from undo, so cancelling an edit cannot restore an old checksum
        /// that would then mismatch the database.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLTechnician), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the Crc32.
        /// </summary>
        /// <value>The checksum used in database concurrency.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// The registered name contains "Property", unlike the other properties, so anything that
        /// looks this field up by name has to use that exact string.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalPersonIDProperty = RegisterProperty<int>(typeof(TLTechnician), new PropertyInfo<int>("OriginalPersonIDProperty", "Original Person ID"));
        /// <summary>
        /// Gets the Original Person ID.
        /// </summary>
        /// <value>The Person ID as loaded from the database.</value>
        public int OriginalPersonID
        {
            get { return GetProperty(OriginalPersonIDProperty); }
        }

        #endregion // Properties

        /// <summary>
        /// Determines equality by using the object's GetIdValue tostring as comparision
        /// because the default id tostring has a trimming function to save space it may cause problems if length of id is greater then fixed value.
        /// </summary>
        /// <returns>immutable object representing this id</returns>
        protected override object GetIdValue()
        {
            // Identity comes from TechnicianID alone. Every new, unsaved object has 0, so all of
            // them are treated as equal until each one is inserted.
            return TechnicianID;
        }
    }
}

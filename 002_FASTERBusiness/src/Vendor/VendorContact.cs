// Generated using CslaGenFork v4.8.8-beta001.2233 using template: _Archetypes.BusinessEdit.cst
// Template file: _Archetypes\BusinessEdit.cst
using System;
using System.Security;
using System.Collections.Generic;
using System.Data;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;
using FASTER.Application;


namespace FASTER.Business.Vendor
{
    /// <summary>
    /// VendorContact Business Object
    /// </summary>
    [Serializable()]
    public class VendorContact : BusinessBase<VendorContact>
    {


        #region Attributes

        private static PropertyInfo<int> VendorContactIDProperty = RegisterProperty<int>(new PropertyInfo<int>("VendorContactID", "Vendor Contact ID"));
        ///<summary>
        ///Gets the Vendor Contact ID value
        ///</summary>
        public int VendorContactID
        {
            get { return GetProperty(VendorContactIDProperty); }
        }

        private static PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(new PropertyInfo<int>("VendorID", "Vendor ID"));
        ///<summary>
        ///Gets and sets the Vendor ID value
        ///</summary>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set 
            { 
                SetProperty(VendorIDProperty, value);
            }
        }

        private static PropertyInfo<string> ContactFirstNameProperty = RegisterProperty<string>(new PropertyInfo<string>("ContactFirstName", "Contact First Name"));
        ///<summary>
        ///Gets and sets the Contact First Name value
        ///</summary>
        public string ContactFirstName
        {
            get { return GetProperty(ContactFirstNameProperty); }
            set 
            { 
                SetProperty(ContactFirstNameProperty, value);
            }
        }

        private static PropertyInfo<string> ContactLastNameProperty = RegisterProperty<string>(new PropertyInfo<string>("ContactLastName", "Contact Last Name"));
        ///<summary>
        ///Gets and sets the Contact Last Name value
        ///</summary>
        public string ContactLastName
        {
            get { return GetProperty(ContactLastNameProperty); }
            set 
            { 
                SetProperty(ContactLastNameProperty, value);
            }
        }

        private static PropertyInfo<string> ContactPrimaryPhoneProperty = RegisterProperty<string>(new PropertyInfo<string>("ContactPrimaryPhone", "Contact Primary Phone"));
        ///<summary>
        ///Gets and sets the Contact Primary Phone value
        ///</summary>
        public string ContactPrimaryPhone
        {
            get { return GetProperty(ContactPrimaryPhoneProperty); }
            set 
            { 
                SetProperty(ContactPrimaryPhoneProperty, value);
            }
        }

        private static PropertyInfo<string> ContactAlternatePhoneProperty = RegisterProperty<string>(new PropertyInfo<string>("ContactAlternatePhone", "Contact Alternate Phone"));
        ///<summary>
        ///Gets and sets the Contact Alternate Phone value
        ///</summary>
        public string ContactAlternatePhone
        {
            get { return GetProperty(ContactAlternatePhoneProperty); }
            set 
            { 
                SetProperty(ContactAlternatePhoneProperty, value);
            }
        }

        private static PropertyInfo<string> ContactFaxProperty = RegisterProperty<string>(new PropertyInfo<string>("ContactFax", "Contact Fax"));
        ///<summary>
        ///Gets and sets the Contact Fax value
        ///</summary>
        public string ContactFax
        {
            get { return GetProperty(ContactFaxProperty); }
            set 
            { 
                SetProperty(ContactFaxProperty, value);
            }
        }

        private static PropertyInfo<string> ContactEmailProperty = RegisterProperty<string>(new PropertyInfo<string>("ContactEmail", "Contact Email"));
        ///<summary>
        ///Gets and sets the Contact Email value
        ///</summary>
        public string ContactEmail
        {
            get { return GetProperty(ContactEmailProperty); }
            set 
            { 
                SetProperty(ContactEmailProperty, value);
            }
        }

        private static PropertyInfo<DateTime?> ContactStartDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("ContactStartDate", "Contact Start Date"));
        ///<summary>
        ///Gets and sets the Contact Start Date value
        ///</summary>
        public DateTime? ContactStartDate
        {
            // The field holds UTC; the getter converts to local time and the setter converts back,
            // so the stored value and what goes to the database stay in UTC.
            get { return Function.ToLocalTime(GetProperty(ContactStartDateProperty)); }
            set 
            { 
                SetProperty(ContactStartDateProperty, Function.ToUtc(value));
            }
        }

        private static PropertyInfo<DateTime?> ContactEndDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("ContactEndDate", "Contact End Date"));
        ///<summary>
        ///Gets and sets the Contact End Date value
        ///</summary>
        public DateTime? ContactEndDate
        {
            // Same UTC storage rule as the start date; nothing here checks that the end date falls
            // after the start date.
            get { return Function.ToLocalTime(GetProperty(ContactEndDateProperty)); }
            set 
            { 
                SetProperty(ContactEndDateProperty, Function.ToUtc(value));
            }
        }

        private static PropertyInfo<VendorContactRoleList> ContactRoleListProperty = RegisterProperty<VendorContactRoleList>(new PropertyInfo<VendorContactRoleList>("ContactRoleList", "Contact Role List"));
        ///<summary>
        ///Gets the Contact Role List value
        ///</summary>
        public VendorContactRoleList ContactRoleList
        {
            get { return GetProperty(ContactRoleListProperty); }
        }

        /// <summary>
        /// Original values are captured at fetch and refreshed after each save, so CheckUpdate can
        /// tell whether the duplicate key (vendor, first name, last name) was changed by this edit.
        /// </summary>
        private static PropertyInfo<int> OriginalVendorIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalVendorID", "Original Vendor ID"));
        ///<summary>
        ///Gets the Original Vendor ID value
        ///</summary>
        public int OriginalVendorID
        {
            get { return GetProperty(OriginalVendorIDProperty); }
        }

        private static PropertyInfo<string> OriginalContactFirstNameProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalContactFirstName", "Original Contact First Name"));
        ///<summary>
        ///Gets the Original Contact First Name value
        ///</summary>
        public string OriginalContactFirstName
        {
            get { return GetProperty(OriginalContactFirstNameProperty); }
        }

        private static PropertyInfo<string> OriginalContactLastNameProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalContactLastName", "Original Contact Last Name"));
        ///<summary>
        ///Gets the Original Contact Last Name value
        ///</summary>
        public string OriginalContactLastName
        {
            get { return GetProperty(OriginalContactLastNameProperty); }
        }

        /// <summary>
        /// Kept out of undo so that cancelling an edit cannot roll back the checksum taken from the
        /// database state.
        /// </summary>
        [NotUndoable()]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Checksum of all field values taken at load or save; CheckConcurrency compares it with a
        /// fresh load to detect edits made by someone else.
        /// </summary>
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// Add object-specific business rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Lengths must match the stored procedure parameters; a longer value would fail in the
            // database instead of here.
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(ContactFirstNameProperty));
            BusinessRules.AddRule(new MaxLength(ContactFirstNameProperty, 50));
            BusinessRules.AddRule(new Required(ContactLastNameProperty));
            BusinessRules.AddRule(new MaxLength(ContactLastNameProperty, 50));
            BusinessRules.AddRule(new Required(ContactPrimaryPhoneProperty));
            BusinessRules.AddRule(new MaxLength(ContactPrimaryPhoneProperty, 30));
            BusinessRules.AddRule(new MaxLength(ContactAlternatePhoneProperty, 30));
            BusinessRules.AddRule(new MaxLength(ContactFaxProperty, 30));
            BusinessRules.AddRule(new MaxLength(ContactEmailProperty, 512));
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory constructor.  
        /// </summary>
        private VendorContact() 
        {
        }

        /// <summary>
        /// Internal constructor for loading existing objects.
        /// </summary>
        /// <param name="rdr">Supplied <see cref="NullableDataReader"/> for populating instance.</param>
        internal VendorContact(NullableDataReader rdr)
        {
            //by default, Mobile objects are marked as new when they're deserialized
            // because this object was loaded from our database, we need to mark it as old
            this.MarkOld();
            // MarkOld runs before Fetch, so the object is treated as existing even though it was
            // built from a reader, not through the data portal.
            Fetch(rdr);
        }

        /// <summary>
        /// The VendorContact Value should be unique
        /// </summary>
        protected override object GetIdValue()
        {
            // Identity is the database key, so every new contact still at zero compares as the
            // same object.
            return ReadProperty(VendorContactIDProperty);
        }

        /// <summary>Checks if the current user can create a new VendorContact</summary>
        public static bool CanAddObject() 
        {
            return true;
        }
        
        /// <summary>Checks if the current user can retrieve VendorContact's properties</summary>
        public static bool CanGetObject() 
        {
            return true;
        }
        
        /// <summary>Checks if the current user can delete a VendorContact</summary>
        public static bool CanDeleteObject() 
        {
            return true;
        }

        /// <summary>Checks if the current user can change VendorContact's properties</summary>
        public static bool CanEditObject() 
        {
            return true;
        }
        



        /// <summary>
        /// Factory method. Creates a new VendorContact.
        /// </summary>
        public static VendorContact NewVendorContact()
        {
            
            if (!CanAddObject()) 
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorContact"));
            }     
            // Goes through DataPortal_Create, which attaches an empty role list and runs the rules
            // so the required fields show as broken at once.
            return DataPortal.Create<VendorContact>();

        }

        
        /// <summary>
        /// Factory method. Loads a VendorContact from the database.
        /// </summary>
        public static VendorContact Get(int vendorContactID)
        {
            
            if (!CanGetObject()) 
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorContact"));
            }
            return DataPortal.Fetch<VendorContact>(vendorContactID);

        }

        /// <summary>
        /// Factory method. Deletes a VendorContact.
        /// Use this as an alternative to the Delete_Self method where multiple VendorContact's are being deleted.
        /// Deletes the 'VendorContact' with the supplied primary keys
        /// </summary>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int vendorContactID)
        {
            
            if (!CanDeleteObject()) 
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "VendorContact"));
            }
            DataPortal.Delete<VendorContact>(new SingleCriteria<VendorContact, int>(vendorContactID));

        }
    
        #endregion

        #region Save

        /// <summary>
        /// Saves the VendorContact to the database
        /// </summary>
        public new VendorContact Save()
        {
            // Each check runs in turn; a new object must pass both the add and the edit checks
            // before saving.
            if (base.IsDeleted && !CanDeleteObject()) 
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "VendorContact"));
            }
            if (base.IsNew && !CanAddObject()) 
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorContact"));
            }
            if (!CanEditObject()) 
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "VendorContact"));
            }
            
            return base.Save();

        }

        #endregion
    
        #region Data Access

        /// <summary>
        /// Loads default values for the <see cref="VendorContact"/> object properties.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The role list must exist before any caller adds roles, since ContactRoleList has no
            // setter.
            LoadProperty(ContactRoleListProperty, VendorContactRoleList.NewVendorContactRoleList());
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a <see cref="VendorContact"/> object from the database, using the given criteria.
        /// </summary>
        /// <param name="criteria">The Vendor Contact ID criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd =ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorContactGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorContactID", criteria));
                    using (NullableDataReader rdr =new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // The procedure returns the contact first, then its roles as a second
                        // result set; no row means the id does not exist.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                        else throw new DataPortalException(ExceptionResources.VendorContactGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="VendorContact"/> object from the given <see cref="NullableDataReader"/>.
        /// </summary>
			/// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        private void Fetch(FASTER.Application.Common.NullableDataReader rdr)
        {
            LoadProperty(VendorContactIDProperty, rdr.GetInt32("VendorContactID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(ContactFirstNameProperty, rdr.GetString("ContactFirstName"));
            LoadProperty(ContactLastNameProperty, rdr.GetString("ContactLastName"));
            LoadProperty(ContactPrimaryPhoneProperty, rdr.GetString("ContactPrimaryPhone"));
            LoadProperty(ContactAlternatePhoneProperty, rdr.GetNullableString("ContactAlternatePhone"));
            LoadProperty(ContactFaxProperty, rdr.GetNullableString("ContactFax"));
            LoadProperty(ContactEmailProperty, rdr.GetNullableString("ContactEmail"));
            LoadProperty(ContactStartDateProperty, rdr.GetNullableDateTime("ContactStartDate"));
            LoadProperty(ContactEndDateProperty, rdr.GetNullableDateTime("ContactEndDate"));
            // Originals copy the values just read, so before any edit they always equal the
            // current key fields.
            LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
            LoadProperty(OriginalContactFirstNameProperty, ReadProperty(ContactFirstNameProperty));
            LoadProperty(OriginalContactLastNameProperty, ReadProperty(ContactLastNameProperty));
            // Moves to the role result set; the list reads every row until the reader ends, so the
            // contact row must already be consumed.
            rdr.NextResult();
            LoadProperty(ContactRoleListProperty, VendorContactRoleList.GetVendorContactRoleList(rdr));
            // Computed last so that it covers the role list and the originals just loaded.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Inserts a new <see cref="VendorContact"/> object in the database.
        /// </summary>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
				// Duplicate check runs before the insert and inside the same transaction scope, so
				// a duplicate rolls back nothing.
				CheckInsert(ReadProperty(VendorIDProperty), ReadProperty(ContactFirstNameProperty), ReadProperty(ContactLastNameProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorContactInsert"))
                {
                    SetValues(ctx, cmd);
                    // The new id comes back through this output parameter and is read only after
                    // the insert succeeds.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorContactID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(),true, 
							FASTER.Application.Common.ExceptionResources.VendorContactNew,this);
                    LoadProperty(VendorContactIDProperty, (int)cmd.Parameters["@p_VendorContactID"].Value);
					// Roles are written only after the contact id exists, because each role row
					// needs it.
					ReadProperty(ContactRoleListProperty).Update(ReadProperty(VendorContactIDProperty));
                    // Read back after saving, roles, originals and checksum included, so a later
                    // update compares against the state just written rather than the loaded state.
                    DataPortal_Fetch(ReadProperty(VendorContactIDProperty));
                }
            }
        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        private void SetValues(FASTER.Application.Common.ZennotiaConnectionManager ctx, FASTER.Application.Common.CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactFirstName", ReadProperty(ContactFirstNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactLastName", ReadProperty(ContactLastNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactPrimaryPhone", ReadProperty(ContactPrimaryPhoneProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactAlternatePhone", ReadProperty(ContactAlternatePhoneProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactFax", ReadProperty(ContactFaxProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactEmail", ReadProperty(ContactEmailProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactStartDate", ReadProperty(ContactStartDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactEndDate", ReadProperty(ContactEndDateProperty)));
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="VendorContact"/> object.
        /// </summary>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency runs first: a stale object fails before the duplicate check or any
                // write.
                CheckConcurrency(ReadProperty(VendorContactIDProperty));
                	  CheckUpdate(ReadProperty(VendorIDProperty), ReadProperty(ContactFirstNameProperty), ReadProperty(ContactLastNameProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorContactUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorContactID", ReadProperty(VendorContactIDProperty)));
					FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(),true, 
							FASTER.Application.Common.ExceptionResources.VendorContactUpdate,this);
					// Role changes are saved in the same transaction scope as the contact, so a
					// failed role write undoes the contact update.
					ReadProperty(ContactRoleListProperty).Update(ReadProperty(VendorContactIDProperty));
                    DataPortal_Fetch(ReadProperty(VendorContactIDProperty));
                }
            }
			
        }

        /// <summary>
        /// Self deletes the <see cref="VendorContact"/> object from the database.
        /// </summary>
			/// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deleting itself goes through the same concurrency check as a delete by id.
            DataPortal_Delete(ReadProperty(VendorContactIDProperty));
        }

        /// <summary>
        /// Deletes the <see cref="VendorContact"/> object from the database based on the given criteria.
        /// </summary>
        /// <param name="criteria">The Vendor Contact ID criteria.</param>
			/// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
				// The database row is reloaded and its checksum compared, so a delete also fails
				// if another user changed the contact.
				CheckConcurrency(criteria);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorContactDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorContactID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(),true, 
							ExceptionResources.VendorContactDelete,this);
                }
            }
			
        }

        #endregion
    
        #region Check
    		/// <summary>
    		/// Checks if the object's checksum has changed.
    		/// </summary>
			/// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
    		private void CheckConcurrency(int vendorContactID)
    		{
    			VendorContact current=null;
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorContactGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorContactID", vendorContactID));
                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (rdr.Read())
                            {
                                // Building through the reader constructor computes the checksum
                                // the same way as a normal fetch, which is what makes the two
                                // values comparable.
                                current = new VendorContact(rdr);
                            }
                        }
                    }
                }
    			
				// A missing row and a changed row raise different errors so the caller can tell
				// deleted from edited.
				if(object.Equals(current,null))
					throw new DataPortalException(string.Format(StringResources.EntityNotExist, typeof(VendorContact).Name), this);

				if (!ReadProperty(Crc32Property).Equals(current.Crc32))
					throw new DataPortalException(string.Format(StringResources.ConcurrencyException, typeof(VendorContact).Name), this);

    		}
				
    		/// <summary>
    		/// Checks to prevent insertion of duplicated record.
    		/// </summary>
			/// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
    		private void CheckInsert(int vendorID, string contactFirstName, string contactLastName)
    		{
    			bool isExists = false;
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorContactIsExists"))
                    {
					    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
					    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactFirstName", contactFirstName));
					    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactLastName", contactLastName));
					    // Any non-null scalar counts as a match; the value itself is ignored.
					    isExists = !object.Equals(cmd.ExecuteScalar(),null);
                    }
                }
				if (isExists)
					throw new DataPortalException(StringResources.EntityExist, this);
    		}
				
    		/// <summary>
    		/// Checks to prevent update of duplicated record.
    		/// </summary>
			/// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
    		private void CheckUpdate(int vendorID, string contactFirstName, string contactLastName)
    		{
				// Unchanged key fields skip the duplicate check, otherwise the contact would match
				// its own row and every save would fail.
				ChangeState changeState = Function.GetChangeState(
					ReadProperty(OriginalContactFirstNameProperty), contactFirstName,
					ReadProperty(OriginalContactLastNameProperty), contactLastName);
				ChangeState changeState1 = Function.GetChangeState(
					ReadProperty(OriginalVendorIDProperty), vendorID);
				    
				if (changeState.Equals(ChangeState.Unchanged) && 
					changeState1.Equals(ChangeState.Unchanged))
					return;

				// When the name or vendor changed, the new key is checked exactly like an insert.
				CheckInsert(vendorID, contactFirstName, contactLastName);
    		}
				
        #endregion
    }
}

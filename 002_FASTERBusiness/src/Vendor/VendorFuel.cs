/*
 * Loads, creates and saves one vendor fuel record through stored procedures, with optimistic
 * concurrency based on a checksum of its loaded field values. A fetch runs Fetch on one reader
 * row, which fills every property, copies the vendor and fuel IDs into the Original* properties
 * and stores a checksum in Crc32. As a child of VendorFuelSitePump, Child_Insert writes a new row
 * and passes the generated key back to the parent. Child_Update first refetches the row and
 * compares checksums, then writes the row. Both save paths share SetParameters and then refresh
 * the original IDs and the checksum from the values just saved.
 */
#region Using Directives

using System;
using System.Data;
using System.Text;
using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

#endregion

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// Vendor Fuel.
    /// </summary>
    [Serializable()]
    public class VendorFuel : BusinessBase<VendorFuel>
    {
        #region Business Properties and Methods

        #region Properties

        #region Vendor Fuel ID

        /// <summary>
        /// Vendor Fuel ID.
        /// </summary>
        private static readonly PropertyInfo<int> VendorFuelIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("VendorFuelID", "Vendor Fuel ID"));

        /// <summary>
        /// Gets the Vendor Fuel ID.
        /// </summary>
        /// <value>The Vendor Fuel ID.</value>
        public  int VendorFuelID
        {
            // Read-only to callers; the value arrives only through LoadProperty in Fetch or from
            // the insert's output parameter in Child_Insert.
            get
            {
                // Zero until the object has been fetched or inserted, because nothing else loads
                // this field.
                return GetProperty<int>(VendorFuelIDProperty);
            }
        }

        #endregion

        #region Vendor ID

        /// <summary>
        /// Vendor ID.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("VendorID", "Vendor ID"));

        /// <summary>
        /// Gets the Vendor ID.
        /// </summary>
        /// <value>The Vendor ID.</value>
        public  int VendorID
        {
            get
            {
                return GetProperty<int>(VendorIDProperty);
            }
            // SetProperty marks the object dirty; the value goes to the database through
            // SetParameters on the next insert or update.
            set
            {
                SetProperty<int>(VendorIDProperty, value);
            }
        }

        #endregion

        #region Fuel ID

        /// <summary>
        /// Fuel ID.
        /// </summary>
        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("FuelID", "Fuel ID"));

        /// <summary>
        /// Gets the Fuel ID.
        /// </summary>
        /// <value>The Fuel ID.</value>
        public  int FuelID
        {
            get
            {
                return GetProperty<int>(FuelIDProperty);
            }
            set
            {
                SetProperty<int>(FuelIDProperty, value);
            }
        }

        #endregion

        #region Product Code

        /// <summary>
        /// Product Code.
        /// </summary>
        private static readonly PropertyInfo<string> ProductCodeProperty = RegisterProperty<string>(
            new PropertyInfo<string>("ProductCode", "Product Code"));

        /// <summary>
        /// Gets the Product Code.
        /// </summary>
        /// <value>The Product Code.</value>
        public  string ProductCode
        {
            get
            {
                return GetProperty<string>(ProductCodeProperty);
            }
            set
            {
                SetProperty<string>(ProductCodeProperty, value);
            }
        }

        #endregion

        #region Product Type ID

        /// <summary>
        /// Product Type ID.
        /// </summary>
        private static readonly PropertyInfo<int> ProductTypeIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("ProductTypeID", "Product Type ID"));

        /// <summary>
        /// Gets the Product Type ID.
        /// </summary>
        /// <value>The Product Type ID.</value>
        public  int ProductTypeID
        {
            get
            {
                return GetProperty<int>(ProductTypeIDProperty);
            }
            set
            {
                SetProperty<int>(ProductTypeIDProperty, value);
            }
        }

        #endregion

        #region Is Obsolete

        /// <summary>
        /// Is Obsolete.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(
            new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public  bool IsObsolete
        {
            get
            {
                return GetProperty<bool>(IsObsoleteProperty);
            }
            set
            {
                SetProperty<bool>(IsObsoleteProperty, value);
            }
        }

        #endregion

        #region Created Date

        /// <summary>
        /// Created Date.
        /// </summary>
        private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<DateTime>(
            new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public  System.DateTime CreatedDate
        {
            get
            {
                // Converts on every read through Function.ToLocalTime; the stored field keeps the
                // value exactly as loaded from the reader or the output parameter.
                return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty));
            }
        }

        #endregion

        #region Modified Date

        /// <summary>
        /// Modified Date.
        /// </summary>
        private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(
            new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public  System.DateTime ModifiedDate
        {
            get
            {
                // Converted like CreatedDate; the stored value is refreshed from the
                // @p_ModifiedDate output parameter after each insert or update.
                return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty));
            }
        }

        #endregion

        #region Created User ID

        /// <summary>
        /// Created User ID.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public  int CreatedUserID
        {
            get
            {
                // Set by DataPortal_Create from the current identity for new objects, or by Fetch
                // for existing ones, and sent only by the insert procedure.
                return GetProperty<int>(CreatedUserIDProperty);
            }
        }

        #endregion

        #region Modified User ID

        /// <summary>
        /// Modified User ID.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public  int ModifiedUserID
        {
            get
            {
                // Overwritten with the current user's ID in SetParameters just before each insert
                // or update, so a value from Fetch lasts only until the next save.
                return GetProperty<int>(ModifiedUserIDProperty);
            }
        }

        #endregion

        #region OriginalVendorID

        /// <summary>
        /// OriginalVendorID.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalVendorIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("OriginalVendorID", "Original Vendor ID"));

        /// <summary>
        /// Gets the OriginalVendorID.
        /// </summary>
        /// <value>The OriginalVendorID.</value>
        public  int OriginalVendorID
        {
            get
            {
                // Holds the VendorID as last read from or written to the database; CheckUpdate
                // compares it with the proposed value to tell whether the key pair changed.
                return GetProperty<int>(OriginalVendorIDProperty);
            }
        }

        #endregion

        #region OriginalFuelID

        /// <summary>
        /// OriginalFuelID.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalFuelIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("OriginalFuelID", "Original Fuel ID"));

        /// <summary>
        /// Gets the OriginalFuelID.
        /// </summary>
        /// <value>The OriginalFuelID.</value>
        public  int OriginalFuelID
        {
            get
            {
                // Paired with OriginalVendorID as the last stored FuelID; it is refreshed after
                // every Fetch, insert and update.
                return GetProperty<int>(OriginalFuelIDProperty);
            }
        }

        #endregion
        

        #region Crc32 Property

        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA's undo snapshots, so cancelling an edit does
        /// not roll it back to an older value.
        /// </summary>
        [NotUndoable]
        static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(new PropertyInfo<UInt32>("Crc32", "Checksum"));
        /// <remarks/>
        public UInt32 Crc32
        {
            get
            {
                // Zero on an object that has not been fetched or saved yet; otherwise it is the
                // checksum Function.GetChecksum computed over the field manager after the last
                // load or save.
                return GetProperty<UInt32>(Crc32Property);
            }
        }
        #endregion

        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Prevents a default instance of the <see cref="VendorFuel"/> class from being created.
        /// </summary>
        private VendorFuel()
        { /* Prevent direct creation */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="VendorFuel"/> class from being created.
        /// </summary>
        internal  VendorFuel(NullableDataReader rdr)
        {
            // Fetch uses LoadProperty, which does not mark the object dirty, so after MarkOld the
            // object reads as existing and unchanged. CheckConcurrency uses this constructor to
            // build its comparison copy.
            MarkOld();
            Fetch(rdr);
        }

        #endregion


        protected override object GetIdValue()
        {
            // CSLA uses this value as the object identity; every object that has not been inserted
            // yet returns 0 here.
            return ReadProperty<int>(VendorFuelIDProperty);
        }



        #region Static Methods

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // With this returning true, NewVendorFuel and Save never throw their "add not allowed"
            // exception.
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            // Save consults this for existing objects and also for new ones that passed
            // CanAddObject, so both paths depend on it.
            return true;                      
        }

        /// <summary>
        /// News the vendor fuel.
        /// </summary>
        public static VendorFuel NewVendorFuel()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuel"));
            }
            // The data portal runs DataPortal_Create, which stamps the creator's user ID before
            // rules are checked.
            return DataPortal.Create<VendorFuel>();
        }

        /// <summary>
        /// Get an instance of <see cref="VendorFuel"/>
        /// </summary>
        public static VendorFuel Get(int vendorFuelID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuel"));
            }
            // Hands the ID to the data portal as its fetch criteria.
            return DataPortal.Fetch<VendorFuel>(new object[] { vendorFuelID });
        }

        /// <summary>
        /// Save the instance of this <see cref="VendorFuel"/>
        /// </summary>
        public new VendorFuel Save()
        {
            // If a new object passes the add check, the else-if still runs, so a new object must
            // also pass CanEditObject before base.Save runs.
            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.
                  Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuel"));
            }
            else if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "VendorFuel"));
            }
            return base.Save();
        }

        #endregion


        #region DataPortal Methods

        /// <summary>
        /// Create
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The cast assumes the current principal carries a ZENNOTIAIdentity; any other identity
            // type throws InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Runs the object-level validation rules once the creator is set, so broken rules show
            // up before the first save.
            CheckObjectRules();
        }


        /// <summary>
        /// DataPortal_Fetch Command for Vendor Fuel Management
        /// </summary>
        /// <param name="criteria">
        /// Criteria for fetch action
        /// </param>

        private void DataPortal_Fetch(int criteria)
        {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelID", criteria));
                        
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; any further rows the procedure returns are
                        // ignored.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // An unknown ID ends the fetch with a DataPortalException rather than
                            // an empty object.
                            throw new DataPortalException(
                              ExceptionResources.VendorFuelGet, this);
                        }
                    }
                }
            }
        }
       

        /// <summary>
        /// Fetch Method of Business Tier VendorFuel Class
        /// </summary>
        /// <param name="dr">Data Record</param>
        private void Fetch(NullableDataReader dr)
        {
            // Each column is read with a non-nullable getter, so every one of these columns must
            // be present in the result set.
            LoadProperty<int>(VendorFuelIDProperty, dr.GetInt32("VendorFuelID"));
            LoadProperty<int>(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty<int>(FuelIDProperty, dr.GetInt32("FuelID"));
            LoadProperty<string>(ProductCodeProperty, dr.GetString("ProductCode"));
            LoadProperty<int>(ProductTypeIDProperty, dr.GetInt32("ProductTypeID"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty<DateTime>(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty<DateTime>(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty<int>(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty<int>(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // The original IDs come from the same VendorID and FuelID columns, so right after a
            // fetch they equal the current values and CheckUpdate sees no key change.
            LoadProperty<int>(OriginalVendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty<int>(OriginalFuelIDProperty, dr.GetInt32("FuelID"));
            // Computed after all other fields are loaded, so the checksum reflects the row as
            // read. CheckConcurrency later compares it with a checksum of a fresh read of the same
            // row.
            LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
        }



        /// <summary>
        /// DataPortal_Insert command for Vendor Fuel Management
        /// </summary>
        /// <param name="parent"></param>
        private void Child_Insert(VendorFuelSitePump parent)
        {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelInsert"))
                {
                    // Output parameter through which the procedure returns the generated key,
                    // which is read back after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorFuelID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@P_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // SetParameters also adds the @p_ModifiedDate output parameter that is read
                    // back below, so it must run before ExecuteNonQuery.
                    SetParameters(ctx, cmd);
                    // CheckRowsAffected with the VendorFuelNew message guards the result before
                    // any output value is loaded.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorFuelNew, this);

                    LoadProperty<int>(VendorFuelIDProperty, Convert.ToInt32(cmd.Parameters["@p_VendorFuelID"].Value));
                    LoadProperty<DateTime>(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Resets the original key pair to what was just inserted, so a later
                    // CheckUpdate compares against the stored values.
                    LoadProperty<int>(OriginalVendorIDProperty, ReadProperty<int>(VendorIDProperty));
                    LoadProperty<int>(OriginalFuelIDProperty, ReadProperty<int>(FuelIDProperty));
                    // Recomputed from the values just saved, so a following Child_Update on this
                    // object can pass CheckConcurrency if nobody else changed the row.
                    LoadProperty<UInt32>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));

                    // Gives the parent VendorFuelSitePump the new key so it can link to this
                    // record.
                    parent.VendorFuelID = ReadProperty<int>(VendorFuelIDProperty);
                    
                }
            }
         
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Runs on every insert and update, so the modifying user is always the current
            // identity rather than a previously loaded value.
            LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty<int>(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty<int>(FuelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ProductCode", ReadProperty<string>(ProductCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_productTypeID", ReadProperty<int>(ProductTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            // Both the insert and the update read this output parameter after execution to refresh
            // ModifiedDate.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        /// <summary>
        /// DataPortal_Update command for Vendor Fuel Management
        /// </summary>
        /// <param name="parent"></param>
        protected void Child_Update(VendorFuelSitePump parent)
        {
            Logger.Info("Vendor Fuel DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Runs before the update command is created, so a concurrency conflict or a
                // missing row throws before VendorFuelUpdate executes.
                CheckConcurrency(this.ReadProperty<int>(VendorFuelIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelID", ReadProperty<int>(VendorFuelIDProperty)));
                    SetParameters(ctx, cmd);
                    // The update sends @p_VendorFuelID as the row key, unlike the insert, which
                    // receives the key as an output parameter.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorFuelUpdate, this);

                    // Only ModifiedDate is read back here; CreatedDate and CreatedUserID stay as
                    // previously loaded.
                    LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty<int>(OriginalVendorIDProperty, ReadProperty<int>(VendorIDProperty));
                    LoadProperty<int>(OriginalFuelIDProperty, ReadProperty<int>(FuelIDProperty));
                    // Refreshes the checksum so the next update compares against the values this
                    // update wrote.
                    LoadProperty<UInt32>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// CheckConcurrency
        /// </summary>
        /// <param name="vendorFuelID"></param>
        private void CheckConcurrency(int vendorFuelID)
        {
            // Stays null when the procedure returns no row, which the check after the query turns
            // into an EntityNotExist error.
            VendorFuel archiveRecord = null;  
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelID", vendorFuelID));
                        
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        if (rdr.Read()) {
                            // Built with the reader constructor, so the copy runs Fetch and gets
                            // its own Crc32 from the current database values.
                            archiveRecord = new VendorFuel(rdr);
                        }
                }
            }
            // A row deleted since this object was loaded ends here with a DataPortalException.
            if (Object.Equals(archiveRecord, null))
                throw new DataPortalException(string.Format( StringResources.EntityNotExist, "VendorFuel"), this);

            // Throws when the stored checksum differs from the fresh one. For example, if another
            // save changed ProductCode after this object was loaded, the fresh checksum no longer
            // matches and this object's update is refused.
            if (this.ReadProperty<UInt32>(Crc32Property).Equals(archiveRecord.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "VendorFuel"), this);
            }
        }


        /// <summary>
        /// Check for duplicate insert (when adding)
        /// </summary>
        /// <param name="vendorID"></param>
        /// <param name="fuelID"></param>
        private void CheckInsert(int vendorID, int fuelID)
        {
            bool EntityExist = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                    
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelGet"))
                {
                    
                    // Queries by vendor and fuel pair rather than by VendorFuelID, looking for any
                    // existing row with this combination.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));

                    // Any non-null first column in the first row counts as an existing record; a
                    // missing row gives null and the check passes.
                    EntityExist = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            // A duplicate vendor and fuel pair stops the operation with the EntityExist message.
            if ( EntityExist )
                throw new DataPortalException(StringResources.EntityExist, this);
        }

         

        /// <summary>
        /// Check for duplicate insert (when updating changed primary key)
        /// </summary>
        /// <param name="vendorID"></param>
        /// <param name="fuelID"></param>
        private void CheckUpdate(int vendorID, int fuelID)
        {
            bool EntityExist = false;
            ChangeState changeState;
            // Compares the original pair with the proposed pair; if neither ID changed, the method
            // returns before opening a connection.
            changeState = Function.GetChangeState(this.ReadProperty<int>(OriginalVendorIDProperty), vendorID, this.ReadProperty<int>(OriginalFuelIDProperty) , fuelID);
            if (changeState.Equals(ChangeState.NoChenged))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelGet"))
                {
                     
                    if ( !changeState.Equals(ChangeState.NoChenged))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
                        // Like CheckInsert, any non-null scalar result means another row already
                        // uses the new vendor and fuel pair.
                        EntityExist = !Object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            // Throws only when the key pair changed and the new pair already exists.
            if (EntityExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        

        #endregion

    }
}

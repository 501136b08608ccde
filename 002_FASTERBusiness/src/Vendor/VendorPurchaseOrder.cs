/*
 * Represents one vendor purchase order as an editable Csla business object. Its factories go
 * through the data portal, which runs the DataPortal_ methods against stored procedures in the
 * Vendor schema. Every read goes through Fetch, which loads the columns, records the loaded vendor
 * ID and number as originals, and computes a checksum over the field manager. Updates and deletes
 * re-read the stored row and compare checksums to detect changes made since the load. Inserts, and
 * updates that change the vendor or number, first look for a duplicate pair; after each write the
 * originals and checksum are refreshed, and child accounts are written inside the insert's
 * transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;
using System.Web.UI;
using Csla;
using FASTER.Application.Common;
using BizRules = Csla.Rules;

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// Wrapper data container for Business and BusinessInfo VendorPurchaseOrder
    /// </summary>
    [Serializable()]
    public class VendorPurchaseOrder : BusinessBase<VendorPurchaseOrder>
    {
        #region Business Methods
        #region Properties

        /// <summary>
        /// Get VendorPurchaseOrder PurchaseOrderID
        /// </summary>
        public int PurchaseOrderID
        {
            // Has no setter; the value comes from Fetch, or from the @p_PurchaseOrderID output
            // parameter after DataPortal_Insert.
            get { return GetProperty(PurchaseOrderIDProperty); }
        }


        /// <summary>
        /// Get/Set VendorPurchaseOrder VendorID
        /// </summary>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }


        /// <summary>
        /// Get/Set VendorPurchaseOrder PurchaseOrderNumber
        /// </summary>
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
            set { SetProperty(PurchaseOrderNumberProperty, value); }
        }


        /// <summary>
        /// Get/Set VendorPurchaseOrder PurchaseOrderDesc
        /// </summary>
        public string PurchaseOrderDesc
        {
            get { return GetProperty(PurchaseOrderDescProperty); }
            set { SetProperty(PurchaseOrderDescProperty, value); }
        }


        /// <summary>
        /// Get/Set VendorPurchaseOrder StartDate
        /// </summary>
        public DateTime StartDate
        {
            // The setter passes the value through Function.ToUtc before storing it, and the getter
            // passes the stored value through Function.ToLocalTime. The field therefore holds the
            // converted form, and that form is what SetParameters sends to the database and what
            // Fetch loads back unchanged.
            get { return Function.ToLocalTime(GetProperty(StartDateProperty)); }
            set { SetProperty(StartDateProperty, Function.ToUtc(value)); }
        }


        /// <summary>
        /// Get/Set VendorPurchaseOrder ExpirationDate
        /// </summary>
        public DateTime ExpirationDate
        {
            // Uses the same conversion pair as StartDate, so the stored field and the database
            // column hold the form produced by Function.ToUtc.
            get { return Function.ToLocalTime(GetProperty(ExpirationDateProperty)); }
            set { SetProperty(ExpirationDateProperty, Function.ToUtc(value)); }
        }


        /// <summary>
        /// Get VendorPurchaseOrder CreatedUserID
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }


        /// <summary>
        /// Get VendorPurchaseOrder ModifiedUserID
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }


        /// <summary>
        /// Get VendorPurchaseOrder CreatedDate
        /// </summary>
        public DateTime CreatedDate
        {
            // Read-only; Fetch or the insert's output parameter loads it without conversion, and
            // only this getter applies Function.ToLocalTime.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }


        /// <summary>
        /// Get VendorPurchaseOrder ModifiedDate
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }


        /// <summary>
        /// Get/Set VendorPurchaseOrder NewPurchaseOrderAccount
        /// </summary>
        public PurchaseOrderAccount NewPurchaseOrderAccount
        {
            // When set, DataPortal_Insert inserts this account after the purchase order row,
            // passing it the newly generated PurchaseOrderID.
            get { return GetProperty(NewPurchaseOrderAccountProperty); }
            set { SetProperty(NewPurchaseOrderAccountProperty, value); }
        }


        /// <summary>
        /// Get VendorPurchaseOrder OriginalVendorID
        /// </summary>
        public int OriginalVendorID
        {
            // Holds the vendor ID as last loaded or written; CheckUpdate compares it with the
            // current VendorID to decide whether a duplicate check is needed.
            get { return GetProperty(OriginalVendorIDProperty); }
        }


        /// <summary>
        /// Get VendorPurchaseOrder OriginalPurchaseOrderNumber
        /// </summary>
        public string OriginalPurchaseOrderNumber
        {
            get { return GetProperty(OriginalPurchaseOrderNumberProperty); }
        }


        /// <summary>
        /// Get VendorPurchaseOrder Crc32
        /// </summary>
        public uint Crc32
        {
            // Set only by Fetch, DataPortal_Insert and DataPortal_Update, never by property edits,
            // so it keeps describing the stored row while the user changes other fields.
            // CheckConcurrency relies on this.
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Get/Set VendorPurchaseOrder VendorCode
        /// </summary>
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }

        /// <summary>
        /// Get/Set VendorPurchaseOrder VendorName
        /// </summary>
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }

        /// <summary>
        /// Get VendorPurchaseOrder PurchaseOrderAccountList
        /// </summary>
        public PurchaseOrderAccountList PurchaseOrderAccountList
        {
            // Read-only. DataPortal_Create loads it as an empty list, DataPortal_Insert saves it
            // as children, and Save(string) runs each item's rules.
            get { return GetProperty(PurchaseOrderAccountListProperty); }
        }

        #endregion

        #region Overrides

        #region Add Business Rules
        /// <summary>
        /// Adds the object validation rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Rules are filed under whichever RuleSet is active when AddRule runs. Because the set
            // is switched to "WebApi" before the rules below are added, all of them belong to
            // "WebApi".
            base.AddBusinessRules();
            BusinessRules.RuleSet = "Default";
            BusinessRules.RuleSet = "WebApi";

            // The number is required; an empty or null value breaks this rule.
            BusinessRules.AddRule(new BizRules.CommonRules.Required(PurchaseOrderNumberProperty));

            // Priority 1 places the length checks after the Required rule, which has the default
            // priority. With these limits a 16-character number or a 61-character description is
            // reported as broken.
            BusinessRules.AddRule(new BizRules.CommonRules.MaxLength(PurchaseOrderNumberProperty, 15) { Priority = 1 });
            BusinessRules.AddRule(new BizRules.CommonRules.MaxLength(PurchaseOrderDescProperty, 60) { Priority = 1 });

            BusinessRules.AddRule(new VendorIsExistsRule(VendorNameProperty, VendorCodeProperty, VendorIDProperty, 0, true));

            // Switching back to Default means the WebApi rules above run only after a caller
            // selects that set, through CheckBusinessRules or Save(string).
            BusinessRules.RuleSet = "Default";
        }

        /// <summary>
        /// Only changes the active rule set and runs no rules; call CheckAllRules afterwards to
        /// evaluate the selected set.
        /// </summary>
        public void CheckBusinessRules(string ruleSetValue)
        {
            BusinessRules.RuleSet = ruleSetValue;
        }

        public void CheckAllRules()
        {
            // Runs every rule in the currently active rule set, so the result depends on the last
            // rule set selected.
            BusinessRules.CheckRules();
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether the current user can create a new VendorPurchaseOrder
        /// </summary>
        public static bool CanAddObject()
        {
            // Each of the four authorization checks returns true for every caller, so the
            // SecurityException branches in the factories and in Save are not taken.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested VendorPurchaseOrder
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete the requested VendorPurchaseOrder
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit the requested VendorPurchaseOrder
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="VendorPurchaseOrder" /> object.
        /// </summary> 
        public static VendorPurchaseOrder NewVendorPurchaseOrder()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "VendorPurchaseOrder"));

            // DataPortal.Create ends up in DataPortal_Create, which runs on the calling side
            // because of RunLocal.
            return DataPortal.Create<VendorPurchaseOrder>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="VendorPurchaseOrder" /> object.
        /// </summary>
        /// <param name="purchaseOrderID">The PurchaseOrderID parameter of the VendorPurchaseOrder to fetch.</param>
        public static VendorPurchaseOrder Get(int purchaseOrderID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "VendorPurchaseOrder"));

            // Routed to DataPortal_Fetch(int), which throws a DataPortalException when no row
            // matches the ID.
            return DataPortal.Fetch<VendorPurchaseOrder>(purchaseOrderID);
        }

        /// <summary>
        /// Looks the purchase order up by number and vendor. The matching DataPortal_Fetch does not
        /// throw when nothing is found, so the caller gets an object with default values, including
        /// a PurchaseOrderID of 0.
        /// </summary>
        public static VendorPurchaseOrder Get(string purchaseOrderNumber, int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "VendorPurchaseOrder"));
            var criteria =
                new PurchaseOrderCriteria() { PurchaseOrderNumber = purchaseOrderNumber, VendorID = vendorID };
            // A null or empty number, or a vendor ID of 0, is left out of the stored procedure
            // call rather than sent.
            return DataPortal.Fetch<VendorPurchaseOrder>(criteria);
        }


        /// <summary>
        /// Factory method. Deletes a <see cref="VendorPurchaseOrder" /> object, based on given parameters.
        /// </summary>
        /// <param name="purchaseOrderID">The PurchaseOrderID of the VendorPurchaseOrder to delete.</param>
        public static void Delete(int purchaseOrderID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "VendorPurchaseOrder"));

            // Routed to DataPortal_Delete(int). That method first fetches the row into the new
            // instance so the concurrency check has a checksum to compare.
            DataPortal.Delete<VendorPurchaseOrder>(purchaseOrderID);
        }

        #endregion

        #region Save Override

        /// <summary>
        /// Saves the <see cref="VendorPurchaseOrder" /> object to the database.
        /// </summary>
        public new VendorPurchaseOrder Save()
        {
            // The delete and add checks apply only in their own states, but the edit check below
            // runs for every save, including new and deleted objects.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "VendorPurchaseOrder"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "VendorPurchaseOrder"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectUpdateNotAllowed, "VendorPurchaseOrder"));
            // base.Save dispatches to DataPortal_Insert, DataPortal_Update or
            // DataPortal_DeleteSelf according to IsNew and IsDeleted.
            return base.Save();
        }

        /// <summary>
        /// Saves the <see cref="VendorPurchaseOrder" /> object to the database.
        /// </summary>
        /// <param name="ruleSet">Set the RubeSet of VendorPurchaseOrder that being inserted</param>
        public VendorPurchaseOrder Save(string ruleSet)
        {
            // Leaves the given rule set active after saving, so later rule checks on this object
            // use it too.
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();

            // Each child account runs its rules under the same rule set name before the parent is
            // saved.
            foreach (var pop in PurchaseOrderAccountList)
            {
                pop.CheckRules(ruleSet);
            }
            return Save();
        }

        #endregion
        #endregion

        #endregion // Business Methods

        #region Data Access

        #region Constructor

        /// <summary>
        /// Builds an object from an existing row: MarkOld flags it as not new before Fetch loads
        /// the fields and computes the checksum. CheckConcurrency uses this to create its fresh
        /// copy.
        /// </summary>
        internal VendorPurchaseOrder(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VendorPurchaseOrder" /> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private VendorPurchaseOrder()
        { }

        #endregion // Constructor

        #region Create

        /// <summary>
        /// Initializes a new object.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Runs the object-level rules once so a new object starts with its broken-rule state
            // already evaluated.
            CheckObjectRules();
            // Starts every new purchase order with an empty account list; DataPortal_Insert saves
            // whatever is added to it.
            LoadProperty(PurchaseOrderAccountListProperty, FASTER.Business.Vendor.PurchaseOrderAccountList.NewPurchaseOrderAccountList());
        }

        #endregion // Create

        #region Fetch

        /// <summary>
        /// Loads a VendorPurchaseOrder object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Purchase Order ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.VendorPurchaseOrderGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(PurchaseOrderCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {
                    // Only the parameters that carry a value are sent, so the criteria can search
                    // by number, by vendor, or by both.
                    if (!String.IsNullOrEmpty(criteria.PurchaseOrderNumber))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderNumber", criteria.PurchaseOrderNumber));
                    }

                    if (criteria.VendorID != 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria.VendorID));
                    }

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // When no row is found, Fetch is not called and the object keeps its
                        // default values instead of raising an error.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="VendorPurchaseOrder"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Uses LoadProperty rather than the setters, so the dates are not passed through
            // Function.ToUtc again and no rules run while loading.
            LoadProperty(PurchaseOrderIDProperty, dr.GetInt32("PurchaseOrderID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(PurchaseOrderNumberProperty, dr.GetString("PurchaseOrderNumber"));
            LoadProperty(PurchaseOrderDescProperty, dr.GetNullableString("PurchaseOrderDesc"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            // Logs the checksum held before loading; the recomputed value is only set at the end
            // of this method.
            Logger.Bug("Fetch Crc32: {0}", ReadProperty(Crc32Property));
            LoadProperty(StartDateProperty, dr.GetDateTime("StartDate"));
            LoadProperty(ExpirationDateProperty, dr.GetDateTime("ExpirationDate"));
            // The loaded vendor ID and number become the originals that CheckUpdate later compares
            // against.
            LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
            LoadProperty(OriginalPurchaseOrderNumberProperty, ReadProperty(PurchaseOrderNumberProperty));
            // Computed last so the checksum covers every field loaded above. A fresh copy built
            // from the same row the same way therefore produces an equal value in
            // CheckConcurrency.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); 
        }

        #endregion // Fetch

        #region Insert

        /// <summary>
        /// Insert a VendorPurchaseOrder object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Both user IDs are set to the current user before the call, so a new row records the
            // same creator and modifier.
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Throws before any command is built if the vendor already has a purchase order
                // with this number.
                CheckInsert(ReadProperty(VendorIDProperty), ReadProperty(PurchaseOrderNumberProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderInsert"))
                {
                    // SetParameters also adds the @p_ModifiedDate output parameter that is read
                    // back after execution, so it must run before that read.
                    SetParameters(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PurchaseOrderID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // Function.CheckRowsAffected receives the affected-row count together with the
                    // VendorPurchaseOrderNew message and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.VendorPurchaseOrderNew, this);

                    // The stored procedure supplies the generated ID and the timestamps through
                    // output parameters; the casts assume non-null values.
                    LoadProperty(PurchaseOrderIDProperty, (int)cmd.Parameters["@p_PurchaseOrderID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(OriginalPurchaseOrderNumberProperty, ReadProperty(PurchaseOrderNumberProperty));
                    // The originals and checksum are refreshed from the saved values, so a
                    // following update compares against what was just inserted.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    if ((ReadProperty(NewPurchaseOrderAccountProperty)) != null)
                    {
                        // Runs after the PurchaseOrderID is loaded because the new account needs
                        // that ID as its parent key.
                        ReadProperty(NewPurchaseOrderAccountProperty).Insert(ReadProperty(PurchaseOrderIDProperty));
                    }

                    if (ReadProperty(PurchaseOrderAccountListProperty) != null)
                    {
                        // Passes this object as the parent to the list's child update. It runs
                        // inside this method's TransactionScope, so the child writes join the same
                        // transaction as the parent insert.
                        DataPortal.UpdateChild(ReadProperty(PurchaseOrderAccountListProperty), this);
                    }
                }
            }
        }

        /// <summary>
        /// Set all required parameters to be stored to VendoPurchaseOrder
        /// </summary>
        /// <param name="ctx">Connection manager to be used</param>
        /// <param name="cmd">Command object being executed</param>
        private void SetParameters(Application.Common.ZennotiaConnectionManager ctx, Application.Common.CommandWrapper cmd)
        {
            // Shared by insert and update: the editable columns plus the @p_ModifiedDate output.
            // Each caller adds its own key and audit parameters.
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderNumber", ReadProperty(PurchaseOrderNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderDesc", ReadProperty(PurchaseOrderDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", ReadProperty(StartDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExpirationDate", ReadProperty(ExpirationDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        #endregion // Insert

        #region Update

        /// <summary>
        /// Update a VendorPurchaseOrder object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Only the modifier is changed on update; the creator fields keep their loaded values.
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Throws if the stored row is gone or its checksum differs from the one loaded
                // with this object.
                CheckConcurrency(ReadProperty(PurchaseOrderIDProperty));
                // Looks for duplicates only when the vendor ID or number differs from the
                // originals.
                CheckUpdate(ReadProperty(VendorIDProperty), ReadProperty(PurchaseOrderNumberProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderUpdate"))
                {
                    SetParameters(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", ReadProperty(PurchaseOrderIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.VendorPurchaseOrderUpdate, this);

                    // Refreshes the modified date, originals and checksum after the write so the
                    // next save compares against this update.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(OriginalPurchaseOrderNumberProperty, ReadProperty(PurchaseOrderNumberProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        #endregion // Update

        #region Delete

        /// <summary>
        /// Delete a VendorPurchaseOrder object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes the row under this object's own ID, running the same fetch-if-new and
            // concurrency steps as a delete by ID.
            DataPortal_Delete(ReadProperty(PurchaseOrderIDProperty));
        }

        /// <summary>
        /// Delete a VendorPurchaseOrder object from the database, based on the given criteria.
        /// </summary>
        /// <param name="criteria">The Criteria of VendorPurchaseOrder to delete.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // A delete by ID runs on a fresh instance that is still new and has no checksum,
                // so the row is fetched first. For example, Delete(42) loads row 42, and
                // CheckConcurrency then compares that load with a second read.
                if (IsNew)
                    DataPortal_Fetch(criteria);
                CheckConcurrency(criteria);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", criteria));

                    // Function.CheckRowsAffected receives the delete's affected-row count with the
                    // VendorPurchaseOrderDelete message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.VendorPurchaseOrderDelete, this);
                }
            }
        }

        #endregion // Delete
        #region Check

        /// <summary>
        /// Check whether the stored VendorPurchaseOrder was modified after this object is created or not.
        /// </summary>
        /// <param name="purchaseOrderID">The Purchase Order ID</param>
        private void CheckConcurrency(int purchaseOrderID)
        {
            // Stays null when the ID matches no row, which leads to the EntityNotExist exception
            // below.
            VendorPurchaseOrder temp = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", purchaseOrderID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // The reader constructor runs Fetch, so temp.Crc32 is computed from
                            // the current database values the same way this object's checksum was.
                            temp = new VendorPurchaseOrder(dr);
                        }
                    }
                }
            }

            if (Equals(temp, null))
                throw new DataPortalException(String.Format(FASTER.Application.Common.StringResources.EntityNotExist, "VendorPuchaseOrder"), this);

            Logger.Bug("temp: {0} {1} {2}", temp, temp.PurchaseOrderID, temp.Crc32);
            Logger.Bug("this: {0} {1} {2}", this, PurchaseOrderID, Crc32);

            // Throws when the checksums differ, meaning the stored row changed since this object
            // was loaded or last saved.
            if (!ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(true))
                throw new DataPortalException(String.Format(FASTER.Application.Common.StringResources.ConcurrencyException, "VendorPurchaseOrder"), this);
        }

        /// <summary>
        /// Check whether the purchase order can be inserted or not.
        /// </summary>
        /// <param name="vendorID">VendorID being stored</param>
        /// <param name="purchaseOrderNumber">PurchaseOrderNumber being stored</param>
        private void CheckInsert(int vendorID, string purchaseOrderNumber)
        {
            // Raises PurchaseOrderNumberExists when the vendor and number pair is already stored.
            if (CheckVendorPurchaseOrderExistence(vendorID, purchaseOrderNumber))
                throw new DataPortalException(FASTER.Application.Common.StringResources.PurchaseOrderNumberExists, this);
        }

        /// <summary>
        /// Check whether the purchase order with given VendorID and PurchaseOrderNumber already exists or not.
        /// </summary>
        public static bool CheckVendorPurchaseOrderExistence(int vendorID, string purchaseOrderNumber)
        {
            bool result = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderNumber", purchaseOrderNumber));
                    // Asks the stored procedure for an exact match on both the vendor and the
                    // number.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatchFlag", true));

                    // A non-null scalar counts as a match; a null result means no matching row.
                    result = Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            return result;
        }

        /// <summary>
        /// Check whether the VendorPurchaseOrder can be updated or not.
        /// </summary>
        /// <param name="vendorID">VendorID being stored</param>
        /// <param name="purchaseOrderNumber">PurchaseOrderNumber being stored</param>
        private void CheckUpdate(int vendorID, string purchaseOrderNumber)
        {
            // When neither the vendor nor the number changed, the duplicate check is skipped,
            // because the record's own stored row carries that pair. For example, if the originals
            // are vendor 5 and "A100" and only the description is edited, this returns; if the
            // number becomes "A200", CheckInsert looks up vendor 5 with "A200".
            if (Function.GetChangeState(ReadProperty(OriginalVendorIDProperty), vendorID, ReadProperty(OriginalPurchaseOrderNumberProperty), purchaseOrderNumber).Equals(FASTER.Application.Common.ChangeState.None))
                return;

            CheckInsert(vendorID, purchaseOrderNumber);
        }

        #endregion
        #endregion // Data Access

        #region Internal

        internal void Insert()
        {
            // Runs the insert in-process, directly, without the authorization and rule checks done
            // by Save or Save(string).
            DataPortal_Insert();
        }
        #endregion

        #region ExpirationDate Method
        /// <summary>
        /// Registers the managed fields behind the public properties; the getters, setters, Fetch
        /// and the save methods all read and write through these.
        /// </summary>
        private static readonly PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(c => c.PurchaseOrderID);
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);
        private static readonly PropertyInfo<string> PurchaseOrderDescProperty = RegisterProperty<string>(c => c.PurchaseOrderDesc);
        private static readonly PropertyInfo<DateTime> StartDateProperty = RegisterProperty<DateTime>(c => c.StartDate);
        private static readonly PropertyInfo<DateTime> ExpirationDateProperty = RegisterProperty<DateTime>(c => c.ExpirationDate);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static readonly PropertyInfo<PurchaseOrderAccount> NewPurchaseOrderAccountProperty = RegisterProperty<PurchaseOrderAccount>(c => c.NewPurchaseOrderAccount, "New Purchase Order Account");
        private static readonly PropertyInfo<int> OriginalVendorIDProperty = RegisterProperty<int>(c => c.OriginalVendorID);
        private static readonly PropertyInfo<string> OriginalPurchaseOrderNumberProperty = RegisterProperty<string>(c => c.OriginalPurchaseOrderNumber);
        /// <summary>
        /// The checksum field is registered with the display name "Checksum" and is marked
        /// NotUndoable.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32, "Checksum");
        private static readonly Csla.PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        private static readonly Csla.PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        private static readonly PropertyInfo<PurchaseOrderAccountList> PurchaseOrderAccountListProperty = RegisterProperty<PurchaseOrderAccountList>(c => c.PurchaseOrderAccountList);

        /// <summary>
        /// Runs a command object through the data portal and returns its result, which is null when
        /// the stored procedure returns no value.
        /// </summary>
        public static DateTime? PurchaseOrderMinExpirationDateGet(int purchaseOrderID)
        {
            VendorPurchaseOrderMinExpirationDateGet cmd =
                DataPortal.Execute(
                    new VendorPurchaseOrderMinExpirationDateGet(purchaseOrderID));
            return cmd.ExpirationDate;
        }

        /// <summary>
        /// A serializable Csla command that carries the ID to DataPortal_Execute and brings the
        /// expiration date back in the returned instance.
        /// </summary>
        [Serializable]
        private class VendorPurchaseOrderMinExpirationDateGet :
            CommandBase<VendorPurchaseOrderMinExpirationDateGet>
        {
            public DateTime? ExpirationDate
            {
                get { return _expirationDate; }
            }

            private readonly int _purchaseOrderID;
            private DateTime? _expirationDate = null;


            public VendorPurchaseOrderMinExpirationDateGet(int purchaseOrderID)
            {
                _purchaseOrderID = purchaseOrderID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderMinExpirationDateGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", _purchaseOrderID));
                        var result = cmd.ExecuteScalar();
                        // The date stays null unless the scalar returned a value, and that value
                        // is cast directly to DateTime.
                        if (result != null)
                        {
                            _expirationDate = (DateTime)result;
                        }
                    }
                }
            }
        }
        #endregion



        #region Criteria

        /// <summary>
        /// Criteria for VendorPurchaseOrder
        /// if PurchaseOrderNumber is null the fetch will retrieve based on the vendorID value
        /// </summary>
        [Serializable()]
        private class PurchaseOrderCriteria : CriteriaBase<PurchaseOrderCriteria>
        {
            /// <summary>
            /// Carries the number and vendor ID for the second Get overload. DataPortal_Fetch
            /// leaves out a null or empty number and a vendor ID of 0.
            /// </summary>
            public PurchaseOrderCriteria() { }

            public static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);

            public string PurchaseOrderNumber
            {
                get { return ReadProperty(PurchaseOrderNumberProperty); }
                set { LoadProperty(PurchaseOrderNumberProperty, value); }
            }

            public static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);

            public int VendorID
            {
                get { return ReadProperty(VendorIDProperty); }
                set { LoadProperty(VendorIDProperty, value); }
            }
        }
        #endregion
    }
}

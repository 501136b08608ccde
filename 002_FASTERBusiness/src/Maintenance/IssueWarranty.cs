/*
 * Maps one Maint.tblIssueWarranty row and its date-cycle and meter-cycle child objects to a CSLA
 * editable object. The object can be saved on its own or as the child of a PartsIssue or
 * DirectChargePartsIssue. Reads go through Maint.IssueWarrantyGet into Fetch, which loads the
 * scalar fields, then the two children through LoadChild, and last stores a checksum of the loaded
 * state in Crc32. Every update and delete path first calls CheckConcurrency, which re-reads the
 * row into a fresh instance and stops when the row is gone or its checksum no longer matches.
 * Inserts and updates write the row through stored procedures, save the children with this object
 * as parent, and recompute the checksum so the next save compares against the new state. A nested
 * command object reads a warranty expire date for a vendor and part.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Maintenance
{
    #region IssueWarranty

    /// <summary>
    /// Represents Maint.tblIssueWarranty Business object.
    /// </summary>
    [Serializable()]    
    public class IssueWarranty : BusinessBase<IssueWarranty>
    {
        #region Properties

        /// <summary>
        /// Read-only to callers; the value is set only through LoadProperty, in Fetch and after an
        /// insert from the procedure's output parameter, and it is then used as the key for update,
        /// delete, concurrency checks and child loading.
        /// </summary>
        private static readonly PropertyInfo<int> IssueWarrantyIDProperty = RegisterProperty<int>(typeof(IssueWarranty), new PropertyInfo<int>("IssueWarrantyID", "Issue Warranty ID"));
        /// <summary>
        /// issue warranty id.
        /// </summary>
        public int IssueWarrantyID
        {
            get { return GetProperty(IssueWarrantyIDProperty); }
        }

        /// <summary>
        /// Nullable; the insert paths compare it with `&gt; 0`, and a null compares false, so an
        /// object with no asset is not inserted by DataPortal_Insert or the PartsIssue child
        /// insert.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(typeof(IssueWarranty), new PropertyInfo<int?>("AssetID", "Asset ID"));
        /// <summary>
        /// Asset id.
        /// </summary>
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(IssueWarranty), new PropertyInfo<int>("PartID", "Part ID"));
        /// <summary>
        /// Part id.
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(IssueWarranty), new PropertyInfo<int>("VendorID", "Vendor ID"));
        /// <summary>
        /// Vendor id.
        /// </summary>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> InQtyProperty = RegisterProperty<decimal>(typeof(IssueWarranty), new PropertyInfo<decimal>("InQty", "In Quantity"));
        /// <summary>
        /// In quantity.
        /// </summary>
        /// <value>In quantity.</value>
        public decimal InQty
        {
            get { return GetProperty(InQtyProperty); }
            set { SetProperty(InQtyProperty, value); }
        }

        private static readonly PropertyInfo<decimal> OutQtyProperty = RegisterProperty<decimal>(typeof(IssueWarranty), new PropertyInfo<decimal>("OutQty", "Out Quantity"));
        /// <summary>
        /// Out quantity.
        /// </summary>
        /// <value>Out quantity.</value>
        public decimal OutQty
        {
            get { return GetProperty(OutQtyProperty); }
            set { SetProperty(OutQtyProperty, value); }
        }

        /// <summary>
        /// Child object holding the date-based warranty cycle; DataPortal_Create fills it with a
        /// new instance and Fetch loads it by IssueWarrantyID through LoadChild.
        /// </summary>
        private static readonly PropertyInfo<WarrantyDateCycle> WarrantyDateCycleProperty = RegisterProperty<WarrantyDateCycle>(typeof(IssueWarranty), new PropertyInfo<WarrantyDateCycle>("WarrantyDateCycle", "Warranty Date Cycle"));
        /// <summary>
        /// Gets or sets the Warranty Date Cycle.
        /// </summary>
        public WarrantyDateCycle WarrantyDateCycle
        {
            get
            {
                return GetProperty(WarrantyDateCycleProperty);
            }
            set
            {
                SetProperty(WarrantyDateCycleProperty, value);
            }

        }

        /// <summary>
        /// Child object holding the meter-based warranty cycle; it is filled and saved in the same
        /// places as the date cycle, always after it.
        /// </summary>
        private static readonly PropertyInfo<WarrantyMeterCycle> WarrantyMeterCycleProperty = RegisterProperty<WarrantyMeterCycle>(typeof(IssueWarranty), new PropertyInfo<WarrantyMeterCycle>("WarrantyMeterCycle", "Warranty Meter Cycle"));
        /// <summary>
        /// Gets or sets the Warranty Meter Cycle.
        /// </summary>
        public WarrantyMeterCycle WarrantyMeterCycle
        {
            get
            {
                return GetProperty(WarrantyMeterCycleProperty);
            }
            set
            {
                SetProperty(WarrantyMeterCycleProperty, value);
            }

        }

        /// <summary>
        /// Checksum of the field state, set only after a fetch, insert or update; CheckConcurrency
        /// compares it with the checksum of a freshly read copy of the same row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(IssueWarranty), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the Checksum.
        /// </summary>
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        /// <summary>
        /// Nullable document key; it is passed to the insert and update procedures, and in the
        /// DirectChargePartsIssue child insert a value above zero allows an insert even without an
        /// asset.
        /// </summary>
        private static readonly PropertyInfo<int?> DocumentIDProperty = RegisterProperty<int?>(c => c.DocumentID);
        /// <summary>
        /// Gets or sets the Document ID for tblDocument
        /// </summary>
        public int? DocumentID
        {
            get
            {
                return GetProperty(DocumentIDProperty);
            }
            set
            {
                SetProperty(DocumentIDProperty, value);
            }

        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IssueWarranty"/> class.
        /// </summary>
        protected IssueWarranty()
        { /* Require use of factory method */ }

        /// <summary>
        /// Builds an existing object straight from an open reader row, used by CheckConcurrency and
        /// by list loading. MarkOld runs first so the object is treated as already stored, and a
        /// later save takes the update path rather than insert.
        /// </summary>
        internal IssueWarranty(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion


        #region Authorization Rules

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {

        }
        #endregion

        #region Object Authorization

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // Returns true unconditionally, as do the other three Can* checks below, so the
            // security checks in the factory methods and Save never throw as written.
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="IssueWarranty"/> object
        /// </summary>
        /// <returns>A reference to the created <see cref="IssueWarranty"/> object</returns>
        public static IssueWarranty NewIssueWarranty()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "IssueWarranty"));

            // Goes through the data portal to DataPortal_Create, which attaches empty child cycles
            // and runs the object rules.
            return DataPortal.Create<IssueWarranty>();
        }


        /// <summary>
        /// Factory method. Loads a <see cref="IssueWarranty"/> object, based on given criteria.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IssueWarranty"/> object</returns>
        public static IssueWarranty GetIssueWarranty(int issueWarrantyID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IssueWarranty"));

            // Handled by DataPortal_Fetch, which throws when no row matches the given ID.
            return DataPortal.Fetch<IssueWarranty>(new object[] { issueWarrantyID});
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="IssueWarranty"/> object, based on given criteria.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteIssueWarranty(int issueWarrantyID)
        {
            // The Obsolete attribute is set with error true, so any code that calls this method
            // fails to compile.
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "IssueWarranty"));
            DataPortal.Delete<IssueWarranty>(new SingleCriteria<IssueWarranty, int>(issueWarrantyID));
        }

        #endregion


        #region Save Overrides

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public IssueWarranty Save()
        {
            // The checks run in sequence and the edit check is not skipped for new or deleted
            // objects; a new object therefore needs both CanAddObject and CanEditObject to be true
            // before base.Save runs.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "IssueWarranty"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "IssueWarranty"));
            }
            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "IssueWarranty"));
            }
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Creates this instance.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the calling side. Both child cycles get fresh instances
            // here, so UpdateChildren has objects to pass to DataPortal.UpdateChild on the first
            // save.
            LoadProperty<WarrantyDateCycle>(WarrantyDateCycleProperty, WarrantyDateCycle.NewWarrantyDateCycle());
            LoadProperty<WarrantyMeterCycle>(WarrantyMeterCycleProperty, WarrantyMeterCycle.NewWarrantyMeterCycle());
            // Runs the object's validation rules so a newly created instance reports its broken
            // rules at once.
            CheckObjectRules();
        }

        /// <summary>
        /// Root fetch for one ID. A missing row raises a DataPortalException with the
        /// IssueWarrantyGet resource message rather than returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; the procedure is called here with an ID, and
                        // any further rows would be ignored.
                        if (dr.Read() == true)
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.IssueWarrantyGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads fields through LoadProperty, which skips rule checks and change tracking, so a
        /// fetched object starts unchanged. The order matters: the ID is read before LoadChild
        /// needs it, and the checksum comes last so it covers everything loaded before it.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(IssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(InQtyProperty, rdr.GetDecimal("InQty"));
            LoadProperty(OutQtyProperty, rdr.GetDecimal("OutQty"));
            LoadProperty<int?>(DocumentIDProperty, rdr.GetNullableInt32("DocumentID"));
            // Loads both child cycles with this row's ID; a missing child record can leave that
            // property unloaded (see LoadChild).
            LoadChild(rdr.GetInt32("IssueWarrantyID"));
            // Stores the checksum of the just-loaded state; CheckConcurrency later compares
            // against it.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="IssueWarranty"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // A root insert only happens when AssetID is above zero; otherwise the method returns
            // without touching the database and IssueWarrantyID keeps its default value.
            if (ReadProperty(AssetIDProperty) > 0)
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyInsert"))
                    {
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_IssueWarrantyID", DbType.Int32));
                        SetParameters(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IssueWarrantyNew, this);
                        // The new key comes back through the output parameter added before
                        // SetParameters, and it must be loaded before UpdateChildren so the
                        // children are saved against the new ID.
                        LoadProperty(IssueWarrantyIDProperty, (int)cmd.Parameters["@p_IssueWarrantyID"].Value);
                        // The checksum is recomputed after the children are saved, so it reflects
                        // the state right after the insert.
                        UpdateChildren();
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the specified parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void Child_Insert(PartsIssue parent)
        {
            // Same guard as the root insert. Example: AssetID null or 0 skips the insert entirely,
            // and the parent's IssueWarrantyID is not assigned.
            if (ReadProperty<int?>(AssetIDProperty) > 0)
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyInsert"))
                    {
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_IssueWarrantyID", DbType.Int32));
                        SetParameters(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IssueWarrantyNew, this);
                        LoadProperty(IssueWarrantyIDProperty, (int)cmd.Parameters["@p_IssueWarrantyID"].Value);
                        // Writes the new key back to the parent PartsIssue so the parent holds a
                        // reference to this warranty row.
                        parent.IssueWarrantyID = Convert.ToInt32(ReadProperty(IssueWarrantyIDProperty));
                        UpdateChildren();
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the specified parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void Child_Insert(DirectChargePartsIssue parent)
        {
            // Wider guard than the PartsIssue variant. Example: AssetID null with DocumentID 7
            // still inserts here, while the PartsIssue child insert would skip it.
            if ((ReadProperty<int?>(AssetIDProperty) > 0) || (ReadProperty<int?>(DocumentIDProperty) > 0))
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyInsert"))
                    {
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_IssueWarrantyID", DbType.Int32));
                        SetParameters(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IssueWarrantyNew, this);
                        LoadProperty(IssueWarrantyIDProperty, (int)cmd.Parameters["@p_IssueWarrantyID"].Value);
                        // Copies the generated key to the DirectChargePartsIssue parent, then
                        // children are saved and the checksum refreshed, as in the other insert
                        // paths.
                        parent.IssueWarrantyID = Convert.ToInt32(ReadProperty(IssueWarrantyIDProperty));
                        UpdateChildren();
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
        }

        /// <summary>
        /// Loads each child in its own try block so a failure on the date cycle does not prevent
        /// loading the meter cycle.
        /// </summary>
        private void LoadChild(int issueWarrantyID)
        {
            try
            {
                LoadProperty(WarrantyDateCycleProperty, WarrantyDateCycle.GetWarrantyDateCycle(issueWarrantyID));
            }
            catch (Exception ex)
            {
                // An exception whose message already contains the WarrantyDateCycleGet resource
                // text is swallowed, leaving the property as it was. Any other exception is
                // wrapped in a DataPortalException with that resource as its message.
                if (!ex.Message.Contains(ExceptionResources.WarrantyDateCycleGet.ToString()))
                {
                    throw new DataPortalException(ExceptionResources.WarrantyDateCycleGet, ex, null);
                }
            }

            try
            {
                // Same handling for the meter cycle, keyed on the WarrantyMeterCycleGet resource
                // text.
                LoadProperty(WarrantyMeterCycleProperty, WarrantyMeterCycle.GetWarrantyMeterCycle(issueWarrantyID));
            }
            catch (Exception ex)
            {
                if (!ex.Message.Contains(ExceptionResources.WarrantyMeterCycleGet.ToString()))
                {
                    throw new DataPortalException(ExceptionResources.WarrantyMeterCycleGet, ex, null);
                }
            }
        }

        /// <summary>
        /// Saves both child cycles through the data portal's child update with this object as
        /// parent. It runs after the row itself is written on insert and update, and before the
        /// foreign-key check on delete.
        /// </summary>
        private void UpdateChildren()
        {
            Logger.Info("WorkOrder UpdateChildren");
            // Passes this object as the parent argument, so the child's save receives the parent's
            // current IssueWarrantyID.
            DataPortal.UpdateChild(this.ReadProperty(WarrantyDateCycleProperty), this);
            DataPortal.UpdateChild(this.ReadProperty(WarrantyMeterCycleProperty), this);
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <param name="cmd">The CMD.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Adds the shared data parameters used by both the insert and the update procedures;
            // the ID and context parameters are added by the callers before this runs.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this.ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", this.ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InQty", this.ReadProperty(InQtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", this.ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OutQty", this.ReadProperty(OutQtyProperty)));
            // BypassPropertyChecks lets the public DocumentID getter be used here without CSLA's
            // per-property authorization checks; the other values are read with ReadProperty,
            // which does not run those checks.
            using (BypassPropertyChecks)
                cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", DocumentID));
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="IssueWarranty"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The sequence is concurrency check, row update, child save, checksum refresh. Without
            // the refresh, a second save of the same instance would compare an old checksum with
            // the new row and fail.
            Logger.Info("IssueWarranty DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // check concurrency before update object
                // throws DataPortalException if object not on the database or changed
                CheckConcurrency(ReadProperty(IssueWarrantyIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", ReadProperty(IssueWarrantyIDProperty)));
                    // Sends the current user's identity name to the update procedure with the row
                    // values.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IssueWarrantyUpdate, this);
                    UpdateChildren();
                    // Recomputed after the children are saved so the stored checksum matches what
                    // a fresh read would produce.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates the specified parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        protected void Child_Update(PartsIssue parent)
        {
            // The concurrency check uses this object's own IssueWarrantyID, but the row passed to
            // the update procedure is the parent's IssueWarrantyID, so the parent's value decides
            // which row changes.
            Logger.Info("IssueWarranty DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // check concurrency before update object
                // throws DataPortalException if object not on the database or changed
                CheckConcurrency(ReadProperty(IssueWarrantyIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyUpdate"))
                {
                    // Row key taken from the PartsIssue parent rather than from this object's
                    // property.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", parent.IssueWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IssueWarrantyUpdate, this);
                    UpdateChildren();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates the specified parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        protected void Child_Update(DirectChargePartsIssue parent)
        {
            // Same sequence as the PartsIssue child update: concurrency check on this object's ID,
            // row update keyed by the parent's value, child save, checksum refresh.
            Logger.Info("IssueWarranty DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // check concurrency before update object
                // throws DataPortalException if object not on the database or changed
                CheckConcurrency(ReadProperty(IssueWarrantyIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyUpdate"))
                {
                    // Row key taken from the DirectChargePartsIssue parent.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", parent.IssueWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IssueWarrantyUpdate, this);
                    UpdateChildren();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void Child_Update()
        {
            // A child update with no parent argument reuses the root update logic, including its
            // concurrency check and checksum refresh.
            this.DataPortal_Update();
        }

        private void Child_DeleteSelf()
        {
            // Self-delete requests are routed to the same delete logic as a parent-driven child
            // delete.
            this.Child_Delete();
        }

        private void Child_Delete()
        {
            // Deletion order: concurrency check, child save, foreign-key count, then the delete
            // procedure. Any failure before the last step throws and leaves the row in place.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // check concurrency before update object
                // throws DataPortalException if object not on the database or changed
                CheckConcurrency(ReadProperty(IssueWarrantyIDProperty));


                // Children are saved before the foreign-key count is read, so the count reflects
                // whatever those child saves changed.
                UpdateChildren();

                // check foreign key constraint

                if (ForeignKeyInfoList.GetForeignKeyCount("IssueWarrantyID", ReadProperty(IssueWarrantyIDProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                // if no concurrency problems and no foreign key constraint errors

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyDelete"))
                {
                    // Deletes by this object's own ID; CheckRowsAffected is given the
                    // IssueWarrantyDelete message and raises it on an unexpected row count.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", ReadProperty(IssueWarrantyIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IssueWarrantyDelete, this);
                }
            }
        }

        private void CheckConcurrency(int issueWarrantyID)
        {
            // Builds a complete fresh copy through the reader constructor, including its children
            // and checksum, so the comparison uses the same Fetch path as this object.
            IssueWarranty temp = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", issueWarrantyID));


                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            temp = new IssueWarranty(dr);
                    }
                }
            }

            // No row for the ID means the record was removed since this object was loaded;
            // EntityNotExist is raised.
            if (object.Equals(temp, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "IssueWarranty"), this);
            }
            // Throws when the stored checksum differs from the fresh copy. Example: this object
            // loaded with OutQty 2 and another save changed it to 5; if that change alters the
            // computed checksum, the save fails here with ConcurrencyException.
            if (ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "IssueWarranty"), this);
            }
        }

        /// <summary>
        /// Runs the nested command through the data portal and returns its converted expire date.
        /// </summary>
        public static DateTime IssueWarrantyExpireDateGet(int VendorID, int PartID)
        {
            var command = DataPortal.Execute<IssueWarrantyExpireDateGetCommand>(new IssueWarrantyExpireDateGetCommand(VendorID, PartID));
            return command.ExpireDate;
        }

        /// <summary>
        /// Command object carrying vendor and part IDs to DataPortal_Execute and the expire date
        /// back; it is marked Serializable so it can cross the data portal.
        /// </summary>
        [Serializable()]
        private class IssueWarrantyExpireDateGetCommand : Csla.CommandBase<IssueWarrantyExpireDateGetCommand>
        {
            private readonly Int32 _VendorID;
            public Int32 VendorID
            {
                get
                {
                    return _VendorID;
                }
            }

            private readonly Int32 _PartID;
            public Int32 PartID
            {
                get
                {
                    return _PartID;
                }
            }

            private DateTime _ExpireDate;
            public DateTime ExpireDate
            {
                get
                {
                    // The raw value is passed through Function.ToLocalTime on every read. When no
                    // date was found, the default DateTime value is what gets converted.
                    return Function.ToLocalTime(_ExpireDate);
                }
            }

            public IssueWarrantyExpireDateGetCommand(Int32 VendorID, Int32 PartID)
            {
                _VendorID = VendorID;
                _PartID = PartID;
            }

            /// <summary>
            /// Calls the expire-date procedure with the vendor and part and reads a single scalar
            /// value.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyDateCycleExpireDateGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", _VendorID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", _PartID));
                        // ExecuteScalar yields one value from the first row and column, or null
                        // when there are no rows.
                        var tmp = cmd.ExecuteScalar();
                        // A null or DBNull scalar leaves the default date in place.
                        if (tmp != null && tmp != DBNull.Value)
                            _ExpireDate = (DateTime)tmp;
                    }
                }
            }
        }

        #endregion
    }

    #endregion
}

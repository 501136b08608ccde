/*
 * Holds one editable warranty record for a part and vendor, whose coverage is measured by a date
 * cycle, a meter cycle or neither. The factory methods check part-warranty permissions and then
 * hand off to the data portal, which calls the DataPortal_ and Child_ methods below. Fetch fills
 * the fields from a reader row and stores a checksum of them in Crc32. Update and delete first
 * call CheckConcurrency, which re-reads the row and compares checksums. Insert, and the update of
 * a cycle-based warranty, call CheckInsert to reject a duplicate part, vendor and cycle
 * combination, and insert and update recompute Crc32 after writing.
 */
#region Using

using System;
using System.ComponentModel;
using System.IO;
using System.Security;
using Csla;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

#endregion

namespace FASTER.Business.Part
{
	/// <summary>
	/// PartWarranty
	/// </summary>
    [Serializable]
	public class PartWarranty : BusinessBase<PartWarranty>
	{
        #region Fields

        /// <summary>
        /// Registered property descriptors. The values live in CSLA's field manager and are read
        /// with GetProperty or ReadProperty and written with SetProperty or LoadProperty.
        /// </summary>
        private static PropertyInfo<int> PartWarrantyIDProperty = RegisterProperty<int>(typeof(PartWarranty), new PropertyInfo<int>("PartWarrantyID", "Part Warranty ID"));
        private static PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartWarranty), new PropertyInfo<int>("PartID", "Part ID"));
        private static PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(PartWarranty), new PropertyInfo<int>("VendorID", "Vendor ID"));
        /// <summary>
        /// This flag is read only by DataPortal_Update, where true skips the duplicate lookup for a
        /// cycle-based update. Fetch never loads it.
        /// </summary>
        private static readonly PropertyInfo<bool> IsMatchWithPreviousValueProperty = RegisterProperty<bool>(c => c.IsMatchWithPreviousValue);
        /// <summary>
        /// VendorCode, VendorName, DateCycleDesc and MeterDesc are display values filled only by
        /// Fetch from the query result. They have no setters and are never sent back on insert or
        /// update.
        /// </summary>
        private static PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(PartWarranty), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        private static PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(PartWarranty), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static PropertyInfo<string> PartWarrantyDescProperty = RegisterProperty<string>(typeof(PartWarranty), new PropertyInfo<string>("PartWarrantyDesc", "Part Warranty Description"));
        private static PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(typeof(PartWarranty), new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));
        private static PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(typeof(PartWarranty), new PropertyInfo<string>("DateCycleDesc", "Date Cycle Description"));
        private static PropertyInfo<int?> WarrantyDateCycleLengthProperty = RegisterProperty<int?>(typeof(PartWarranty), new PropertyInfo<int?>("WarrantyDateCycleLength", "Warranty Date Cycle Length"));
        private static PropertyInfo<int?> MeterTypeIDProperty = RegisterProperty<int?>(typeof(PartWarranty), new PropertyInfo<int?>("MeterTypeID", "Meter Type ID"));
        private static PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(PartWarranty), new PropertyInfo<string>("MeterDesc", "Meter Description"));
        private static PropertyInfo<int?> WarrantyMeterCycleLengthProperty = RegisterProperty<int?>(typeof(PartWarranty), new PropertyInfo<int?>("WarrantyMeterCycleLength", "Warranty Meter Cycle Length"));

        /// <summary>
        /// Set only through LoadProperty in Fetch, DataPortal_Insert and DataPortal_Update, never
        /// by a setter, so edits made after loading leave it describing the last loaded or saved
        /// values.
        /// </summary>
        [NotUndoable]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(PartWarranty), new PropertyInfo<uint>("Crc32", "Checksum"));

        #endregion

        #region Public Properties

        /// <summary>
        /// Read-only: assigned by Fetch or from the insert procedure's output parameter.
        /// </summary>
        public int PartWarrantyID
        {
            get { return GetProperty(PartWarrantyIDProperty); }
        }

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        public bool IsMatchWithPreviousValue
        {
            get { return GetProperty(IsMatchWithPreviousValueProperty); }
            set { SetProperty(IsMatchWithPreviousValueProperty, value); }
        }

        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        public string PartWarrantyDesc
        {
            get { return GetProperty(PartWarrantyDescProperty); }
            set { SetProperty(PartWarrantyDescProperty, value); }
        }

        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        public string DateCycleDesc
        {
            get { return GetProperty(DateCycleDescProperty); }
        }

        public int? WarrantyDateCycleLength
        {
            get { return GetProperty(WarrantyDateCycleLengthProperty); }
            set { SetProperty(WarrantyDateCycleLengthProperty, value); }
        }

        public int? MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        public int? WarrantyMeterCycleLength
        {
            get { return GetProperty(WarrantyMeterCycleLengthProperty); }
            set { SetProperty(WarrantyMeterCycleLengthProperty, value); }
        }

        /// <summary>
        /// CheckConcurrency reads this on a freshly loaded copy to compare against the checksum
        /// held by the object being saved.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Kept private so that instances come from the factory methods through the data portal.
        /// </summary>
        private PartWarranty()
		{}

        /// <summary>
        /// Builds an object from the reader's current row. MarkOld makes a later Save run an update
        /// rather than an insert, and Fetch loads the fields and the checksum. PartWarrantyList and
        /// CheckConcurrency both use this constructor.
        /// </summary>
        internal PartWarranty(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Returns PartID rather than PartWarrantyID, so two warranties of the same part give the
        /// same id value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PartIDProperty);
        }

        #endregion

        #region Authorization Rules
        /// <summary>
        /// Adding requires the same PartWarrantiesEdit permission as editing.
        /// </summary>
        public static bool CanAddObject()
        {
            return PartPermission.Check(PartPerm.PartWarrantiesEdit);
        }

        public static bool CanGetObject()
        {
            return PartPermission.Check(PartPerm.PartWarrantiesView);
        }

        public static bool CanDeleteObject()
        {
            return PartPermission.Check(PartPerm.PartWarrantiesDelete);
        }

        /// <summary>
        /// Editing is gated by the same permission as adding (PartWarrantiesEdit).
        /// </summary>
        public static bool CanEditObject()
        {
            return PartPermission.Check(PartPerm.PartWarrantiesEdit);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Throws SecurityException without add permission; otherwise the portal runs
        /// DataPortal_Create.
        /// </summary>
        public static PartWarranty NewPartWarranty()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartWarranty"));
            return DataPortal.Create<PartWarranty>();
        }

        /// <summary>
        /// Child variant for use inside PartWarrantyList; the portal runs Child_Create.
        /// </summary>
        public static PartWarranty NewChildPartWarranty()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartWarranty"));
            return DataPortal.CreateChild<PartWarranty>();
        }

        /// <summary>
        /// Throws SecurityException without view permission. Otherwise it loads by warranty id
        /// through DataPortal_Fetch, which throws if no row exists.
        /// </summary>
        public static PartWarranty Get(int partWarrantyID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartWarranty"));

            return DataPortal.Fetch<PartWarranty>(partWarrantyID);
        }
		
		/// <summary>
		/// The Obsolete attribute has its error flag set, so any call fails to compile. Deletion
		/// goes through marking the object deleted and saving it, which runs DataPortal_DeleteSelf.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int partWarrantyID)
		{
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartWarranty"));
			DataPortal.Delete<PartWarranty>(new SingleCriteria<PartWarranty, int>(partWarrantyID));
		}

        /// <summary>
        /// The checks run in the order delete, add, edit, and the edit check applies to every save.
        /// Deleting or adding therefore also needs PartWarrantiesEdit: a user with delete but not
        /// edit permission gets ObjectUpdateNotAllowed when saving a deleted object.
        /// </summary>
        public PartWarranty Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartWarranty"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartWarranty"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartWarranty"));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Runs on the client without touching the database. Only the object rules are checked, so
        /// a new object starts with its broken rules already known.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Loads one warranty by PartWarrantyID and reads only the first row. An empty result
        /// throws DataPortalException.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartWarrantyGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_PartWarrantyID", criteria));
                    using (var dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                        throw new DataPortalException(ExceptionResources.PartWarrantyGet, this);
                    }
                }
            }
		}
		
		/// <summary>
		/// Reads each column by name. The nullable getters keep database nulls as null for the text
		/// and cycle fields.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
            LoadProperty(PartWarrantyIDProperty, dr.GetInt32("PartWarrantyID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorCodeProperty, dr.GetNullableString("VendorCode"));
            LoadProperty(VendorNameProperty, dr.GetNullableString("VendorName"));
            LoadProperty(PartWarrantyDescProperty, dr.GetNullableString("PartWarrantyDesc"));
            LoadProperty(DateCycleIDProperty, dr.GetNullableInt32("DateCycleID"));
            LoadProperty(DateCycleDescProperty, dr.GetNullableString("DateCycleDesc"));
            LoadProperty(WarrantyDateCycleLengthProperty, dr.GetNullableInt32("WarrantyDateCycleLength"));
            LoadProperty(MeterTypeIDProperty, dr.GetNullableInt32("MeterTypeID"));
            LoadProperty(MeterDescProperty, dr.GetNullableString("MeterDesc"));
            LoadProperty(WarrantyMeterCycleLengthProperty, dr.GetNullableInt32("WarrantyMeterCycleLength"));

            // The checksum is taken last so that it covers every value loaded above.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

        /// <summary>
        /// Both blocks run inside one transaction scope, so an exception in either block, including
        /// a duplicate found by CheckInsert, rolls back the writes already made.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The meter block and the date block are independent. With only MeterTypeID set,
                // one meter row is inserted. With both set, two rows are inserted and
                // PartWarrantyID keeps the id of the later date-cycle row. With neither set, no
                // command runs.
                if (ReadProperty(MeterTypeIDProperty) != null)
                {
                    // Throws DataPortalException before writing if a warranty with the same part,
                    // vendor, meter type and meter length already exists.
                    CheckInsert(false);
                    using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartWarrantyWithMeterCycleInsert"))
                    {

                        SetParameters(ctx, cm);

                        cm.Parameters.Add(ctx.CreateOutParameter("@p_PartWarrantyID", System.Data.DbType.Int32));
                        cm.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", ReadProperty(MeterTypeIDProperty)));
                        cm.Parameters.Add(ctx.CreateParameter("@p_WarrantyMeterCycleLength", ReadProperty(WarrantyMeterCycleLengthProperty)));

                        Function.CheckRowsAffected(cm.ExecuteNonQuery(), false, ExceptionResources.PartWarrantyNew,
                            this);

                        // The new id comes back through the output parameter, which can be read
                        // only after ExecuteNonQuery completes.
                        LoadProperty(PartWarrantyIDProperty, (int)cm.Parameters["@p_PartWarrantyID"].Value);
                        // The checksum is refreshed so that a later update's concurrency check
                        // compares against the values just written.
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
                // Same steps as the meter block, using the date-cycle procedure, its two
                // parameters and the date-cycle duplicate check.
                if (ReadProperty(DateCycleIDProperty) != null)
                {
                    CheckInsert(true);
                    using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartWarrantyWithDateCycleInsert"))
                    {

                        SetParameters(ctx, cm);

                        cm.Parameters.Add(ctx.CreateOutParameter("@p_PartWarrantyID", System.Data.DbType.Int32));
                        cm.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        cm.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateCycleLength", ReadProperty(WarrantyDateCycleLengthProperty)));

                        Function.CheckRowsAffected(cm.ExecuteNonQuery(), false, ExceptionResources.PartWarrantyNew,
                            this);
                        
                        LoadProperty(PartWarrantyIDProperty, (int)cm.Parameters["@p_PartWarrantyID"].Value);

                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
		}

		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_PartWarrantyDesc", ReadProperty(PartWarrantyDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
		}

        /// <summary>
        /// Concurrency is checked before any write, then the procedure is chosen by which cycle is
        /// set, with DateCycleID taking precedence. For example, DateCycleID 3 with MeterTypeID
        /// null uses the date-cycle update, MeterTypeID 2 with DateCycleID null uses the meter
        /// update, and both null uses the plain update.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
		{
            Logger.Info("PartWarranty DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(PartWarrantyIDProperty));
                if (ReadProperty(DateCycleIDProperty) == null && ReadProperty(MeterTypeIDProperty) == null)
                {
                    using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartWarrantyUpdate"))
                    {
                        SetParameters(ctx, cm);
                        cm.Parameters.Add(ctx.CreateParameter("@p_PartWarrantyID", ReadProperty(PartWarrantyIDProperty)));

                        Function.CheckRowsAffected(cm.ExecuteNonQuery(), true, ExceptionResources.PartWarrantyUpdate,
                            this);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) == null)
                {
                    // When IsMatchWithPreviousValue is true, the WarrantyIsExists lookup is
                    // skipped and the update runs without it; the date branch below follows the
                    // same rule.
                    if (!this.IsMatchWithPreviousValue)
                    {
                        CheckInsert(false);
                    }
                    using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartWarrantyWithMeterCycleUpdate"))
                    {
                        SetParameters(ctx, cm);
                        cm.Parameters.Add(ctx.CreateParameter("@p_PartWarrantyID", ReadProperty(PartWarrantyIDProperty)));
                        cm.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", ReadProperty(MeterTypeIDProperty)));
                        cm.Parameters.Add(ctx.CreateParameter("@p_WarrantyMeterCycleLength", ReadProperty(WarrantyMeterCycleLengthProperty)));

                        Function.CheckRowsAffected(cm.ExecuteNonQuery(), false, ExceptionResources.PartWarrantyUpdate, this);
                    }
                }
                else
                {
                    if (!this.IsMatchWithPreviousValue)
                    {
                        CheckInsert(true);
                    }
                    using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartWarrantyWithDateCycleUpdate"))
                    {
                        SetParameters(ctx, cm);
                        cm.Parameters.Add(ctx.CreateParameter("@p_PartWarrantyID", ReadProperty(PartWarrantyIDProperty)));
                        cm.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        cm.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateCycleLength", ReadProperty(WarrantyDateCycleLengthProperty)));
                        Function.CheckRowsAffected(cm.ExecuteNonQuery(), false, ExceptionResources.PartWarrantyUpdate, this);
                    }
                }

                // Recomputed after whichever branch ran, so the object's checksum matches the
                // saved values for the next concurrency check.
                LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            }
        }


        /// <summary>
        /// Child saves from PartWarrantyList reuse the root update and insert logic, including its
        /// concurrency and duplicate checks.
        /// </summary>
        private void Child_Update()
	    {
	        DataPortal_Update();
	    }

        private void Child_Insert()
        {
            DataPortal_Insert();
        }

		/// <summary>
		/// Deletes the current object by its own PartWarrantyID.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			Logger.Info("PartWarranty DataPortal_Delete");
            DataPortal_Delete(ReadProperty(PartWarrantyIDProperty));
		}
		
		/// <summary>
		/// Checks concurrency against the stored checksum first, so a row that was changed or
		/// removed since loading is not deleted. The user name is passed as context info.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                using (CommandWrapper cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartWarrantyDelete"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_PartWarrantyID", criteria));
                    cm.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    
                    Function.CheckRowsAffected(cm.ExecuteNonQuery(), true, ExceptionResources.PartWarrantyDelete, this);
                }
            }
		}

		/// <summary>
		/// Re-reads the row and builds a fresh copy through the reader constructor, whose Fetch
		/// computes a checksum of the current database values. This object's Crc32, set at its last
		/// load or save, must equal it. A missing row throws EntityNotExist, and a mismatch throws
		/// ConcurrencyException.
		/// </summary>
		private void CheckConcurrency(int partWarrantyID)
        {
		    PartWarranty pgc = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartWarrantyGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_PartWarrantyID", partWarrantyID));
                    using (var dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            pgc = new PartWarranty(dr);
                        }
                    }
                }
            }

			if (Object.Equals(pgc, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PartWarranty"), this);

			if (!(this.ReadProperty(Crc32Property).Equals(pgc.Crc32)))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PartWarranty"), this);
		}

        /// <summary>
        /// Asks WarrantyIsExists whether a warranty exists with the same part and vendor and the
        /// given cycle pair. isDateCycle chooses between the date-cycle id and length and the meter
        /// type and length.
        /// </summary>
        private void CheckInsert(bool isDateCycle)
        {
            bool isExists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.WarrantyIsExists"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_PartID ", PartID));
                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorID ", VendorID));
                    if (isDateCycle)
                    {
                        cm.Parameters.Add(ctx.CreateParameter("@p_DateCycleID ", DateCycleID));
                        cm.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateCycleLength ", WarrantyDateCycleLength));
                    }
                    else
                    {
                        cm.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID ", MeterTypeID));
                        cm.Parameters.Add(ctx.CreateParameter("@p_WarrantyMeterCycleLength ", WarrantyMeterCycleLength));
                    }

                    // Any non-null scalar counts as an existing match; a null result means the
                    // procedure returned nothing.
                    isExists = Object.Equals(cm.ExecuteScalar(), null).Equals(false);
                }
            }
            if (isExists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        #endregion
        /// <summary>
        /// Null or empty text is stored as null, so "" and null save the same way. Any other text,
        /// whitespace included, is stored as given.
        /// </summary>
        public void SetWarrantyDesc(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                this.PartWarrantyDesc = null;
            }
            else
            {
                this.PartWarrantyDesc = text;
            }
        }

    }
}

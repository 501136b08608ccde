/*
 * Represents one warranty return of issued parts as a CSLA editable object that loads from and
 * saves to inventory stored procedures. Fetch maps a reader row into the properties and records a
 * checksum. CheckConcurrency later compares that checksum with a freshly read copy before any
 * update or delete. Insert first derives prorated shipping, tax and other-charge amounts from the
 * parts issue, and SetParameters sends the columns shared by insert and update. Insert, update and
 * delete each adjust the linked IssueWarranty's OutQty using OriginalReturnQuantity, which must
 * still hold the last saved quantity at that moment. Insert also creates a ReturnWarrantyIssue
 * record, and delete removes it before deleting the row.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

using FASTER.Business.Maintenance;

using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business.Part
{
	/// <summary>
	/// ReturnWarranty (editable root object).
	/// </summary>
	[Serializable]
	public class ReturnWarranty : BusinessBase<ReturnWarranty>
	{
		#region Event Handlers

		#endregion

		#region Static Fields

		public static readonly PropertyInfo<int> ReturnWarrantyIDProperty = RegisterProperty<int>(typeof(ReturnWarranty), new PropertyInfo<int>("ReturnWarrantyID", "Return Warranty ID"));
		public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(typeof(ReturnWarranty), new PropertyInfo<int>("DocumentID", "Document ID"));
		public static readonly PropertyInfo<int> PartsIssueIDProperty = RegisterProperty<int>(typeof(ReturnWarranty), new PropertyInfo<int>("PartsIssueID", "PartsIssue ID"));
		public static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(ReturnWarranty), new PropertyInfo<int>("PartID", "Part ID"));
		public static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(ReturnWarranty), new PropertyInfo<string>("PartName", "Part Name"));
		public static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(ReturnWarranty), new PropertyInfo<int>("VendorID", "Vendor ID"));
		public static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(ReturnWarranty), new PropertyInfo<string>("VendorName", "Vendor Name"));
		public static readonly PropertyInfo<decimal> ReturnQuantityProperty = RegisterProperty<decimal>(typeof(ReturnWarranty), new PropertyInfo<decimal>("ReturnQuantity", "Return Quantity"));
		/// <summary>
		/// Holds the return quantity as last loaded or saved, so a later save can apply only the
		/// difference to the linked IssueWarranty's OutQty.
		/// </summary>
		public static readonly PropertyInfo<decimal> OriginalReturnQuantityProperty = RegisterProperty<decimal>(typeof(ReturnWarranty), new PropertyInfo<decimal>("OriginalReturnQuantity", "Original Return Quantity"));
		public static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(typeof(ReturnWarranty), new PropertyInfo<decimal>("UnitPrice", "Unit Price"));
		public static readonly PropertyInfo<DateTime?> ReturnedDateProperty = RegisterProperty<DateTime?>(typeof(ReturnWarranty), new PropertyInfo<DateTime?>("ReturnedDate", "Returned Date"));
		public static readonly PropertyInfo<DateTime?> ShippedDateProperty = RegisterProperty<DateTime?>(typeof(ReturnWarranty), new PropertyInfo<DateTime?>("ShippedDate", "Shipped Date"));
		public static readonly PropertyInfo<int> ReturnStatusIDProperty = RegisterProperty<int>(typeof(ReturnWarranty), new PropertyInfo<int>("ReturnStatusID", "Return Status ID"));
		public static readonly PropertyInfo<int?> InvoiceIDProperty = RegisterProperty<int?>(typeof(ReturnWarranty), new PropertyInfo<int?>("InvoiceID", "Invoice ID"));
		public static readonly PropertyInfo<int?> VendorPartIDProperty = RegisterProperty<int?>(typeof(ReturnWarranty), new PropertyInfo<int?>("VendorPartID", "Vendor Part ID"));
		public static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(ReturnWarranty), new PropertyInfo<string>("Storeroom", "Store Room"));
		public static readonly PropertyInfo<string> RmaRgaNumberProperty = RegisterProperty<string>(typeof(ReturnWarranty), new PropertyInfo<string>("RmaRgaNumber", "Rma Rga Number"));
		public static readonly PropertyInfo<int> IssueWarrantyIDProperty = RegisterProperty<int>(typeof(ReturnWarranty), new PropertyInfo<int>("IssueWarrantyID", "IssueWarranty ID"));
		public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(ReturnWarranty), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(ReturnWarranty), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(ReturnWarranty), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(ReturnWarranty), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		public static readonly PropertyInfo<int?> CreditIDProperty = RegisterProperty<int?>(typeof(ReturnWarranty), new PropertyInfo<int?>("CreditID", "Credit ID"));
		/// <summary>
		/// Marked NotUndoable, so CSLA's n-level undo leaves the checksum alone and a CancelEdit
		/// does not roll it back.
		/// </summary>
		[NotUndoable]
		public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(ReturnWarranty), new PropertyInfo<uint>("Crc32", "Checksum"));
		/// <summary>
		/// These four cost fields are registered through a lambda, which takes the name from the
		/// property itself; unlike the fields above, they carry no separate friendly name.
		/// </summary>
		public static readonly PropertyInfo<decimal> ShippingCostProperty = RegisterProperty<decimal>(c => c.ShippingCost);
		public static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
		public static readonly PropertyInfo<decimal> OtherChargesUnitPriceProperty = RegisterProperty<decimal>(c => c.OtherChargesUnitPrice);
		public static readonly PropertyInfo<decimal> OtherChargesTaxCostProperty = RegisterProperty<decimal>(c => c.OtherChargesTaxCost);

		#endregion

		#region Properties

		/// <summary>
		/// Gets the Return Warranty ID.
		/// </summary>
		/// <value>The Return Warranty ID.</value>
		public int ReturnWarrantyID
		{
			get { return GetProperty(ReturnWarrantyIDProperty); }
			set { SetProperty(ReturnWarrantyIDProperty, value); }
		}

		/// <summary>
		/// Gets the Document ID.
		/// </summary>
		/// <value>The Document ID.</value>
		public int DocumentID
		{
			get { return GetProperty(DocumentIDProperty); }
			set { SetProperty(DocumentIDProperty, value); }
		}

		/// <summary>
		/// Gets the Parts Issue ID.
		/// </summary>
		/// <value>The Parts Issue ID.</value>
		public int PartsIssueID
		{
			get { return GetProperty(PartsIssueIDProperty); }
			set { SetProperty(PartsIssueIDProperty, value); }
		}

		/// <summary>
		/// Gets the Part ID.
		/// </summary>
		/// <value>The Part ID.</value>
		public int PartID
		{
			get { return GetProperty(PartIDProperty); }
			set { SetProperty(PartIDProperty, value); }
		}

		/// <summary>
		/// Gets the Name of the Part.
		/// </summary>
		/// <value>The Name of the Part.</value>
		public string PartName
		{
			get { return GetProperty(PartNameProperty); }
			set { SetProperty(PartNameProperty, value); }
		}

		/// <summary>
		/// Gets the Vendor ID.
		/// </summary>
		/// <value>The Vendor ID.</value>
		public int VendorID
		{
			get { return GetProperty(VendorIDProperty); }
			set { SetProperty(VendorIDProperty, value); }
		}

		/// <summary>
		/// Gets the Name of the Vendor.
		/// </summary>
		/// <value>The Name of the Vendor.</value>
		public string VendorName
		{
			get { return GetProperty(VendorNameProperty); }
			set { SetProperty(VendorNameProperty, value); }
		}

		/// <summary>
		/// Gets the Return Quantity.
		/// </summary>
		/// <value>The Return Quantity.</value>
		public decimal ReturnQuantity
		{
			get { return GetProperty(ReturnQuantityProperty); }
			set { SetProperty(ReturnQuantityProperty, value); }
		}

		/// <summary>
		/// Has no setter; its value changes only through LoadProperty in Fetch and after a
		/// successful insert or update.
		/// </summary>
		public decimal OriginalReturnQuantity
		{
			get { return GetProperty(OriginalReturnQuantityProperty); }
		}

		/// <summary>
		/// Gets the Unit Price.
		/// </summary>
		/// <value>The Unit Price.</value>
		public decimal UnitPrice
		{
			get { return GetProperty(UnitPriceProperty); }
			set { SetProperty(UnitPriceProperty, value); }
		}

		/// <summary>
		/// Gets the Returned Date.
		/// </summary>
		/// <value>The Returned Date.</value>
		public DateTime? ReturnedDate
		{
			// The getter and setter pass through Function.ToLocalTime and Function.ToUtc, so the
			// stored value can differ from what callers see; SetParameters sends the stored value
			// through ReadProperty.
			get { return Function.ToLocalTime(GetProperty(ReturnedDateProperty)); }
			set { SetProperty(ReturnedDateProperty, Function.ToUtc(value)); }
		}

		/// <summary>
		/// Gets the Shipped Date.
		/// </summary>
		/// <value>The Shipped Date.</value>
		public DateTime? ShippedDate
		{
			get { return Function.ToLocalTime(GetProperty(ShippedDateProperty)); }
			set { SetProperty(ShippedDateProperty, Function.ToUtc(value)); }
		}

		/// <summary>
		/// Gets the Return Status ID.
		/// </summary>
		/// <value>The Return Status ID.</value>
		public int ReturnStatusID
		{
			get { return GetProperty(ReturnStatusIDProperty); }
			set { SetProperty(ReturnStatusIDProperty, value); }
		}

		/// <summary>
		/// Gets the Invoice ID.
		/// </summary>
		/// <value>The Invoice ID.</value>
		public int? InvoiceID
		{
			get { return GetProperty(InvoiceIDProperty); }
			set { SetProperty(InvoiceIDProperty, value); }
		}

		/// <summary>
		/// Gets the Vendor Part ID.
		/// </summary>
		/// <value>The Vendor Part ID.</value>
		public int? VendorPartID
		{
			get { return GetProperty(VendorPartIDProperty); }
			set { SetProperty(VendorPartIDProperty, value); }
		}

		/// <summary>
		/// Gets the Store Room.
		/// </summary>
		/// <value>The Store Room.</value>
		public string Storeroom
		{
			get { return GetProperty(StoreroomProperty); }
			set { SetProperty(StoreroomProperty, value); }
		}

		/// <summary>
		/// Gets the Rma Rga Number.
		/// </summary>
		/// <value>The Rma Rga Number.</value>
		public string RmaRgaNumber
		{
			get { return GetProperty(RmaRgaNumberProperty); }
			set { SetProperty(RmaRgaNumberProperty, value); }
		}

		/// <summary>
		/// Gets the IssueWarranty ID.
		/// </summary>
		/// <value>The IssueWarranty ID.</value>
		public int IssueWarrantyID
		{
			get { return GetProperty(IssueWarrantyIDProperty); }
			set { SetProperty(IssueWarrantyIDProperty, value); }
		}

		/// <summary>
		/// Gets the Created User ID.
		/// </summary>
		/// <value>The Created User ID.</value>
		public int CreatedUserID
		{
			// Read-only to callers; it is filled from the current identity on create and from the
			// row on fetch.
			get { return GetProperty(CreatedUserIDProperty); }
		}

		/// <summary>
		/// Gets the Created Date.
		/// </summary>
		/// <value>The Created Date.</value>
		public DateTime CreatedDate
		{
			// The database value is passed through Function.ToLocalTime before it is returned, as
			// with the other date properties.
			get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}

		/// <summary>
		/// Gets the Modified User ID.
		/// </summary>
		/// <value>The Modified User ID.</value>
		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
		}

		/// <summary>
		/// Gets the Modified Date.
		/// </summary>
		/// <value>The Modified Date.</value>
		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}

		/// <summary>
		/// Gets the Credit ID.
		/// </summary>
		/// <value>The Credit ID.</value>
		public int? CreditID
		{
			get { return GetProperty(CreditIDProperty); }
			set { SetProperty(CreditIDProperty, value); }
		}


		/// <summary>
		/// Gets the CRC for concurrency check.
		/// </summary>
		/// <value>The CRC for concurrency check.</value>
		public uint Crc32
		{
			// Read-only; it is recomputed from the FieldManager after fetch, insert and update,
			// and CheckConcurrency compares it with the value held in the database.
			get { return GetProperty(Crc32Property); }
		}

		public decimal ShippingCost
		{
			get { return GetProperty(ShippingCostProperty); }
			set { SetProperty(ShippingCostProperty, value); }
		}

		public decimal TaxCost
		{
			get { return GetProperty(TaxCostProperty); }
			set { SetProperty(TaxCostProperty, value); }
		}

		public decimal OtherChargesUnitPrice
		{
			get { return GetProperty(OtherChargesUnitPriceProperty); }
			set { SetProperty(OtherChargesUnitPriceProperty, value); }
		}

		public decimal OtherChargesTaxCost
		{
			get { return GetProperty(OtherChargesTaxCostProperty); }
			set { SetProperty(OtherChargesTaxCostProperty, value); }
		}

		#endregion

		#region Business Methods

		#endregion

		#region Constructor

		/// <summary>
		/// Kept protected so the data portal can construct the object for create and fetch while
		/// callers go through the factory methods.
		/// </summary>
		protected ReturnWarranty()
		{
		}

		/// <summary>
		/// MarkOld is called before Fetch so the loaded object counts as existing; a later Save
		/// then routes to update or delete, not insert.
		/// </summary>
		internal ReturnWarranty(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		/// <summary>
		/// Same as the single-argument constructor, except that passing true also marks the object
		/// as a child, so its parent collection drives its saves.
		/// </summary>
		internal ReturnWarranty(NullableDataReader rdr, bool isChild)
		{
			MarkOld();
			if (isChild.Equals(true))
				MarkAsChild();
			Fetch(rdr);
		}

		#endregion

		#region Factory Methods

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // Each Can* check returns true unconditionally, so the security exceptions in the
            // factory methods and Save cannot currently be thrown.
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get an existing object].
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance [can get an existing object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }
        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new <see cref="ReturnWarranty"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="ReturnWarranty"/> object.</returns>
        public static ReturnWarranty NewReturnWarranty()
        {
            // The permission check runs before the data portal call, so a refused add never
            // reaches DataPortal_Create.
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(ReturnWarranty).Name));

            return DataPortal.Create<ReturnWarranty>();
        }

        /// <summary>
        /// Creates a new Child <see cref="ReturnWarranty"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="ReturnWarranty"/> object.</returns>
        public static ReturnWarranty NewChildReturnWarranty()
        {
            // Uses CreateChild, so the data portal runs Child_Create, which sets the creating user
            // but does not call CheckObjectRules.
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(ReturnWarranty).Name));

            return DataPortal.CreateChild<ReturnWarranty>();
        }

        /// <summary>
        /// Gets a <see cref="ReturnWarranty"/> object based on the specified Return Warranty ID.
        /// </summary>
        /// <param name="returnWarrantyID">The Return Warranty ID.</param>
        /// <returns>A reference to the fetched <see cref="ReturnWarranty"/> object.</returns>
        public static ReturnWarranty Get(int returnWarrantyID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(ReturnWarranty).Name));

            // The data portal routes the integer criteria to DataPortal_Fetch(int).
            return DataPortal.Fetch<ReturnWarranty>(returnWarrantyID);
        }

        /// <summary>
        /// Saves this <see cref="ReturnWarranty"/> object.
        /// </summary>
        /// <returns>A reference to the saved <see cref="ReturnWarranty"/> object.</returns>
        public new ReturnWarranty Save()
        {
            // The checks run in order: delete, then add for a new object, then edit. Because the
            // edit check has no condition, it applies to every save, including inserts and
            // deletes.
            if (this.IsDeleted) if (!CanDeleteObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, typeof(ReturnWarranty).Name));
            if (this.IsNew) { if (!CanAddObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(ReturnWarranty).Name)); }
            if (!CanEditObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, typeof(ReturnWarranty).Name));

            return base.Save();
        }


		/// <summary>
        /// Creates a new object in the database.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The identity must be a ZENNOTIAIdentity, or the cast throws InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Runs the validation rules on the freshly created object so its broken-rule state is
            // current before it is returned to the caller.
            CheckObjectRules();
        }

        /// <summary>
        /// Called by an object's parent when an object is created.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            // Child objects get the creating user the same way, but no rule check runs here.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        /// <summary>
        /// Loads a <see cref="ReturnWarranty"/> object from the database, based on the given parameters.
        /// </summary>
        /// <param name="criteria">The unique identifier of the Return Warranty to be loaded.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Loads the row through the same stored procedure that CheckConcurrency uses, so both
            // paths see identical column sets.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnWarrantyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnWarrantyID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. An empty result raises DataPortalException
                        // instead of returning an object with default values.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.ReturnWarrantyGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method loads the properties from the data reader passed in as parameter.
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // Column names must match the stored procedure's result set. A missing column makes
            // the reader call fail and stops the fetch.
            LoadProperty(ReturnWarrantyIDProperty, rdr.GetInt32("ReturnWarrantyID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(PartsIssueIDProperty, rdr.GetInt32("PartsIssueID"));
            LoadProperty(IssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            // ReturnQty is loaded into both quantity fields, so a freshly fetched object starts
            // with no pending quantity difference for UpdateIssueWarranty.
            LoadProperty(ReturnQuantityProperty, rdr.GetDecimal("ReturnQty"));
            LoadProperty(OriginalReturnQuantityProperty, rdr.GetDecimal("ReturnQty"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(ReturnedDateProperty, rdr.GetNullableDateTime("ReturnedDate"));
            LoadProperty(ShippedDateProperty, rdr.GetNullableDateTime("ShippedDate"));
            LoadProperty(ReturnStatusIDProperty, rdr.GetInt32("ReturnStatusID"));
            LoadProperty(InvoiceIDProperty, rdr.GetNullableInt32("InvoiceID"));
            LoadProperty(VendorPartIDProperty, rdr.GetNullableInt32("VendorPartID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // The column is named RmaNumber and is read as nullable, so a missing number becomes
            // null.
            LoadProperty(RmaRgaNumberProperty, rdr.GetNullableString("RmaNumber"));
            LoadProperty(CreditIDProperty, rdr.GetNullableInt32("CreditID"));
			// These four values go through the public setters instead of LoadProperty, so they
			// take the SetProperty path while the row is being loaded.
			ShippingCost = rdr.GetDecimal("Shipping");
			TaxCost = rdr.GetDecimal("TaxCost");
			OtherChargesUnitPrice = rdr.GetDecimal("OtherChargesUnitPrice");
			OtherChargesTaxCost = rdr.GetDecimal("OtherChargesTaxCost");
            // The checksum is taken after the four cost fields above are loaded.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
		}

        /// <summary>
        /// Inserts a new <see cref="ReturnWarranty"/> object in the database.
        /// </summary>
        private void Child_Insert()
        {
            // A child insert uses the same steps as a root insert, including cost calculation, the
            // issue-warranty adjustment and the ReturnWarrantyIssue record.
            DataPortal_Insert();
        }

        /// <summary>
        /// Inserts a new <see cref="ReturnWarranty"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnWarrantyInsert"))
                {
                    // The new key comes back through this output parameter and is read into
                    // ReturnWarrantyIDProperty after the command runs.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReturnWarrantyID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", ReadProperty(PartsIssueIDProperty)));

                    // Costs must be computed before SetParameters, because SetParameters reads the
                    // four cost properties when it adds their parameters.
                    SetWarrantyReturnCost();
                    SetParameters(ctx, cmd);

                    // The @p_ModifiedDate output parameter read below is added inside
                    // SetParameters; only CreatedDate is added here.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    // Function.CheckRowsAffected receives the ExecuteNonQuery result with the
                    // ReturnWarrantyNew message, so the output values below are only read once
                    // that check has returned.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReturnWarrantyNew, this);

                    DateTime dt = (DateTime)cmd.Parameters["@p_CreatedDate"].Value;
                    LoadProperty(CreatedDateProperty, dt);
                    DateTime modifiedDate = (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;
                    LoadProperty(ModifiedDateProperty, modifiedDate);
                    LoadProperty(ReturnWarrantyIDProperty, (int)cmd.Parameters["@p_ReturnWarrantyID"].Value);
                    // On a new object OriginalReturnQuantity is still its default of zero, so
                    // OutQty grows by the full return quantity. For example, OutQty 10 with
                    // ReturnQuantity 3 becomes 13.
                    UpdateIssueWarranty(ReadProperty(IssueWarrantyIDProperty), ReadProperty(ReturnQuantityProperty));
                    // Resetting the original quantity must happen after UpdateIssueWarranty, which
                    // reads the old value to compute the difference.
                    LoadProperty(OriginalReturnQuantityProperty, ReadProperty(ReturnQuantityProperty));
                    // The checksum is taken after the key and dates are loaded, so it covers the
                    // values the database just assigned.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                    this.CreateReturnWarrantyIssueRecord();
                }
            }
		}

		/// <summary>
		/// Spreads the parts issue's shipping, tax and other charges over its NetIssuedQty and
		/// scales them to this return. Example: shipping 20 and tax 8 over 4 issued units with
		/// ReturnQuantity 2 give ShippingCost 10 and TaxCost 4.
		/// </summary>
		void SetWarrantyReturnCost()
		{
			// Inside BypassPropertyChecks, the cost setters below skip CSLA's usual authorization
			// and rule processing.
			using (BypassPropertyChecks)
			{
				decimal shippingCost = 0;
				decimal taxCost = 0;
				decimal otherUnitCost = 0;
				decimal otherTaxCost = 0;

				PartsIssueInfo partsIssue = PartsIssueInfo.GetInfo(ReadProperty(PartsIssueIDProperty));
				PartIssueOtherChargeInfoList otherList = PartIssueOtherChargeInfoList.GetInfoList(ReadProperty(PartsIssueIDProperty));
				// With no other-charge list, both other-charge accumulators stay zero, so
				// OtherChargesUnitPrice and OtherChargesTaxCost are saved as zero.
				if (otherList != null)
				{
					foreach (PartIssueOtherChargeInfo item in otherList)
					{
						// Example: a charge with UnitCost 3 and Qty 4 adds 12 here, and a charge
						// TaxCost of 2 over 4 issued units adds 0.5 to otherTaxCost.
						otherUnitCost += item.UnitCost * item.Qty;
						otherTaxCost += item.TaxCost / partsIssue.NetIssuedQty;
					}
				}

				// A NetIssuedQty of zero makes these decimal divisions throw
				// DivideByZeroException, which aborts the insert.
				shippingCost = partsIssue.ShippingCost / partsIssue.NetIssuedQty;
				taxCost = partsIssue.TaxCost / partsIssue.NetIssuedQty;
				
				ShippingCost = shippingCost * ReturnQuantity;
				TaxCost = taxCost * ReturnQuantity;
				// Unlike the other three amounts, this one is a per-unit price and is not
				// multiplied by ReturnQuantity. Continuing the example, 12 over 4 units gives 3.
				OtherChargesUnitPrice = otherUnitCost / partsIssue.NetIssuedQty;
				OtherChargesTaxCost = otherTaxCost * ReturnQuantity;
			}
		}

		/// <summary>
		/// Create Return Warranty Issue record
		/// </summary>
		private void CreateReturnWarrantyIssueRecord()
        {
            // Called only after the insert has loaded the new ReturnWarrantyID, which the linked
            // record needs.
            var item = ReturnWarrantyIssue.NewReturnWarrantyIssue();
            
			// BypassPropertyChecks applies to this object, so it lets ReturnWarrantyID,
			// IssueWarrantyID and ReturnQuantity be read here without the usual property checks.
			using (BypassPropertyChecks)
			{
				item.ReturnWarrantyID = ReturnWarrantyID;
				item.IssueWarrantyID = IssueWarrantyID;
				item.ReturnQty = ReturnQuantity;
			}
			
			// Saving the new record happens inside the insert, so a failure here propagates out of
			// DataPortal_Insert.
			item.Save();
        }

		/// <summary>
		/// Adds the columns shared by insert and update. Callers add the key, the audit user and
		/// any extra outputs themselves, before or after this call.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnQty", ReadProperty(ReturnQuantityProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_UnitPrice", ReadProperty(UnitPriceProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnedDate ", ReadProperty(ReturnedDateProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ShippedDate", ReadProperty(ShippedDateProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnStatusID", ReadProperty(ReturnStatusIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty(InvoiceIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartID", ReadProperty(VendorPartIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", ReadProperty(StoreroomProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_RmaNumber", ReadProperty(RmaRgaNumberProperty)));
			// Both insert and update read this output parameter after execution to refresh
			// ModifiedDate.
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", ReadProperty(CreditIDProperty)));
			// The cost values are sent as currently held. Only insert recalculates them first, so
			// an update sends whatever was fetched or set.
			cmd.Parameters.Add(ctx.CreateParameter("@p_Shipping", ShippingCost));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", TaxCost));
			cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargesUnitPrice", OtherChargesUnitPrice));
			cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargesTaxCost", OtherChargesTaxCost));
		}

        /// <summary>
        /// Updates in the database all changes made to the object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            {
                // The inner block holds the same steps as Child_Update. This root version carries
                // the TransactionScope attribute.
                Logger.Info("ReturnWarranty DataPortal_Update");

                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // The concurrency check runs before the command is built, so a stale or
                    // missing row stops the update before anything is written.
                    CheckConcurrency(ReadProperty(ReturnWarrantyIDProperty));

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnWarrantyUpdate"))
                    {
						SetParameters(ctx, cmd);

						cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnWarrantyID", ReadProperty(ReturnWarrantyIDProperty)));

                        // The modifying user is loaded into the object before it is read back into
                        // the parameter, so the object and the database agree after the save.
                        LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

                        cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));

                        // Sends the current identity name alongside the update for the stored
                        // procedure's use.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReturnWarrantyUpdate, this);

                        DateTime modifiedDate = (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;
                        LoadProperty(ModifiedDateProperty, modifiedDate);
                        // Applies the change since the last save to the issue warranty. Example:
                        // OutQty 12, original 3, new 5 gives 12 - 3 + 5 = 14.
                        UpdateIssueWarranty(ReadProperty(IssueWarrantyIDProperty), ReadProperty(ReturnQuantityProperty));
                        LoadProperty(OriginalReturnQuantityProperty, ReadProperty(ReturnQuantityProperty));
                        LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
        }

        /// <summary>
        /// Called by an object's parent when it is updated in the database.
        /// </summary>
        private void Child_Update()
        {
            // Follows the same sequence as DataPortal_Update, without its own transaction
            // attribute, when a parent saves this object.
            Logger.Info("ReturnWarranty Child_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(ReturnWarrantyIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnWarrantyUpdate"))
                {
                    SetParameters(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnWarrantyID", ReadProperty(ReturnWarrantyIDProperty)));

                    LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReturnWarrantyUpdate, this);
                    DateTime modifiedDate = (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;
                    LoadProperty(ModifiedDateProperty, modifiedDate);
                    UpdateIssueWarranty(ReadProperty(IssueWarrantyIDProperty), ReadProperty(ReturnQuantityProperty));
                    LoadProperty(OriginalReturnQuantityProperty, ReadProperty(ReturnQuantityProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Self deletes the <see cref="ReturnWarranty"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the object's own key through the shared delete routine.
            Logger.Info("ReturnWarranty DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(ReturnWarrantyIDProperty));
        }

        /// <summary>
        /// Called by an object's parent when it is deleted from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            // The same shared delete path serves objects removed through a parent.
            DataPortal_Delete(ReadProperty(ReturnWarrantyIDProperty));
        }

        /// <summary>
        /// Deletes the object from database.
        /// </summary>
        /// <param name="criteria">The Return Warranty ID.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            // Order matters: concurrency is checked first, then the ReturnWarrantyIssue record is
            // removed, then the return row, and finally the issue warranty's OutQty is reduced.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                CheckConcurrency(criteria);
                this.DeleteReturnWarrantyIssue();



                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnWarrantyDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnWarrantyID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReturnWarrantyDelete, this);
                    // Runs after the row delete and uses OriginalReturnQuantity, so it removes the
                    // last saved quantity rather than any unsaved edit.
                    DeleteIssueWarranty(ReadProperty(IssueWarrantyIDProperty));
                }
            }
        }

        /// <summary>
        /// Check concurrency.
        /// </summary>
        /// <param name="returnWarrantyID">The Return Warranty ID.</param>
        private void CheckConcurrency(int returnWarrantyID)
        {
            // Builds a fresh object from the current database row through the reader constructor,
            // whose Fetch computes that row's checksum for comparison.
            ReturnWarranty item = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnWarrantyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnWarrantyID", returnWarrantyID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            item = new ReturnWarranty(rdr); 
                        }
                    }
                }
            }

            // A missing row ends the save with EntityNotExist instead of attempting the write.
            if (object.Equals(item, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, typeof(ReturnWarranty).Name), this);
            }
            // A mismatch between the checksum held here since the last load or save and the
            // freshly computed one raises ConcurrencyException. Edits made since loading do not
            // change the held checksum.
            if (ReadProperty(Crc32Property).Equals(item.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, typeof(ReturnWarranty).Name), this);
            }
        }

        /// <summary>
        /// Replaces the previously saved quantity with outQty in the issue warranty's OutQty. It
        /// must run before OriginalReturnQuantity is reset to the new quantity.
        /// </summary>
        public void UpdateIssueWarranty(int issueWarrantyID, decimal outQty)
        {
            try
            {
                var item = IssueWarranty.GetIssueWarranty(issueWarrantyID);
                // Example: OutQty 10 with original 4 and outQty 1 gives 10 - 4 + 1 = 7.
                item.OutQty = (item.OutQty - ReadProperty(OriginalReturnQuantityProperty)) + outQty;
                item.Save();
            }
            catch (Exception innerException)
            {
                // Any failure, including a failed fetch or Save of the issue warranty, is wrapped
                // in DataPortalException with the original exception kept as the inner exception.
                throw new DataPortalException(ExceptionResources.IssueWarrantyUpdate, innerException, null);
            }
        }

        /// <summary>
        /// Reverses this return's effect on the linked issue warranty by subtracting its last saved
        /// quantity.
        /// </summary>
        public void DeleteIssueWarranty(int issueWarrantyID)
        {
            try
            {
                var item = IssueWarranty.GetIssueWarranty(issueWarrantyID);
                // Example: OutQty 7 with original 3 becomes 4.
                item.OutQty = item.OutQty - ReadProperty(OriginalReturnQuantityProperty);
                item.Save();
            }
            catch (Exception innerException)
            {
                throw new DataPortalException(ExceptionResources.IssueWarrantyUpdate, innerException, null);
            }
        }

        /// <summary>
        /// Removes the linked ReturnWarrantyIssue record keyed by this return's ID. It runs before
        /// the return row itself is deleted.
        /// </summary>
        private void DeleteReturnWarrantyIssue()
        {
            try
            {
                using (BypassPropertyChecks)
                {
                    // ReturnWarrantyID is read inside BypassPropertyChecks, so the read skips
                    // CSLA's property checks. Failures are wrapped under the
                    // ReturnWarrantyIssueDelete message.
                    ReturnWarrantyIssue.DeleteReturnWarrantyIssue(ReturnWarrantyID);
                }
            }
            catch (Exception innerException)
            {
                throw new DataPortalException(ExceptionResources.ReturnWarrantyIssueDelete, innerException, null);
            }
        }
        #endregion

        #region Fetch


        #endregion

        #region Delete


        #endregion

        #region Child actions

        #endregion
    }
}

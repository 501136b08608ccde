/*
 * A vendor record kept as a CSLA editable root object: scalar fields are registered managed
 * properties, and its category and diversity code lists are held as child lists. Factory methods
 * reach the data access methods through DataPortal. A fetch runs the stored procedure
 * vendor.VendorIdentificationGet, which returns three result sets: the vendor row, its category
 * rows and its diversity code rows. A checksum over the loaded fields is stored at the end of each
 * fetch. Insert and update send parameters built by SetValues, save both child lists under the
 * vendor ID, then read the vendor back. Update and delete compare the stored checksum with one
 * computed from a fresh copy of the row, and insert, or an update that changes code or name, is
 * checked first against vendor.VendorIsExists.
 */
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using System;
using System.Data;

namespace FASTER.Business.Vendor
{
    [Serializable()]
    public class Vendor : BusinessBase<Vendor>
    {
		#region Business Properties

		/// <summary>
		/// Has no setter, so the ID is only set through LoadProperty: in Fetch, and in
		/// DataPortal_Insert from the output parameter. A new vendor holds 0.
		/// </summary>
		private static readonly PropertyInfo<int> VendorIDProperty =
            RegisterProperty<int>(new PropertyInfo<int>("VendorID", "Vendor ID"));
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        private static readonly PropertyInfo<string> VendorCodeProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorCode", "Vendor Code"));
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorNameProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorName", "Vendor Name"));
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorBusinessNameProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorBusinessName", "Vendor Business Name"));
        public string VendorBusinessName
        {
            get { return GetProperty(VendorBusinessNameProperty); }
            set { SetProperty(VendorBusinessNameProperty, value); }
        }

        private static readonly PropertyInfo<string> FederalTaxIDProperty =
            RegisterProperty<string>(new PropertyInfo<string>("FederalTaxID", "Federal Tax ID"));
        public string FederalTaxID
        {
            get { return GetProperty(FederalTaxIDProperty); }
            set { SetProperty(FederalTaxIDProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorFaxProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorFax", "Vendor Fax"));
        public string VendorFax
        {
            get { return GetProperty(VendorFaxProperty); }
            set { SetProperty(VendorFaxProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorPhoneProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorPhone", "Vendor Phone"));
        public string VendorPhone
        {
            get { return GetProperty(VendorPhoneProperty); }
            set { SetProperty(VendorPhoneProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorWebsiteProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorWebsite", "Vendor Website"));
        public string VendorWebsite
        {
            get { return GetProperty(VendorWebsiteProperty); }
            set { SetProperty(VendorWebsiteProperty, value); }
        }

        private static readonly PropertyInfo<int> VendorStatusIDProperty =
            RegisterProperty<int>(new PropertyInfo<int>("VendorStatusID", "Vendor Status ID"));
        public int VendorStatusID
        {
            get { return GetProperty(VendorStatusIDProperty); }
            set { SetProperty(VendorStatusIDProperty, value); }
        }

        /// <summary>
        /// This and the other description fields (ServiceRating, PaymentTerm, TaxCode, TaxCodeDesc,
        /// CountryName) are loaded by Fetch but never sent by SetValues. Only their matching ID
        /// properties are saved, so setting one of these text values changes nothing in the
        /// database, and the next fetch overwrites it.
        /// </summary>
        private static readonly PropertyInfo<string> VendorStatusProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorStatus", "Vendor Status"));
        public string VendorStatus
        {
            get { return GetProperty(VendorStatusProperty); }
            set { SetProperty(VendorStatusProperty, value); }
        }

        /// <summary>
        /// Nullable because Fetch reads it with GetNullableInt32, so a vendor may have no service
        /// rating. The same holds for PaymentTermID, TaxCodeID and CountryID.
        /// </summary>
        private static readonly PropertyInfo<int?> ServiceRatingIDProperty =
            RegisterProperty<int?>(new PropertyInfo<int?>("ServiceRatingID", "Service Rating ID")); 
        public int? ServiceRatingID
        {
            get { return GetProperty(ServiceRatingIDProperty); }
            set { SetProperty(ServiceRatingIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ServiceRatingProperty =
            RegisterProperty<string>(new PropertyInfo<string>("ServiceRating", "Service Rating")); 
        public string ServiceRating
        {
            get { return GetProperty(ServiceRatingProperty); }
            set { SetProperty(ServiceRatingProperty, value); }
        }

        private static readonly PropertyInfo<int?> PaymentTermIDProperty =
            RegisterProperty<int?>(new PropertyInfo<int?>("PaymentTermID", "Payment Term ID"));
        public int? PaymentTermID
        {
            get { return GetProperty(PaymentTermIDProperty); }
            set { SetProperty(PaymentTermIDProperty, value); }
        }

        private static readonly PropertyInfo<string> PaymentTermProperty =
            RegisterProperty<string>(new PropertyInfo<string>("PaymentTerm", "Payment Term"));
        public string PaymentTerm
        {
            get { return GetProperty(PaymentTermProperty); }
            set { SetProperty(PaymentTermProperty, value); }
        }

        private static readonly PropertyInfo<int?> TaxCodeIDProperty =
            RegisterProperty<int?>(new PropertyInfo<int?>("TaxCodeID", "Tax Code ID"));
        public int? TaxCodeID
        {
            get { return GetProperty(TaxCodeIDProperty); }
            set { SetProperty(TaxCodeIDProperty, value); }
        }

        private static readonly PropertyInfo<string> TaxCodeProperty =
            RegisterProperty<string>(new PropertyInfo<string>("TaxCode", "Tax Code"));
        public string TaxCode
        {
            get { return GetProperty(TaxCodeProperty); }
            set { SetProperty(TaxCodeProperty, value); }
        }

        private static readonly PropertyInfo<string> TaxCodeDescProperty =
            RegisterProperty<string>(new PropertyInfo<string>("TaxCodeDesc", "Tax Code Description"));
        public string TaxCodeDesc
        {
            get { return GetProperty(TaxCodeDescProperty); }
            set { SetProperty(TaxCodeDescProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorAddressProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorAddress", "Vendor Address"));
        public string VendorAddress
        {
            get { return GetProperty(VendorAddressProperty); }
            set { SetProperty(VendorAddressProperty, value); }
        }

        private static readonly PropertyInfo<int?> CountryIDProperty =
            RegisterProperty<int?>(new PropertyInfo<int?>("CountryID", "CountryID"));
        public int? CountryID
        {
            get { return GetProperty(CountryIDProperty); }
            set { SetProperty(CountryIDProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorStateProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorState", "Vendor State"));
        public string VendorState
        {
            get { return GetProperty(VendorStateProperty); }
            set { SetProperty(VendorStateProperty, value); }
        }

		private static readonly PropertyInfo<string> CountryNameProperty =
            RegisterProperty<string>(new PropertyInfo<string>("CountryName", "Country Name"));
        public string CountryName
        {
            get { return GetProperty(CountryNameProperty); }
            set { SetProperty(CountryNameProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorCityProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorCity", "Vendor City"));
        public string VendorCity
        {
            get { return GetProperty(VendorCityProperty); }
            set { SetProperty(VendorCityProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorZipProperty =
            RegisterProperty<string>(new PropertyInfo<string>("VendorZip", "Vendor Zip"));
        public string VendorZip
        {
            get { return GetProperty(VendorZipProperty); }
            set { SetProperty(VendorZipProperty, value); }
        }

        /// <summary>
        /// SetValues sends this value, but Fetch never loads it. On a vendor that has just been
        /// fetched it therefore keeps its default of null unless a caller sets it.
        /// </summary>
        private static readonly PropertyInfo<int?> AddressTypeIDProperty =
            RegisterProperty<int?>(new PropertyInfo<int?>("AddressTypeID", "Address Type ID"));
        public int? AddressTypeID
        {
            get { return GetProperty(AddressTypeIDProperty); }
            set { SetProperty(AddressTypeIDProperty, value); }
        }

        /// <summary>
        /// Read-only: a new vendor gets an empty list in DataPortal_Create and a fetched one gets
        /// the rows of the second result set. Insert and update save it through Update with the
        /// vendor ID.
        /// </summary>
        private static readonly PropertyInfo<VendorCategoryList> CategoryListProperty = RegisterProperty<VendorCategoryList>(new PropertyInfo<VendorCategoryList>("CategoryList", "Category List"));
        public VendorCategoryList CategoryList
        {
            get { return GetProperty(CategoryListProperty); }
        }

        /// <summary>
        /// Built like CategoryList, but from the third result set of the fetch procedure.
        /// </summary>
        private static readonly PropertyInfo<VendorDiversityCodeList> DiversityCodeListProperty = RegisterProperty<VendorDiversityCodeList>(new PropertyInfo<VendorDiversityCodeList>("DiversityCodeList", "Diversity Code List"));
        public VendorDiversityCodeList DiversityCodeList
        {
            get { return GetProperty(DiversityCodeListProperty); }
        }

        /// <summary>
        /// Holds VendorCode as it was last loaded. CheckUpdate compares it with the current code to
        /// decide whether the duplicate check can be skipped.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalVendorCodeProperty =
            RegisterProperty<string>(new PropertyInfo<string>("OriginalVendorCode", "Original Vendor Code"));
        public string OriginalVendorCode
        {
            get { return GetProperty(OriginalVendorCodeProperty); }
        }

        /// <summary>
        /// Holds VendorName as it was last loaded, for the same comparison in CheckUpdate.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalVendorNameProperty =
            RegisterProperty<string>(new PropertyInfo<string>("OriginalVendorName", "Original Vendor Name"));
        public string OriginalVendorName
        {
            get { return GetProperty(OriginalVendorNameProperty); }
        }

        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Non-nullable, and Fetch reads it with GetDecimal instead of a nullable getter.
        /// </summary>
        private static readonly PropertyInfo<decimal> VendorDefaultSubletMarkupProperty =
            RegisterProperty<decimal>(
                new PropertyInfo<decimal>("VendorDefaultSubletMarkup", "Vendor Default Sublet Markup"));
        public decimal VendorDefaultSubletMarkup
        {
            get { return GetProperty(VendorDefaultSubletMarkupProperty); }
            set { SetProperty(VendorDefaultSubletMarkupProperty, value); }
        }

        /// <summary>
        /// Unlike the other properties, these four are public and registered through a lambda.
        /// Fetch and SetValues reach them through their public accessors inside
        /// BypassPropertyChecks, not through LoadProperty or ReadProperty.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property =
            RegisterProperty(c => c.SpecialUse1);

        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse2Property =
            RegisterProperty(c => c.SpecialUse2);

        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse3Property =
            RegisterProperty(c => c.SpecialUse3);

        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse4Property =
            RegisterProperty(c => c.SpecialUse4);

        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// DataPortal.Create and DataPortal.Fetch build instances through this parameterless
        /// constructor.
        /// </summary>
        private Vendor()
        { 
            /* Require use of factory methods */
        }

        /// <summary>
        /// Used only by CheckConcurrency to build a second copy of a stored vendor from an open
        /// reader. MarkOld flags it as an existing record before Fetch loads the three result sets
        /// and computes its checksum.
        /// </summary>
        internal Vendor(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// Gives CSLA the vendor ID as the object identity; a new vendor answers 0 until insert
        /// loads the generated ID.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(VendorIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Each of the four authorization methods returns true, so with this code the
        /// SecurityException branches in the factory methods and in Save never run. Changing one of
        /// them is what would restrict that operation.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Goes through DataPortal.Create, which runs DataPortal_Create locally and returns a new
        /// vendor with empty child lists.
        /// </summary>
        public static Vendor NewVendor()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "Vendor"));
            return DataPortal.Create<Vendor>();
        }

        /// <summary>
        /// Reaches DataPortal_Fetch(int); an ID with no row ends in a DataPortalException carrying
        /// ExceptionResources.VendorGet.
        /// </summary>
        public static Vendor Get(int vendorID)
        {
            if(!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "Vendor"));
            return DataPortal.Fetch<Vendor>(vendorID);
        }

        /// <summary>
        /// Reaches DataPortal_Fetch(string), which does not throw when no row matches. For an
        /// unknown code the caller gets a vendor with nothing loaded, VendorID 0 and Crc32 0, so
        /// check VendorID before using it.
        /// </summary>
        public static Vendor Get(string vendorCode)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "Vendor"));
            return DataPortal.Fetch<Vendor>(vendorCode);
        }

        /// <summary>
        /// Marked obsolete as an error, so any call to it fails to compile. A vendor is deleted by
        /// marking the object deleted and calling Save, which runs DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int vendorID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Vendor"));
            DataPortal.Delete<Vendor>(new SingleCriteria<Vendor, int>(vendorID));
        }

        /// <summary>
        /// Checks run in this order: delete, then add, then edit. The edit check applies to every
        /// save, including inserts and deletes. base.Save returns the saved object, so the caller
        /// must keep using the returned instance.
        /// </summary>
        public Vendor Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Vendor"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "Vendor"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Vendor"));
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side without a database trip. The empty child
        /// lists are needed because DataPortal_Insert calls Update on both lists. CheckObjectRules
        /// runs the object's rules, so a new vendor starts with its broken-rule state already
        /// worked out.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(CategoryListProperty, VendorCategoryList.NewVendorCategoryList());
            LoadProperty(DiversityCodeListProperty, VendorDiversityCodeList.NewVendorDiversityCodeList());
            CheckObjectRules();
        }

        /// <summary>
        /// Looks the vendor up by ID. If no row comes back it throws, so the caller never receives
        /// an empty vendor from this path.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorIdentificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.VendorGet, this);
                    }
                }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorIdentificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCode", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
        }

        /// <summary>
        /// Reads the current row of the first result set, then moves through the next two result
        /// sets. The stored procedure must return the vendor row, the category rows and the
        /// diversity code rows in that order.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // VendorID, VendorCode, VendorName and VendorStatusID are read with non-nullable
            // getters. Every other scalar column may be null.
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(VendorCodeProperty, rdr.GetString("VendorCode"));
            LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));
            LoadProperty(VendorBusinessNameProperty, rdr.GetNullableString("VendorBusinessName"));
            LoadProperty(FederalTaxIDProperty, rdr.GetNullableString("FederalTaxID"));
            LoadProperty(VendorFaxProperty, rdr.GetNullableString("VendorFax"));
            LoadProperty(VendorPhoneProperty, rdr.GetNullableString("VendorPhone"));
            LoadProperty(VendorWebsiteProperty, rdr.GetNullableString("VendorWebsite"));
            LoadProperty(VendorStatusIDProperty, rdr.GetInt32("VendorStatusID"));
            LoadProperty(VendorStatusProperty, rdr.GetNullableString("VendorStatus"));
            LoadProperty(ServiceRatingIDProperty, rdr.GetNullableInt32("ServiceRatingID"));
            LoadProperty(ServiceRatingProperty, rdr.GetNullableString("ServiceRating"));
            LoadProperty(PaymentTermIDProperty, rdr.GetNullableInt32("PaymentTermID"));
            LoadProperty(PaymentTermProperty, rdr.GetNullableString("PaymentTerm"));
            LoadProperty(TaxCodeIDProperty, rdr.GetNullableInt32("TaxCodeID"));
            LoadProperty(TaxCodeProperty, rdr.GetNullableString("TaxCode"));
            LoadProperty(TaxCodeDescProperty, rdr.GetNullableString("TaxCodeDesc"));
            LoadProperty(VendorAddressProperty, rdr.GetNullableString("VendorAddress"));
            LoadProperty(CountryIDProperty, rdr.GetNullableInt32("CountryID"));
            LoadProperty(CountryNameProperty, rdr.GetNullableString("CountryName"));
            LoadProperty(VendorStateProperty, rdr.GetNullableString("VendorState"));
            LoadProperty(VendorCityProperty, rdr.GetNullableString("VendorCity"));
            LoadProperty(VendorZipProperty, rdr.GetNullableString("VendorZip"));
            // The originals are copied from the values just loaded. Right after a fetch they
            // therefore equal VendorCode and VendorName, and CheckUpdate sees no change.
            LoadProperty(OriginalVendorCodeProperty, ReadProperty(VendorCodeProperty));
            LoadProperty(OriginalVendorNameProperty, ReadProperty(VendorNameProperty));
            // These five values are set through their public setters rather than LoadProperty.
            // BypassPropertyChecks stops the setters from running the authorization and rule
            // checks they would run for a caller.
            using (BypassPropertyChecks)
            {
                SpecialUse1 = rdr.GetNullableString("SpecialUse1");
                SpecialUse2 = rdr.GetNullableString("SpecialUse2");
                SpecialUse3 = rdr.GetNullableString("SpecialUse3");
                SpecialUse4 = rdr.GetNullableString("SpecialUse4");
                VendorDefaultSubletMarkup = rdr.GetDecimal("VendorDefaultSubletMarkup");
            }
            // Moves the reader to the second result set, which the category list reads.
            rdr.NextResult();
            LoadProperty(CategoryListProperty, VendorCategoryList.GetVendorCategoryList(rdr));
            // Moves to the third result set, which the diversity code list reads.
            rdr.NextResult();
            LoadProperty(DiversityCodeListProperty, VendorDiversityCodeList.GetVendorDiversityCodeList(rdr));
            // Computed after every other property and both child lists are loaded, so the checksum
            // reflects the whole loaded state. For example, a value of 1234 here is what
            // CheckConcurrency later expects a fresh copy of the row to reproduce.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The TransactionScope covers the duplicate check, the insert, both child list saves and
        /// the read-back. If any step throws, the whole insert is rolled back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the insert command, so a duplicate code or name stops the save
                // before anything is written.
                CheckInsert(ReadProperty(VendorCodeProperty), ReadProperty(VendorNameProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorInsert"))
                {
                    SetValues(ctx, cmd);
                    // The procedure returns the generated vendor ID through this output parameter,
                    // which is read back once ExecuteNonQuery completes.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.VendorNew, this);
                    // The ID must be loaded before the child lists are saved, because both lists
                    // are written under this ID.
                    LoadProperty(VendorIDProperty, (int)cmd.Parameters["@p_VendorID"].Value);
                    this.ReadProperty(CategoryListProperty).Update(this.ReadProperty(VendorIDProperty));
                    this.ReadProperty(DiversityCodeListProperty).Update(this.ReadProperty(VendorIDProperty));
                    // The saved vendor is read back, its joined names, child lists, originals and
                    // checksum included; without a fresh checksum, the first edit after insert would
                    // be seen as a concurrent change.
                    DataPortal_Fetch(ReadProperty(VendorIDProperty));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. It adds every saved column except the vendor ID, which
        /// DataPortal_Insert adds as an output parameter and DataPortal_Update as an input.
        /// Nullable IDs and strings are passed as they stand, including null.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCode", ReadProperty(VendorCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorName", ReadProperty(VendorNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorBusinessName", ReadProperty(VendorBusinessNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FederalTaxID", ReadProperty(FederalTaxIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFax", ReadProperty(VendorFaxProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPhone", ReadProperty(VendorPhoneProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorWebsite", ReadProperty(VendorWebsiteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorStatusID", ReadProperty(VendorStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ServiceRatingID", ReadProperty(ServiceRatingIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTermID", ReadProperty(PaymentTermIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AddressTypeID", ReadProperty(AddressTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCodeID", ReadProperty(TaxCodeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorAddress", ReadProperty(VendorAddressProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CountryID", ReadProperty(CountryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorState", ReadProperty(VendorStateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCity", ReadProperty(VendorCityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorZip", ReadProperty(VendorZipProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorDefaultSubletMarkup", ReadProperty(VendorDefaultSubletMarkupProperty)));
            // Reading through the public getters inside BypassPropertyChecks skips the read
            // authorization those getters would check.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse4", SpecialUse4));
            }
        }

        /// <summary>
        /// Steps run in a fixed order inside one TransactionScope: concurrency check, duplicate
        /// check, the update itself, both child lists, then the read-back. Either check throws
        /// before anything is written.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws if the vendor no longer exists, or if its stored state no longer gives
                // the checksum this instance loaded.
                CheckConcurrency(ReadProperty(VendorIDProperty));

                // Only reaches the duplicate check when code or name differ from the values last
                // loaded.
                CheckUpdate(ReadProperty(VendorCodeProperty), ReadProperty(VendorNameProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorUpdate"))
                {
                    SetValues(ctx, cmd);
                    // Added after SetValues because the update, unlike insert, identifies the row
                    // by an input @p_VendorID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.VendorUpdate, this);
                    this.ReadProperty(CategoryListProperty).Update(this.ReadProperty(VendorIDProperty));
                    this.ReadProperty(DiversityCodeListProperty).Update(this.ReadProperty(VendorIDProperty));
                    // The saved vendor is read back after the child lists are written so that a
                    // second save of this same instance passes CheckConcurrency instead of clashing
                    // with its own earlier write.
                    DataPortal_Fetch(ReadProperty(VendorIDProperty));
                }
            }
        }

        /// <summary>
        /// Deletes by this object's current ID through DataPortal_Delete, which runs the same
        /// concurrency check.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
	    protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(VendorIDProperty));
	    }

        /// <summary>
        /// Order matters: the concurrency check and the reference count both run before the delete
        /// command, so a stale or still-referenced vendor is never removed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
	    private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                // Any row elsewhere that references this VendorID blocks the delete. For example,
                // a count of 3 throws the foreign key error, and only a count of 0 goes on to the
                // delete.
                if (ForeignKeyInfoList.GetForeignKeyCount("VendorID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.VendorDelete, this);
                }
            }
        }

        /// <summary>
        /// Loads the stored vendor again through the internal constructor, which runs the same
        /// Fetch and checksum as this instance did. For example, if this instance holds 1234 and
        /// another save has changed the row so the fresh copy gives 5678, the method throws; if
        /// both give 1234, it returns and the save goes on.
        /// </summary>
        private void CheckConcurrency(int vendorID)
        {
            Vendor original = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorIdentificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            original = new Vendor(rdr);
                    }
                }

            // No row for the ID, for example because the vendor was deleted since it was loaded,
            // is reported as a missing entity rather than a concurrency conflict.
            if (object.Equals(original, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Vendor"), this);

            if (!ReadProperty(Crc32Property).Equals(original.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Vendor"), this);
        }

        /// <summary>
        /// Throws when vendor.VendorIsExists returns any scalar for this code and name.
        /// ExecuteScalar gives null when there is no row, while a row whose first column is NULL
        /// gives DBNull, which also counts as existing here.
        /// </summary>
        private void CheckInsert(string vendorCode, string vendorName)
        {
            bool exists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorIsExists"))
                {
	                cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCode", vendorCode));
	                cmd.Parameters.Add(ctx.CreateParameter("@p_VendorName", vendorName));
                    exists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// If Function.GetChangeState reports no change between the originals and the current code
        /// and name, the duplicate check is skipped. Otherwise both current values go to
        /// CheckInsert. For example, code A1 unchanged with name X changed to Y calls
        /// VendorIsExists with A1 and Y.
        /// </summary>
        private void CheckUpdate(string vendorCode, string vendorName)
        {
	        if (Function.GetChangeState(this.ReadProperty(OriginalVendorCodeProperty), vendorCode,
		        this.ReadProperty(OriginalVendorNameProperty), vendorName).Equals(ChangeState.NoChange))
		        return;
	        CheckInsert(vendorCode, vendorName);
        }

        #endregion
    }
}

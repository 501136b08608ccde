/*
 * Holds one acquisition planning record as an editable CSLA business object and moves it to and
 * from the database through stored procedures. The static factories check the caller's permission
 * and then call the CSLA data portal, which runs the DataPortal_ methods further down; Save
 * repeats the permission check for the kind of save about to run. Fetch fills every field from a
 * reader and records a checksum plus the original number and organization. Insert, update and
 * delete check against that state before writing, and insert and update then reload the row so the
 * next save starts from what is stored.
 */
using System;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AcquisitionPlanning business object (CSLA).
    /// </summary>
    [Serializable]
    public class AcquisitionPlanning : BusinessBase<AcquisitionPlanning>
    {
        #region Business Methods

        /// <summary>
        ///  Defines the AcquisitionPlanning business object properties, 
        ///  used for setting CanRead/CanWrite permissions and to make it 
        ///  available to the databinder via strong typing.
        /// </summary>
        private static readonly PropertyInfo<int> AcquisitionIDProperty = RegisterProperty<int>(typeof(AcquisitionPlanning), new PropertyInfo<int>("AcquisitionID", "Acquisition ID"));
        /// <summary>
        /// These fields are kept in the CSLA field manager rather than in private fields; Fetch
        /// loads each one through LoadProperty, and the checksum taken at the end of Fetch covers
        /// that whole field manager.
        /// </summary>
        private static readonly PropertyInfo<string> AcquisitionNumberProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("AcquisitionNumber", "Acquisition Number"));
        private static readonly PropertyInfo<string> AcquisitionOrganizationProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("AcquisitionOrganization", "Acquisition Organization"));
        private static readonly PropertyInfo<string> AcquisitionDepartmentProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("AcquisitionDepartment", "Acquisition Department"));
        private static readonly PropertyInfo<int?> AcquisitionStatusIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanning), new PropertyInfo<int?>("AcquisitionStatusID", "Acquisition Status ID"));
        private static readonly PropertyInfo<int?> PurchaseTypeIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanning), new PropertyInfo<int?>("PurchaseTypeID", "Purchase Type ID"));
        private static readonly PropertyInfo<string> BidNumberProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("BidNumber", "Bid Number"));
        private static readonly PropertyInfo<decimal?> QtyProperty = RegisterProperty<decimal?>(typeof(AcquisitionPlanning), new PropertyInfo<decimal?>("Qty", "Quantity"));
        private static readonly PropertyInfo<short?> YearProperty = RegisterProperty<short?>(typeof(AcquisitionPlanning), new PropertyInfo<short?>("Year", "Year"));
        private static readonly PropertyInfo<int?> ModelIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanning), new PropertyInfo<int?>("ModelID", "Model ID"));
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanning), new PropertyInfo<int?>("PurchaseOrderID", "Purchase Order ID"));
        private static readonly PropertyInfo<DateTime?> AssetsReceivedDateProperty = RegisterProperty<DateTime?>(typeof(AcquisitionPlanning), new PropertyInfo<DateTime?>("AssetsReceivedDate", "Assets Received Date"));
        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("Comment", "Comment"));
        /// <summary>
        /// The description, make, model, vendor code and name, purchase order number and purchase
        /// type text fields are filled by Fetch from the same row but are never passed to
        /// SetValues, so anything set on them is not written and is replaced by the reload after
        /// each save.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        private static readonly PropertyInfo<string> AcquisitionStatusDescProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("AcquisitionStatusDesc", "Acquisition Status Description"));
        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("Model", "Model"));
        private static readonly PropertyInfo<int?> MakeIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanning), new PropertyInfo<int?>("MakeID", "Make ID"));
        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("Make", "Make"));
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("PurchaseOrderNumber", "Purchase Order Number"));
        private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanning), new PropertyInfo<int?>("VendorID", "Vendor ID"));
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<string> PurchaseTypeDescProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("PurchaseTypeDesc", "Purchase Type Description"));
        private static readonly PropertyInfo<string> YearMakeModelProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("YearMakeModel", "Year Make Model"));
        private static readonly PropertyInfo<string> OrganizationDepartmentProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("OrganizationDepartment", "Organization Department"));
        /// <summary>
        /// The two Original fields keep the number and organization as last loaded or saved;
        /// CheckUpdate compares the current pair against them to decide whether the duplicate
        /// lookup has to run, and only LoadProperty ever sets them.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalAcquisitionNumberProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("OriginalAcquisitionNumber", "Original Acquisition Number"));
        private static readonly PropertyInfo<string> OriginalAcquisitionOrganizationProperty = RegisterProperty<string>(typeof(AcquisitionPlanning), new PropertyInfo<string>("OriginalAcquisitionOrganization", "Original Acquisition Organization"));
        /// <summary>
        /// Crc32 is loaded only at the end of Fetch, so it keeps the checksum of the row as last
        /// read even after the object is edited; CheckConcurrency compares it with the checksum of
        /// a fresh read before any update or delete.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AcquisitionPlanning), new PropertyInfo<UInt32>("Crc32", "Checksum"));

        /// <summary>
        /// The child list of email notifications is created empty in DataPortal_Create or read from
        /// the second result set in Fetch, and its Update is called with the parent key during
        /// every insert, update and delete.
        /// </summary>
        private static readonly PropertyInfo<AcquisitionEmailNotificationList> AcquisitionEmailNotificationListProperty = RegisterProperty(new PropertyInfo<AcquisitionEmailNotificationList>("AcquisitionEmailNotificationList", "Acquisition Email Notification List"));

        /// <summary>
        /// Gets the AcquisitionID.
        /// </summary>
        public int AcquisitionID
        {
            // Read-only to callers: the key is set only by Fetch or from the insert's output
            // parameter, so it is 0 on an object that has not been saved yet.
            get
            {
                return GetProperty(AcquisitionIDProperty);
            }
        }

        /// <summary>
        /// Gets and sets the Acquisition Number.
        /// </summary>
        public string AcquisitionNumber
        {
            get
            {
                return GetProperty(AcquisitionNumberProperty);
            }
            // SetProperty marks the object dirty and runs its rules; whether the new number
            // clashes with an existing record is checked only on save, in CheckInsert or
            // CheckUpdate.
            set
            {
                SetProperty(AcquisitionNumberProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Acquisition Organization.
        /// </summary>
        public string AcquisitionOrganization
        {
            get
            {
                return GetProperty(AcquisitionOrganizationProperty);
            }
            // Together with AcquisitionNumber this forms the pair that the duplicate lookup uses,
            // so changing either one makes the next update run that lookup.
            set
            {
                SetProperty(AcquisitionOrganizationProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Acquisition Department.
        /// </summary>
        public string AcquisitionDepartment
        {
            get
            {
                return GetProperty(AcquisitionDepartmentProperty);
            }
            // SetValues sends an empty department as null; no other string field gets that
            // conversion before it is sent.
            set
            {
                SetProperty(AcquisitionDepartmentProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Acquisition Status ID.
        /// </summary>
        public int? AcquisitionStatusID
        {
            get
            {
                return GetProperty(AcquisitionStatusIDProperty);
            }
            set
            {
                SetProperty(AcquisitionStatusIDProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Purchase Type ID.
        /// </summary>
        public int? PurchaseTypeID
        {
            get
            {
                return GetProperty(PurchaseTypeIDProperty);
            }
            set
            {
                SetProperty(PurchaseTypeIDProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Bid Number.
        /// </summary>
        public string BidNumber
        {
            get
            {
                return GetProperty(BidNumberProperty);
            }
            set
            {
                SetProperty(BidNumberProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Quantity.
        /// </summary>
        public decimal? Qty
        {
            get
            {
                return GetProperty(QtyProperty);
            }
            set
            {
                SetProperty(QtyProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Year.
        /// </summary>
        public short? Year
        {
            get
            {
                return GetProperty(YearProperty);
            }
            // Any value can be set here; the range is enforced only when saving, by
            // Function.CheckYearRange at the start of insert and update.
            set
            {
                SetProperty(YearProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Model ID.
        /// </summary>
        public int? ModelID
        {
            get
            {
                return GetProperty(ModelIDProperty);
            }
            set
            {
                SetProperty(ModelIDProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Purchase Order ID.
        /// </summary>
        public int? PurchaseOrderID
        {
            get
            {
                return GetProperty(PurchaseOrderIDProperty);
            }
            set
            {
                SetProperty(PurchaseOrderIDProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Assets Received Date.
        /// </summary>
        public DateTime? AssetsReceivedDate
        {
            get
            {
                // Reads pass the stored value through ToLocalTime and the setter stores the result
                // of ToUtc, so the field, and what SetValues sends, hold the converted form rather
                // than the value the caller gave.
                return GetProperty(AssetsReceivedDateProperty).ToLocalTime();
            }
            set
            {
                SetProperty(AssetsReceivedDateProperty, value.ToUtc());
            }
        }

        /// <summary>
        /// Gets and sets the Comment.
        /// </summary>
        public string Comment
        {
            get
            {
                return GetProperty(CommentProperty);
            }
            set
            {
                SetProperty(CommentProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Organization Description.
        /// </summary>
        public string OrganizationDesc
        {
            get
            {
                return GetProperty(OrganizationDescProperty);
            }
            set
            {
                SetProperty(OrganizationDescProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Department Description.
        /// </summary>
        public string DepartmentDesc
        {
            get
            {
                return GetProperty(DepartmentDescProperty);
            }
            set
            {
                SetProperty(DepartmentDescProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Acquisition Status Description.
        /// </summary>
        public string AcquisitionStatusDesc
        {
            get
            {
                return GetProperty(AcquisitionStatusDescProperty);
            }
            set
            {
                SetProperty(AcquisitionStatusDescProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Model.
        /// </summary>
        public string Model
        {
            get
            {
                return GetProperty(ModelProperty);
            }
            set
            {
                SetProperty(ModelProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Make ID.
        /// </summary>
        public int? MakeID
        {
            get
            {
                return GetProperty(MakeIDProperty);
            }
            set
            {
                SetProperty(MakeIDProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Make.
        /// </summary>
        public string Make
        {
            get
            {
                return GetProperty(MakeProperty);
            }
            set
            {
                SetProperty(MakeProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Purchase Order Number.
        /// </summary>
        public string PurchaseOrderNumber
        {
            get
            {
                return GetProperty(PurchaseOrderNumberProperty);
            }
            set
            {
                SetProperty(PurchaseOrderNumberProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Vendor ID.
        /// </summary>
        public int? VendorID
        {
            get
            {
                return GetProperty(VendorIDProperty);
            }
            set
            {
                SetProperty(VendorIDProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Vendor Code.
        /// </summary>
        public string VendorCode
        {
            get
            {
                return GetProperty(VendorCodeProperty);
            }
            set
            {
                SetProperty(VendorCodeProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Vendor Name.
        /// </summary>
        public string VendorName
        {
            get
            {
                return GetProperty(VendorNameProperty);
            }
            set
            {
                SetProperty(VendorNameProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Purchase Type Description.
        /// </summary>
        public string PurchaseTypeDesc
        {
            get
            {
                return GetProperty(PurchaseTypeDescProperty);
            }
            set
            {
                SetProperty(PurchaseTypeDescProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Year Make Model.
        /// </summary>
        public string YearMakeModel
        {
            get
            {
                return GetProperty(YearMakeModelProperty);
            }
            set
            {
                SetProperty(YearMakeModelProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the Organization Department.
        /// </summary>
        public string OrganizationDepartment
        {
            get
            {
                return GetProperty(OrganizationDepartmentProperty);
            }
            set
            {
                SetProperty(OrganizationDepartmentProperty, value);
            }
        }

        /// <summary>
        /// Gets the Original Acquisition Number.
        /// </summary>
        public string OriginalAcquisitionNumber
        {
            get
            {
                return GetProperty(OriginalAcquisitionNumberProperty);
            }
        }

        /// <summary>
        /// Gets the Original Acquisition Organization.
        /// </summary>
        public string OriginalAcquisitionOrganization
        {
            get
            {
                return GetProperty(OriginalAcquisitionOrganizationProperty);
            }
        }

        /// <summary>
        /// Gets the Checksum.
        /// </summary>
        public System.UInt32 Crc32
        {
            // Exposed for reading only; the value changes only when Fetch runs again.
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        /// <summary>
        /// Gets the Acquisition Email Notification List.
        /// </summary>
        public AcquisitionEmailNotificationList AcquisitionEmailNotificationList
        {
            get
            {
                // Callers get the list to change its contents; the reference itself is replaced
                // only by Create or Fetch.
                return GetProperty(AcquisitionEmailNotificationListProperty);
            }
        }

        /// <summary>
        /// Default Constructor.
        /// </summary>
        /// <returns>AcquisitionPlanning</returns>
        private AcquisitionPlanning()
        { /* require use of factory method */ }

        /// <summary>
        /// AcquisitionPlanning Constructor.
        /// </summary>
        /// <param name="rdr">NullableDataReader</param>
        internal AcquisitionPlanning(NullableDataReader rdr)
        {
            // Objects built from a reader already exist in the database, so MarkOld takes the
            // object out of the new state before loading; CheckConcurrency builds its comparison
            // copy through this constructor.
            MarkOld();
            // The reader must already be on a row; Fetch also moves it on to the next result set
            // for the notification list.
            Fetch(rdr);
        }

        /// <summary>
        /// Returns the Object identity.
        /// </summary>
        /// <returns>Object</returns>
        protected override object GetIdValue()
        {
            // CSLA uses this value as the object's identity; it reads the field directly, and it
            // stays 0 until an insert assigns the key.
            return ReadProperty<int>(AcquisitionIDProperty);
        }

        #endregion Business Methods

        #region Permissions

        /// <summary>
        /// Determine if the current user has permission to create a(n) 
        /// <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object.
        /// </summary>
        /// <returns>True if the user has permission to create an object; otherwise, False.</returns>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AcquisitionPlanningAdd);
        }

        /// <summary> 
        /// Determine if the current user has permission to retrieve a(n) 
        /// <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object.
        /// </summary>
        /// <returns>True if the user has permission to retrieve an object; otherwise, False.</returns>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetAcquisitionPlanningView);
        }

        /// <summary>
        /// Determine if the current user has permission to delete a(n) 
        /// <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object.
        /// </summary>
        /// <returns>True if the user has permission to delete an object; otherwise, False.</returns>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetAcquisitionPlanningDelete);
        }

        /// <summary>
        /// Determine if the current user has permission to edit a(n) 
        /// <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object.
        /// </summary>
        /// <returns>True if the user has permission to edit an object; otherwise, False.</returns>
        public static bool CanEditObject()
        {
            // Editing checks the same permission as adding, so any user allowed to add is also
            // allowed to update, and the update branch of Save relies on this.
            return AssetPermission.Check(AssetPerm.AcquisitionPlanningAdd);
        }

        #endregion Permissions

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object.
        /// </summary>
        /// <returns>A <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object.</returns>
        public static AcquisitionPlanning NewAcquisitionPlanning()
        {
            // The check runs before the data portal is reached, so a caller without add permission
            // never gets a new object.
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AcquisitionPlanning"));
            }

            // DataPortal_Create is marked RunLocal, so this runs in the caller's process and only
            // builds the empty notification list and runs the rules; nothing is read from the
            // database.
            return DataPortal.Create<AcquisitionPlanning>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object, based on given parameters.
        /// </summary>
        /// <param name="acquisitionID">The AcquisitionID parameter of the AcquisitionPlanning to fetch.</param>
        /// <returns>A reference to the fetched <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object.</returns>
        public static AcquisitionPlanning Get(int acquisitionID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AcquisitionPlanning"));
            }

            // The int key is routed to DataPortal_Fetch(int), which throws when no row matches.
            return DataPortal.Fetch<AcquisitionPlanning>(acquisitionID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object, based on given parameters. DO NOT USE, INVOKE THE SELF DELETE INSTEAD.
        /// </summary>
        /// <param name="acquisitionID">The AcquisitionID of the AcquisitionPlanning to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int acquisitionID)
        {
            // The Obsolete attribute with its error flag set makes every call to this method a
            // compile error; deletion instead goes through marking the object deleted and calling
            // Save, which reaches DataPortal_DeleteSelf.
            if (!CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AcquisitionPlanning"));
            }

            DataPortal.Delete<AcquisitionPlanning>(new SingleCriteria<AcquisitionPlanning, int>(acquisitionID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object.
        /// </summary>
        /// <returns>A reference to the saved <see cref="FASTER.Business.Asset.AcquisitionPlanning"/> object.</returns>
        public new AcquisitionPlanning Save()
        {
            // The checks run in this order so that each state asks for exactly one permission: a
            // deleted object, whether new or not, needs only delete permission, a new one needs
            // add, and anything else needs edit. An object that is both new and deleted therefore
            // passes with delete permission alone.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AcquisitionPlanning"));
            }
            else if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AcquisitionPlanning"));
            }
            else if (!IsDeleted && !IsNew && !CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AcquisitionPlanning"));
            }

            // base.Save runs the CSLA save, which picks insert, update or delete-self from the
            // same IsNew and IsDeleted flags tested above; callers should keep the object it
            // returns.
            return base.Save();
        }
        #endregion Factory Methods

        #region Data Access

        /// <summary>
        /// Called on CSLA framework DataPortal_Create.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // A new object gets an empty notification list so that DataPortal_Insert can call
            // Update on it without finding the property unset.
            LoadProperty(AcquisitionEmailNotificationListProperty, AcquisitionEmailNotificationList.NewAcquisitionEmaiNotificationList());
            // Runs the validation rules on the fresh object, so its valid state reflects the empty
            // fields from the start.
            CheckObjectRules();
        }

        /// <summary>
        /// Called on CSLA framework DataPortal_Fetch.
        /// </summary>
        /// <param name="criteria">The DataPortal criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Used by Get through the data portal and again by insert and update to reload the row
            // just written.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AcquisitionPlanningGet"))
                {
                    // Only the key is sent; the same procedure also serves CheckConcurrency.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; when the procedure returns none the key does
                        // not exist and the fetch fails with an exception instead of leaving an
                        // empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AcquisitionPlanningInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches data from the database into the current instance.
        /// </summary>
        /// <param name="rdr">The rdr.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Column names must match what faster.AcquisitionPlanningGet returns; the key, number
            // and organization use non-nullable reads, while every other column may be null.
            LoadProperty(AcquisitionIDProperty, rdr.GetInt32("AcquisitionID"));
            LoadProperty(AcquisitionNumberProperty, rdr.GetString("AcquisitionNumber"));
            LoadProperty(AcquisitionOrganizationProperty, rdr.GetString("AcquisitionOrganization"));
            LoadProperty(AcquisitionDepartmentProperty, rdr.GetNullableString("AcquisitionDepartment"));
            LoadProperty(AcquisitionStatusIDProperty, rdr.GetNullableInt32("AcquisitionStatusID"));
            LoadProperty(PurchaseTypeIDProperty, rdr.GetNullableInt32("PurchaseTypeID"));
            LoadProperty(BidNumberProperty, rdr.GetNullableString("BidNumber"));
            LoadProperty(QtyProperty, rdr.GetNullableDecimal("Qty"));
            LoadProperty(YearProperty, rdr.GetNullableInt16("Year"));
            LoadProperty(ModelIDProperty, rdr.GetNullableInt32("ModelID"));
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            // The date is loaded as the reader returns it, without passing through ToUtc, and the
            // getter still applies ToLocalTime on top of it.
            LoadProperty(AssetsReceivedDateProperty, rdr.GetNullableDateTime("AssetsReceivedDate"));
            LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
            LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
            LoadProperty(DepartmentDescProperty, rdr.GetNullableString("DepartmentDesc"));
            LoadProperty(AcquisitionStatusDescProperty, rdr.GetNullableString("AcquisitionStatusDesc"));
            LoadProperty(ModelProperty, rdr.GetNullableString("Model"));
            LoadProperty(MakeIDProperty, rdr.GetNullableInt32("MakeID"));
            LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
            LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
            LoadProperty(VendorIDProperty, rdr.GetNullableInt32("VendorID"));
            LoadProperty(VendorCodeProperty, rdr.GetNullableString("VendorCode"));
            LoadProperty(VendorNameProperty, rdr.GetNullableString("VendorName"));
            LoadProperty(PurchaseTypeDescProperty, rdr.GetNullableString("PurchaseTypeDesc"));
            // The originals are copied from the values just loaded, so a freshly read object shows
            // no change to number or organization.
            LoadProperty(OriginalAcquisitionNumberProperty, ReadProperty(AcquisitionNumberProperty));
            LoadProperty(OriginalAcquisitionOrganizationProperty, ReadProperty(AcquisitionOrganizationProperty));


            // The procedure returns the notification rows as a second result set; NextResult moves
            // the reader there before the child list reads it, so Fetch must start while the
            // reader is still on the first set.
            rdr.NextResult();
            LoadProperty(AcquisitionEmailNotificationListProperty, AcquisitionEmailNotificationList.GetAcquisitionEmailNotificationList(rdr));
            // The checksum is taken last, after the child list is loaded; CheckConcurrency builds
            // its copy through this same method, so the two checksums are computed the same way
            // from the same kind of read.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Called on CSLA framework DataPortal_Insert.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The TransactionScope attribute wraps the whole method, so the parent insert and the
            // notification-list update commit together, and a throw from any step leaves neither
            // committed.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Validation runs before any write: the year range first, then the lookup for an
                // existing record with the same number and organization.
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                CheckInsert(ReadProperty(AcquisitionNumberProperty), ReadProperty(AcquisitionOrganizationProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AcquisitionPlanningInsert"))
                {
                    // SetValues adds the parameters shared with update; only the key differs, and
                    // here it is an output parameter that the procedure fills.
                    SetValues(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AcquisitionID", System.Data.DbType.Int32));

                    // The affected row count from the insert goes to CheckRowsAffected together
                    // with the resource text naming this failure.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AcquisitionPlanningNew, this);

                    // The new key is read from the output parameter after execution, and this must
                    // happen before the child update, which is given that key.
                    LoadProperty(AcquisitionIDProperty, (int)cmd.Parameters["@p_AcquisitionID"].Value);
                    ReadProperty(AcquisitionEmailNotificationListProperty).Update(ReadProperty(AcquisitionIDProperty));
                    // The originals are reset to the values just saved, so a following update
                    // compares against them.
                    LoadProperty(OriginalAcquisitionNumberProperty, ReadProperty(AcquisitionNumberProperty));
                    LoadProperty(OriginalAcquisitionOrganizationProperty, ReadProperty(AcquisitionOrganizationProperty));
                    // The saved row is read back, refreshing the descriptions and the checksum, so
                    // that a later update or delete through this same instance matches the stored
                    // row and passes CheckConcurrency.
                    DataPortal_Fetch(ReadProperty(AcquisitionIDProperty));
                }
            }
        }

        /// <summary>
        /// Called on CSLA framework DataPortal_Update.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Wrapped in a transaction scope like insert, so the parent update and the
            // notification-list update succeed or fail together.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                // Concurrency is checked before the duplicate lookup, so a row changed or removed
                // by someone else fails with that error first.
                CheckConcurrency(ReadProperty(AcquisitionIDProperty));
                CheckUpdate(ReadProperty(AcquisitionNumberProperty), ReadProperty(AcquisitionOrganizationProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AcquisitionPlanningUpdate"))
                {
                    SetValues(ctx, cmd);

                    // The key goes in as an input parameter and selects the row to change.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionID", ReadProperty(AcquisitionIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AcquisitionPlanningUpdate, this);

                    // The notification list is written after the parent row, using the existing
                    // key.
                    ReadProperty(AcquisitionEmailNotificationListProperty).Update(ReadProperty(AcquisitionIDProperty));
                    LoadProperty(OriginalAcquisitionNumberProperty, ReadProperty(AcquisitionNumberProperty));
                    LoadProperty(OriginalAcquisitionOrganizationProperty, ReadProperty(AcquisitionOrganizationProperty));
                    // The row is read back and the checksum refreshed for the same reason as on
                    // insert: the next save through this instance compares against it.
                    DataPortal_Fetch(ReadProperty(AcquisitionIDProperty));
                }
            }
        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="ctx">The ZennotiaConnectionManager Instance</param>
        /// <param name="cmd">The CommandWrapper instance</param>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Shared by insert and update, so the parameter names must suit both procedures; each
            // caller adds the AcquisitionID parameter itself.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionNumber", ReadProperty(AcquisitionNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionOrganization", ReadProperty(AcquisitionOrganizationProperty)));
            // An empty department is sent as null: "" becomes null, while "D1" stays "D1".
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionDepartment", string.IsNullOrEmpty(ReadProperty(AcquisitionDepartmentProperty)) ? null : ReadProperty(AcquisitionDepartmentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatusID", ReadProperty(AcquisitionStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseTypeID", ReadProperty(PurchaseTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BidNumber", ReadProperty(BidNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty(QtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", ReadProperty(YearProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", ReadProperty(MakeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", ReadProperty(ModelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", ReadProperty(PurchaseOrderIDProperty)));
            // The field holds the value produced by ToUtc in the setter, so this sends that form
            // rather than what the getter returns.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetsReceivedDate", ReadProperty(AssetsReceivedDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", ReadProperty(CommentProperty)));
            // ContextInfo carries the signed-in user's name, read from the CSLA application
            // context at the moment of saving.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
        }

        /// <summary>
        /// Called on CSLA framework DataPortal_DeleteSelf.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Reached from Save on an object marked deleted; it passes the instance's own key, so
            // the criteria and the loaded key match.
            DataPortal_Delete(ReadProperty(AcquisitionIDProperty));
        }

        /// <summary>
        /// Called on CSLA framework DataPortal_Delete.
        /// </summary>
        /// <param name="criteria">The DataPortal criteria.</param>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked first, so a row that changed since this object read it is
                // not deleted.
                CheckConcurrency(criteria);

                // The notification list is updated with the instance's key before the foreign key
                // check; this runs inside the same transaction scope, so a throw from the check
                // leaves the change uncommitted.
                ReadProperty(AcquisitionEmailNotificationListProperty).Update(ReadProperty(AcquisitionIDProperty));

                //Check for Foreign Keys before attempting to remove object.
                if (ForeignKeyInfoList.GetForeignKeyCount("AcquisitionID", criteria) > 0)
                {
                    // Any row elsewhere that refers to this AcquisitionID blocks the delete: a
                    // count of 1 or more throws before the delete procedure runs.
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AcquisitionPlanningDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionID", criteria));
                    // The delete also sends the user's name as ContextInfo, the same way SetValues
                    // does for writes.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AcquisitionPlanningDelete, this);
                }
            }
        }

        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        /// <param name="acquisitionID">The acquisitionID.</param>
        private void CheckConcurrency(int acquisitionID)
        {
            // Stays null when the procedure returns no row, which the check below treats as a
            // record that no longer exists.
            AcquisitionPlanning tempObject = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AcquisitionPlanningGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionID", acquisitionID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            // Built through the reader constructor, so it runs the same Fetch as
                            // this object did and ends with its own checksum.
                            tempObject = new AcquisitionPlanning(rdr);
                        }
                    }
                }
            }
            // A missing row is reported separately from a changed one, so the caller can tell a
            // deleted record from a concurrent edit.
            if (object.Equals(tempObject, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AcquisitionPlanning"), this);
            }

            // Compares the checksum kept from the last read with the fresh one: if another user
            // saved the row in between, this object still holds the old value, the two differ and
            // the save or delete stops here.
            if (ReadProperty(Crc32Property).Equals(tempObject.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AcquisitionPlanning"), this);
            }
        }

        /// <summary>
        /// Checks the insert this instance.
        /// </summary>
        /// <param name="acquisitionNumber"> Acquisition Number.</param>
        /// <param name="acquisitionOrganization">The acquisition organization.</param>
        /// <returns>void.</returns>
        private void CheckInsert(string acquisitionNumber, string acquisitionOrganization)
        {

            bool isExists = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AcquisitionPlanningIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionNumber", acquisitionNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionOrganization", acquisitionOrganization));
                    // ExecuteScalar gives null when the procedure returns no rows; any other
                    // result, including a database null in the first column, counts as an existing
                    // record.
                    isExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (isExists)
            {
                // The exception stops the insert or update before its stored procedure is run.
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks the update of this instance.
        /// </summary>
        /// <param name="acquisitionNumber"> Acquisition Number.</param>
        /// <param name="acquisitionOrganization">The acquisition organization.</param>
        /// <returns>void.</returns>        
        private void CheckUpdate(string acquisitionNumber, string acquisitionOrganization)
        {
            // ChangeState.None for the two original/current pairs means number and organization
            // are unchanged since the last read, so the lookup is skipped; editing only Comment
            // saves without it, while changing the number from A1 to A2 checks whether A2 already
            // exists in that organization.
            if (Function.GetChangeState(ReadProperty(OriginalAcquisitionNumberProperty), acquisitionNumber,
                ReadProperty(OriginalAcquisitionOrganizationProperty), acquisitionOrganization).Equals(ChangeState.None))
            {
                return;
            }

            // Otherwise the same lookup as on insert runs for the new pair and throws if a record
            // already uses it.
            CheckInsert(acquisitionNumber, acquisitionOrganization);
        }
        #endregion Data Access
    }
}

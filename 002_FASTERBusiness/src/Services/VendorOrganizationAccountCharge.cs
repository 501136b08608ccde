/*
 * Holds the organization and account charge type for a vendor security ID as a CSLA child object.
 * It is created either through the child data portal or through the internal reader constructor,
 * which loads an existing row. Insert and update take the parent VendorSecurity and send its
 * VendorSecurityID, together with the Organization and AccountChargeTypeID values, to stored
 * procedures. Insert calls CheckInsert on the current ID first, and both writes refresh the Crc32
 * checksum afterwards.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Services
{
    [Serializable]
    public class VendorOrganizationAccountCharge : BusinessBase<VendorOrganizationAccountCharge>
    {
        #region Constructors
        private VendorOrganizationAccountCharge()
        {
        }

        /// <summary>
        /// Builds an existing child from the reader's current row.
        /// VendorOrganizationAccountChargeList uses it for each fetched row, and CheckConcurrency
        /// uses it for the stored copy.
        /// </summary>
        internal VendorOrganizationAccountCharge(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Methods
        #region Authorization

        /// <summary>
        /// This and the two methods below always return true, so the checks in Get and Save never
        /// throw as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        public static VendorOrganizationAccountCharge NewVendorOrganizationAccountCharge()
        {
            // Goes through the child data portal, which runs Child_Create below.
            return DataPortal.CreateChild<VendorOrganizationAccountCharge>();
        }

        internal static VendorOrganizationAccountCharge NewVendorOrganizationAccountCharge(NullableDataReader rdr)
        {
            // Passes the reader to the child data portal as the create criteria.
            return DataPortal.CreateChild<VendorOrganizationAccountCharge>(rdr);
        }

        /// <summary>
        /// The vendor security ID is passed to the data portal as the fetch criteria.
        /// </summary>
        public static VendorOrganizationAccountCharge Get(int vendorSecurityID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(System.String.Format(ExceptionResources.ObjectViewNotAllowed, "VendorOrganizationAccountCharge"));

            return DataPortal.Fetch<VendorOrganizationAccountCharge>(vendorSecurityID);
        }

        public VendorOrganizationAccountCharge Save()
        {
            // A new object needs add permission, and every object also needs edit permission.
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(System.String.Format(ExceptionResources.ObjectAddNotAllowed, "VendorOrganizationAccountCharge"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(System.String.Format(ExceptionResources.ObjectUpdateNotAllowed, "VendorOrganizationAccountCharge"));

            return base.Save();
        }
        #endregion

        /// <summary>
        /// Sets the ID to 0 explicitly before the base child-create logic runs.
        /// </summary>
        protected override void Child_Create()
        {
            LoadProperty(VendorOrganizationAccountChargeIDProperty, 0);
            base.Child_Create();
        }
        /// <summary>
        /// Fetches by vendor security ID. Only the first matching row is loaded, and an empty
        /// result throws a DataPortalException with the VendorOrganizationAccountChargeGet message.
        /// </summary>
        private void Child_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }

                        throw new DataPortalException(ExceptionResources.VendorOrganizationAccountChargeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// LoadProperty stores the four columns without running rules or marking the object dirty.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorOrganizationAccountChargeIDProperty, dr.GetInt32("VendorOrganizationAccountChargeID"));
            LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
            LoadProperty(AccountChargeTypeIDProperty, dr.GetInt32("AccountChargeTypeID"));
        }

        /// <summary>
        /// Runs when the parent saves a new child. The VendorSecurityID parameter comes from the
        /// parent, not from this object's own VendorSecurityID property.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected void Child_Insert(VendorSecurity parent)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The insert is refused if a row already exists for the current ID, which is 0
                // after Child_Create.
                CheckInsert(ReadProperty(VendorOrganizationAccountChargeIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", parent.VendorSecurityID));

                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorOrganizationAccountChargeNew, this);
                    // The checksum is taken from the current field values after the write.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", ReadProperty(AccountChargeTypeIDProperty)));
        }

        /// <summary>
        /// The update procedure receives the parent's VendorSecurityID plus the two editable
        /// values. This object's own ID is not sent.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected void Child_Update(VendorSecurity parent)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", parent.VendorSecurityID));

                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorOrganizationAccountChargeUpdate, this);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Checks

        /// <summary>
        /// Re-reads the row by ID through the reader constructor. Throws EntityNotExist when no row
        /// is returned, and ConcurrencyException when the stored copy's Crc32 differs from this
        /// object's.
        /// </summary>
        private void CheckConcurrency(int vendorOrganizationAccountChargeID)
        {
            VendorOrganizationAccountCharge exist = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorOrganizationAccountChargeID", vendorOrganizationAccountChargeID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            exist = new VendorOrganizationAccountCharge(dr);
                        }
                    }
                }
                if (object.Equals(exist, null))
                {
                    throw new DataPortalException(System.String.Format(StringResources.EntityNotExist, "VendorOrganizationAccountCharge"), this);
                }

                if (ReadProperty( Crc32Property).Equals(exist.Crc32)
                    .Equals(false))
                {
                    throw new DataPortalException(System.String.Format(StringResources.ConcurrencyException, "VendorOrganizationAccountCharge"), this);
                }
            } //ctx
        }

        /// <summary>
        /// A non-null scalar result from the get procedure counts as an existing row, and the
        /// insert is then refused with EntityExist.
        /// </summary>
        private void CheckInsert(int vendorOrganizationAccountChargeID)
        {
            bool exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorOrganizationAccountChargeID", vendorOrganizationAccountChargeID));

                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            } //ctx

            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        #endregion

        #region Business Methods

        /// <summary>
        /// Maintain property values and status.
        /// </summary>

        private static PropertyInfo<int> VendorOrganizationAccountChargeIDProperty = RegisterProperty<int>(c => c.VendorOrganizationAccountChargeID);
        /// <summary>
        /// The key is read-only. Only Fetch or Child_Create sets it.
        /// </summary>
        public int VendorOrganizationAccountChargeID
        {
            get
            {
                return GetProperty(VendorOrganizationAccountChargeIDProperty); ;
            }
        }

        private static PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        public int VendorSecurityID
        {
            get
            {
                return GetProperty(VendorSecurityIDProperty);
            }
            set
            {
                // SetProperty runs the rules for this property and marks the object dirty, the
                // same as the other setters here.
                SetProperty(VendorSecurityIDProperty, value);
            }
        }

        private static PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get
            {
                return GetProperty(OrganizationProperty);
            }
            set
            {
                SetProperty(OrganizationProperty, value);
            }
        }

        private static PropertyInfo<int> AccountChargeTypeIDProperty = RegisterProperty<int>(c => c.AccountChargeTypeID);
        public int AccountChargeTypeID
        {
            get
            {
                return GetProperty(AccountChargeTypeIDProperty);
            }
            set
            {
                SetProperty(AccountChargeTypeIDProperty, value);
            }
        }

        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA's n-level undo, so cancelling an edit leaves
        /// it unchanged.
        /// </summary>
        [NotUndoable]
        private static PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }
        #endregion
    }
}

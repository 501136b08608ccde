using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Services
{
    /// <summary>
    /// VendorOrganizationAccountChargeInfo (read only object).<br/>
    /// This is a generated <see cref="VendorOrganizationAccountChargeInfo"/> business object.
    /// </summary>
    [Serializable()]
    public class VendorOrganizationAccountChargeInfo : ReadOnlyBase<VendorOrganizationAccountChargeInfo>
    {
        #region Business Properties
        /// <summary>
        /// Maintains metadata about <see cref="VendorOrganizationAccountChargeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorOrganizationAccountChargeIDProperty = RegisterProperty<int>(c => c.VendorOrganizationAccountChargeID);
        /// <summary>
        /// Gets the Vendor Organization Account Charge ID.
        /// </summary>
        /// <value>The Vendor Organization Account Charge ID.</value>
        public int VendorOrganizationAccountChargeID
        {
            // Loaded once by Fetch from the VendorOrganizationAccountChargeID column; there is no
            // setter, so the value stays as read for the life of the object.
            get { return GetProperty(VendorOrganizationAccountChargeIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorSecurityID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        /// <summary>
        /// Gets the  Vendor Security ID.
        /// </summary>
        /// <value>The Vendor Security ID</value>
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Organization"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        /// <summary>
        /// Gets the Organization Code
        /// </summary>
        /// <value>Account Charge Organization Code</value>
        public string Organization
        {
            // Holds the raw Organization column and also forms the bracketed part of
            // OrganizationEx, so both properties come from the same row value.
            get { return GetProperty(OrganizationProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OrganizationDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
        /// <summary>
        /// Gets the Organization Description
        /// </summary>
        /// <value>Account Charge Organization Description</value>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OrganizationEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
        /// <summary>
        /// Gets the Account Charge Organization External
        /// </summary>
        public string OrganizationEx
        {
            // Derived, not read from its own column. Fetch builds it as description followed by
            // the code in square brackets, for example "North Depot[ND01]".
            get { return GetProperty(OrganizationExProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AccountChargeTypeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AccountChargeTypeIDProperty = RegisterProperty<int>(c => c.AccountChargeTypeID);
        /// <summary>
        /// Gets the Account Charge Tyep ID.
        /// </summary>
        /// <value>Account Charge Tyep ID</value>
        public int AccountChargeTypeID
        {
            get { return GetProperty(AccountChargeTypeIDProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Private constructor.
        /// </summary>
        private VendorOrganizationAccountChargeInfo()
        { }

        /// <summary>
        /// Factory method. Loads a <see cref="VendorOrganizationAccountChargeInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal VendorOrganizationAccountChargeInfo(NullableDataReader dr)
        {
            // Used by VendorOrganizationAccountChargeInfoList for each row. The reader must
            // already be positioned on a row, because this constructor does not call Read itself.
            Fetch(dr);
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {

            // Always true, so the guard in each factory method never throws as written. The guard
            // only takes effect if this method is changed.
            return true;
        }
        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="vendorSecurityID">The vendor security ID.</param>
        /// <returns></returns>
        public static VendorOrganizationAccountChargeInfo GetInfo(int vendorSecurityID)
        {
            // Checked before any database work, so a refused caller never opens a connection.
            if (!VendorOrganizationAccountChargeInfo.CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorOrganizationAccountChargeInfo"));


            // The int argument makes the data portal route to DataPortal_Fetch(Int32). Passing
            // another type would select a different overload or fail.
            return DataPortal.Fetch<VendorOrganizationAccountChargeInfo>(vendorSecurityID);

        }
        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="vendorSecurityID">The vendor security ID.</param>
        /// <param name="organization">The organization.</param>
        /// <returns></returns>
        public static VendorOrganizationAccountChargeInfo GetInfo(int vendorSecurityID, string organization)
        {
            if (!VendorOrganizationAccountChargeInfo.CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorOrganizationAccountChargeInfo"));

            // Criteria wraps both values because the data portal passes a single criteria object.
            // Its type selects DataPortal_Fetch(Criteria) rather than the Int32 overload.
            var criteria = new Criteria(vendorSecurityID, organization);
            return DataPortal.Fetch<VendorOrganizationAccountChargeInfo>(criteria);
        }
        #endregion

        #region Root members
        /// <summary>
        /// Load a <see cref="VendorOrganizationAccountChargeInfo"/> object based on given Vendor Security ID .
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The same stored procedure serves this object, the list, and the existence check.
                // Only the parameters differ, so any change to its result columns affects all
                // three.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeGet"))
                {


                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. If the procedure returns several charges for
                        // the vendor, the rest are ignored here; use
                        // VendorOrganizationAccountChargeInfoList to get them all.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.VendorOrganizationAccountChargeInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Load a <see cref="VendorOrganizationAccountChargeInfo"/> object based on given Vendor Security ID and Organization .
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeGet"))
                {


                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", criteria.vendorSecurityID));
                    // The organization string is sent unchanged. A null value goes to the provider
                    // as-is; the Criteria default of an empty string applies only when the
                    // parameterless constructor is used.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", criteria.organization));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // As with the ID-only fetch, the first matching row wins and an empty
                        // result throws.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.VendorOrganizationAccountChargeInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Fetch Data from data reader
        /// </summary>
        /// <param name="dr">The dr.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Value properties
            LoadProperty(VendorOrganizationAccountChargeIDProperty, dr.GetInt32("VendorOrganizationAccountChargeID"));
            // The column names must match the procedure's result set exactly. A missing column
            // makes the reader throw, and nothing of the object is returned.
            LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
            LoadProperty(OrganizationDescProperty, dr.GetString("OrganizationDesc"));
            LoadProperty(AccountChargeTypeIDProperty, dr.GetInt32("AccountChargeTypeID"));
            // OrganizationDesc and Organization are read a second time here to build the display
            // form "Desc[Code]". This read must stay consistent with the two loads above.
            LoadProperty(OrganizationExProperty, string.Format("{0}[{1}]", dr.GetString("OrganizationDesc"), dr.GetString("Organization")));

        }

        /// <summary>
        /// Criteria for loading by vendor security ID and organization.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private int _vendorSecurityID;
            /// <summary>
            /// Defaults to an empty string so that a Criteria built with the parameterless
            /// constructor never carries a null organization.
            /// </summary>
            private string _organization = string.Empty;

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            public Criteria()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="vendorSecurityID">The vendor security ID.</param>
            /// <param name="organization">The organization.</param>
            public Criteria(int vendorSecurityID, string organization)
            {
                _vendorSecurityID = vendorSecurityID;
                _organization = organization;
            }

            /// <summary>
            /// Gets or sets the vendor security ID.
            /// </summary>
            /// <value>The vendor security ID.</value>
            public int vendorSecurityID
            {
                get { return _vendorSecurityID; }
                set { _vendorSecurityID = value; }
            }

            /// <summary>
            /// Gets or sets the organization.
            /// </summary>
            /// <value>The organization.</value>
            public string organization
            {
                get { return _organization; }
                set { _organization = value; }
            }
        }

        #region Vendor Organization Account Charge Is Exists

        /// <summary>
        /// Vendors the organization account charge is exists.
        /// </summary>
        /// <param name="vendorSecurityID">The vendor security ID.</param>
        /// <returns></returns>
        public static bool VendorOrganizationAccountChargeIsExists(int vendorSecurityID)
        {
            // Runs the command through the data portal and returns only its flag. No charge data
            // is loaded or returned.
            return DataPortal.Execute(new VendorOrganizationAccountChargeIsExistsCommand(vendorSecurityID)).IsExist;
        }

        #region VendorOrganizationAccountChargeIsExistsCommand
        /// <summary>
        /// The command is serializable because the data portal may send it across a boundary and
        /// back, carrying _isExist with it.
        /// </summary>
        [Serializable()]
        private class VendorOrganizationAccountChargeIsExistsCommand : CommandBase<VendorOrganizationAccountChargeIsExistsCommand>
        {

            #region IsExist
            /// <summary>
            /// Gets the is exist.
            /// </summary>
            /// <value>
            ///   <c>true</c> if this instance is exist; otherwise, <c>false</c>.
            /// </value>
            public bool IsExist
            {
                get { return _isExist; }
            }
            private bool _isExist;
            #endregion
            /// <summary>
            /// Initializes a new instance of the <see cref="VendorOrganizationAccountChargeIsExistsCommand"/> class.
            /// </summary>
            /// <param name="vendorSecurityID">The vendor security ID.</param>
            public VendorOrganizationAccountChargeIsExistsCommand(int vendorSecurityID)
            {
                // Starts false, so the result reads as "no charge" unless DataPortal_Execute finds
                // one.
                _isExist = false;
                _vendorSecurityID = vendorSecurityID;
            }
            readonly int _vendorSecurityID;
            /// <summary>
            /// Called when [execute].
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    // This reuses the fetch procedure rather than a dedicated existence query, so
                    // the check means "the procedure returned at least one row" for this vendor.
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", _vendorSecurityID));




                        // ExecuteScalar returns null when the result set has no rows. Any first
                        // row therefore gives true, whatever its first column holds.
                        _isExist = cmd.ExecuteScalar() != null;

                    }
                }
            }
        }
        #endregion
        #endregion

        #endregion
    }
}

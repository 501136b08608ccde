using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Services
{
    /// <summary>
    /// VendorSecurityInfo (read only object).<br/>
    /// This is a generated <see cref="VendorSecurityInfo"/> business object.
    /// </summary>
    [Serializable()]
    public class VendorSecurityInfo : ReadOnlyBase<VendorSecurityInfo>
    {
        #region Business Properties
        /// <summary>
        /// Maintains metadata about <see cref="VendorName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        /// <summary>
        /// Gets the Vendor Name.
        /// </summary>
        /// <value>The Vendor Name.</value>
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="UserName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> UserNameProperty = RegisterProperty<string>(c => c.UserName);
        /// <summary>
        /// Gets the User Name.
        /// </summary>
        /// <value>The User Name.</value>
        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorSecurityID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        /// <summary>
        /// Gets the Vendor Security ID.
        /// </summary>
        /// <value>The Vendor Security ID.</value>
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        /// <summary>
        /// Gets the Vendor ID.
        /// </summary>
        /// <value>The Vendor ID.</value>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorUserName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorUserNameProperty = RegisterProperty<string>(c => c.VendorUserName);
        /// <summary>
        /// Gets the  Vendor User Name.
        /// </summary>
        /// <value>The Vendor User Name.</value>
        public string VendorUserName
        {
            get { return GetProperty(VendorUserNameProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorPassword"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorPasswordProperty = RegisterProperty<string>(c => c.VendorPassword);
        /// <summary>
        /// Gets the Vendor Password.
        /// </summary>
        /// <value>The Vendor Password.</value>
        public string VendorPassword
        {
            get { return GetProperty(VendorPasswordProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="UserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        /// <summary>
        /// Gets the User ID.
        /// </summary>
        /// <value>The User ID.</value>
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorValidFrom"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> VendorValidFromProperty = RegisterProperty<DateTime?>(c => c.VendorValidFrom);
        /// <summary>
        /// Gets the Vendor valid from.
        /// </summary>
        /// <value>The Vendor valid from.</value>
        public DateTime? VendorValidFrom
        {
            // Stored as read from the database, then converted by Function.ToLocalTime on every
            // get. A null value stays null.
            get { return Function.ToLocalTime(GetProperty(VendorValidFromProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorValidTill"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> VendorValidTillProperty = RegisterProperty<DateTime?>(c => c.VendorValidTill);
        /// <summary>
        /// Gets the Vendor valid till.
        /// </summary>
        /// <value>The Vendor valid till.</value>
        public DateTime? VendorValidTill
        {
            // This is converted on each read, the same way as VendorValidFrom, so the stored value
            // and the returned value can differ by the local offset.
            get { return Function.ToLocalTime(GetProperty(VendorValidTillProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Gets the Is obsolete.
        /// </summary>
        /// <value>The Is obsolete.</value>
        public bool IsObsolete
        {
            // Loaded from IsObsolete without interpretation. This object does not itself block
            // access for obsolete accounts.
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MeterReadingAdd"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> MeterReadingAddProperty = RegisterProperty<bool>(c => c.MeterReadingAdd);
        /// <summary>
        /// Gets the Meter reading add.
        /// </summary>
        /// <value>The Meter reading add.</value>
        public bool MeterReadingAdd
        {
            // This flag and the ones below each come straight from a bit column of the same name.
            // Each marks one data feed allowed for the vendor account.
            get { return GetProperty(MeterReadingAddProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelTransactionAdd"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> FuelTransactionAddProperty = RegisterProperty<bool>(c => c.FuelTransactionAdd);
        /// <summary>
        /// Gets the FuelTransaction add.
        /// </summary>
        /// <value>The FuelTransaction add.</value>
        public bool FuelTransactionAdd
        {
            get { return GetProperty(FuelTransactionAddProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DiagnosticTroubleCodeAdd"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> DiagnosticTroubleCodeAddProperty = RegisterProperty<bool>(c => c.DiagnosticTroubleCodeAdd);
        /// <summary>
        /// Gets the DiagnosticTroubleCode add.
        /// </summary>
        /// <value>The DiagnosticTroubleCode add.</value>
        public bool DiagnosticTroubleCodeAdd
        {
            get { return GetProperty(DiagnosticTroubleCodeAddProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IdleHoursAdd"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IdleHoursAddProperty = RegisterProperty<bool>(c => c.IdleHoursAdd);
        /// <summary>
        /// Gets the Idle hours add.
        /// </summary>
        /// <value>The Idle hours add.</value>
        public bool IdleHoursAdd
        {
            get { return GetProperty(IdleHoursAddProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Accounting"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> AccountingProperty = RegisterProperty<bool>(c => c.Accounting);
        /// <summary>
        /// Gets the Accounting.
        /// </summary>
        public bool Accounting
        {
            get { return GetProperty(AccountingProperty); }
        }


        /// <summary>
        /// Maintains metadata about <see cref="Asset"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> AssetProperty = RegisterProperty<bool>(c => c.Asset);
        /// <summary>
        /// Gets the Asset.
        /// </summary>
        public bool Asset
        {
            get { return GetProperty(AssetProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Parts"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> PartsProperty = RegisterProperty<bool>(c => c.Parts);
        /// <summary>
        /// Gets the Parts.
        /// </summary>
        public bool Parts
        {
            get { return GetProperty(PartsProperty); }
        }


        #endregion

        #region Factory Methods
        /// <summary>
        /// Factory method. Private constructor.
        /// </summary>
        private VendorSecurityInfo()
        { }

        /// <summary>
        /// Factory method. Creates a <see cref="VendorSecurityInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal VendorSecurityInfo(NullableDataReader dr)
        {
            // Used by VendorSecurityInfoList for each row. The reader must already be on a row,
            // because no Read call happens here.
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

            // Always true, so the guards in the factory methods are currently no-ops.
            return true;
        }
        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="vendorSecurityID">The vendor security ID.</param>
        /// <returns></returns>
        public static VendorSecurityInfo GetInfo(int vendorSecurityID)
        {
            if (!VendorSecurityInfo.CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "vendorSecurityInfo"));


            // An int routes to the Int32 fetch, which looks up by vendor security ID. To look up
            // by vendor ID instead, use GetInfoByVendorID, which wraps the value in Criteria.
            return DataPortal.Fetch<VendorSecurityInfo>(vendorSecurityID);



        }
        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="vendorUserName">Name of the vendor user.</param>
        /// <returns></returns>
        public static VendorSecurityInfo GetInfo(string vendorUserName)
        {
            if (!VendorSecurityInfo.CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "vendorSecurityInfo"));


            // A string argument routes to DataPortal_Fetch(string), which sends it as
            // @p_VendorUserName.
            return DataPortal.Fetch<VendorSecurityInfo>(vendorUserName);



        }
        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="vendorID">The vendor ID.</param>
        /// <returns></returns>
        public static VendorSecurityInfo GetInfoByVendorID(int vendorID)
        {
            if (!VendorSecurityInfo.CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "vendorSecurityInfo"));

            // Criteria exists only to give the vendor ID a distinct type. A plain int would be
            // taken as a vendor security ID by the Int32 overload.
            var criteria = new Criteria(vendorID);
            return DataPortal.Fetch<VendorSecurityInfo>(criteria);
        }
        #endregion

        #region Root members
        /// <summary>
        /// Load a <see cref="VendorSecurityInfo"/> object based on given Vendor Security ID .
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // One procedure serves every lookup. Which filter applies depends only on which
                // single parameter is supplied.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorSecurityGet"))
                {


                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used, and no match throws a DataPortalException
                        // instead of returning null.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.VendorSecurityInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Load a <see cref="VendorSecurityInfo"/> object based on given Name .
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorSecurityGet"))
                {

                    // The user name is sent unchanged, so any case or whitespace handling is left
                    // to the procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorUserName", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // If the name matches nothing, the fetch throws. A caller using this for
                        // login must handle the exception for an unknown name.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.VendorSecurityInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Load a <see cref="VendorSecurityInfo"/> object based on given Vendor ID .
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorSecurityGet"))
                {

                    // Sends @p_VendorID only. If a vendor has several security rows, this returns
                    // just the first.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria.VendorID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Same rule as the other fetches: first row wins, and an empty result
                        // throws.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.VendorSecurityInfoGet, this);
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
            LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            // The column names must match the result set of every procedure that feeds this
            // method, including WebService.VendorGet used by the list.
            LoadProperty(UserNameProperty, dr.GetString("UserName"));
            LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorUserNameProperty, dr.GetString("VendorUserName"));
            // The value is loaded exactly as stored in the database column, with no transformation
            // here.
            LoadProperty(VendorPasswordProperty, dr.GetString("VendorPassword"));
            LoadProperty(UserIDProperty, dr.GetInt32("UserID"));
            // The nullable reads keep a missing validity bound as null. Conversion to local time
            // happens in the property getter, not here.
            LoadProperty(VendorValidFromProperty, dr.GetNullableDateTime("VendorValidFrom"));
            LoadProperty(VendorValidTillProperty, dr.GetNullableDateTime("VendorValidTill"));
            // The boolean columns are read with GetBoolean. How a null value is treated depends on
            // NullableDataReader.
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(MeterReadingAddProperty, dr.GetBoolean("MeterReadingAdd"));
            LoadProperty(FuelTransactionAddProperty, dr.GetBoolean("FuelTransactionAdd"));
            LoadProperty(DiagnosticTroubleCodeAddProperty, dr.GetBoolean("DiagnosticTroubleCodeAdd"));
            LoadProperty(IdleHoursAddProperty, dr.GetBoolean("IdleHoursAdd"));
            LoadProperty(AccountingProperty, dr.GetBoolean("Accounting"));
            LoadProperty(AssetProperty, dr.GetBoolean("Asset"));
            LoadProperty(PartsProperty, dr.GetBoolean("Parts"));
        }

        /// <summary>
        /// This Criteria is separate from the one in VendorOrganizationAccountChargeInfo, even
        /// though both share the name.
        /// </summary>
        [Serializable()]
        private class Criteria
        {

            /// <summary>
            /// It is readonly because the criteria is fixed at construction and only read by
            /// DataPortal_Fetch(Criteria).
            /// </summary>
            private readonly int _vendorID;
            /// <summary>
            /// Gets the vendor ID.
            /// </summary>
            /// <value>The vendor ID.</value>
            public int VendorID
            {
                get { return _vendorID; }
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="vendorID">The vendor ID.</param>
            public Criteria(int vendorID)
            {
                _vendorID = vendorID;
            }
        }
        #endregion

    }
}

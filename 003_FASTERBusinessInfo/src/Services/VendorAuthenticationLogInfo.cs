/*
 * Reads vendor authentication log entries from WebService.VendorAuthenticationLogGet into
 * read-only CSLA objects, and checks whether an entry exists. GetInfo wraps the ID in the private
 * Criteria class, so the data portal routes it to DataPortal_Fetch(Criteria). That method loads
 * the first row through Fetch, or throws when there is none. VendorAuthenticationLogInfoList
 * builds items from its own search rows through the internal reader constructor, sharing the same
 * Fetch and column names. IsVendorAuthenticationLogExist runs the same procedure with only the ID
 * through a CSLA command object and reports whether a scalar came back.
 */
using System;
using System.Security;
using System.Security.Principal;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Services
{
    [Serializable]
    public class VendorAuthenticationLogInfo : ReadOnlyBase<VendorAuthenticationLogInfo>
    {
        #region Attribute(s)
        /// <summary>
        /// Property metadata. Only Fetch writes each value, via LoadProperty, and the getters read
        /// it.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        private static readonly PropertyInfo<int> AuthenticationLogIDProperty = RegisterProperty<int>(c => c.AuthenticationLogID);
        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        private static readonly PropertyInfo<DateTime> TransactionDateTimeProperty = RegisterProperty<DateTime>(c => c.TransactionDateTime);
        private static readonly PropertyInfo<string> IpAddressProperty = RegisterProperty<string>(c => c.IpAddress);
        /// <summary>
        /// WebServiceID is nullable here, unlike in TransactionErrorLogInfo, and Fetch loads it
        /// with GetNullableInt32.
        /// </summary>
        private static readonly PropertyInfo<int?> WebServiceIDProperty = RegisterProperty<int?>(c => c.WebServiceID);
        private static readonly PropertyInfo<string> WebServiceDescProperty = RegisterProperty<string>(c => c.WebServiceDesc);
        private static readonly PropertyInfo<bool> IsFailedProperty = RegisterProperty<bool>(c => c.IsFailed);
        #endregion

        #region Property(s)
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }
        public int AuthenticationLogID
        {
            get { return GetProperty(AuthenticationLogIDProperty); }
        }
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
        }
        public DateTime TransactionDateTime
        {
            // Each read passes the value through Function.ToLocalTime rather than returning it as
            // loaded.
            get { return Function.ToLocalTime(GetProperty(TransactionDateTimeProperty)); }
        }
        public string IpAddress
        {
            get { return GetProperty(IpAddressProperty); }
        }
        public int? WebServiceID
        {
            get { return GetProperty(WebServiceIDProperty); }
        }
        public string WebServiceDesc
        {
            get { return GetProperty(WebServiceDescProperty); }
        }
        public bool IsFailed
        {
            get { return GetProperty(IsFailedProperty); }
        }
        #endregion

        #region Criteria
        /// <summary>
        /// Wrapping the ID in its own type makes DataPortal.Fetch select
        /// DataPortal_Fetch(Criteria). The class must be serializable to cross the data portal.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _authenticationLogID;

            public int AuthenticationLogID
            {
                get { return _authenticationLogID; }
            }

            public Criteria(int authenticationLogID)
            {
                _authenticationLogID = authenticationLogID;
            }
        }
        #endregion

        #region Constructor
        private VendorAuthenticationLogInfo()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// The list class calls this to build an item from the reader's current row, so the reader
        /// must already be positioned by Read.
        /// </summary>
        internal VendorAuthenticationLogInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so GetInfo always reaches the data portal.
            return true;
        }
        public static VendorAuthenticationLogInfo GetInfo(int authenticationLogID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "VendorAuthenticationLogInfo"));

            return DataPortal.Fetch<VendorAuthenticationLogInfo>(new Criteria(authenticationLogID));
        }
        #endregion

        #region Data Access Methods
        #region GetInfo
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var cmg = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper command = cmg.CreateCommand(CommandType.StoredProcedure, "WebService.VendorAuthenticationLogGet"))
            {
                command.Parameters.Add(cmg.CreateParameter("@p_AuthenticationLogID", criteria.AuthenticationLogID));

                using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                {
                    // Only the first row is used. If no row comes back, a DataPortalException is
                    // thrown with the VendorAuthenticationLogInfoGet resource text.
                    if (reader.Read())
                        Fetch(reader);
                    else
                        throw new DataPortalException(FASTER.Application.Common.ExceptionResources.VendorAuthenticationLogInfoGet, this);
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            LoadProperty(AuthenticationLogIDProperty, dr.GetInt32("AuthenticationLogID"));
            LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
            LoadProperty(TransactionDateTimeProperty, dr.GetDateTime("TransactionDateTime"));
            LoadProperty(IpAddressProperty, dr.GetString("IpAddress"));
            LoadProperty(IsFailedProperty, dr.GetBoolean("IsFailed"));
            LoadProperty(WebServiceIDProperty, dr.GetNullableInt32("WebServiceID"));
            // Only WebServiceID and WebServiceDesc use the nullable readers; every other column is
            // read with a non-nullable getter.
            LoadProperty(WebServiceDescProperty, dr.GetNullableString("WebServiceDesc"));
        }
        #endregion
        #region IsVendorAuthenticationLogExist
        /// <summary>
        /// Runs the command through the data portal and returns its result flag; it does not load
        /// the entry itself.
        /// </summary>
        public static bool IsVendorAuthenticationLogExist(int authenticationLogID)
        {
            return DataPortal.Execute(new IsVendorAuthenticationLogExistCommand(authenticationLogID)).IsVendorAuthenticationLogExist;
        }

        /// <summary>
        /// A CSLA command object. It is serialized to the data portal, DataPortal_Execute sets the
        /// flag there, and the returned copy carries the flag back to the caller.
        /// </summary>
        [Serializable()]
        private class IsVendorAuthenticationLogExistCommand : CommandBase<IsVendorAuthenticationLogExistCommand>
        {
            private readonly int _authenticationLogID;
            /// <summary>
            /// Not readonly, because DataPortal_Execute writes it after construction.
            /// </summary>
            private bool _isVendorAuthenticationLogExist;

            public bool IsVendorAuthenticationLogExist
            {
                get { return _isVendorAuthenticationLogExist; }
            }

            public IsVendorAuthenticationLogExistCommand(int authenticationLogID)
            {
                this._authenticationLogID = authenticationLogID;
                this._isVendorAuthenticationLogExist = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var cmg = ZennotiaConnectionManager.GetMultiTennantManager(null))
                using (CommandWrapper command = cmg.CreateCommand(CommandType.StoredProcedure, "WebService.VendorAuthenticationLogGet"))
                {
                    command.Parameters.Add(cmg.CreateParameter("@p_AuthenticationLogID", _authenticationLogID));
                    // ExecuteScalar returns the first column of the first row, or null when no row
                    // comes back. A DBNull value is not null, so a row whose first column is
                    // DBNull still counts as existing.
                    _isVendorAuthenticationLogExist = !Equals(command.ExecuteScalar(), null);
                }
            }
        }
        #endregion
        #endregion
    }
}

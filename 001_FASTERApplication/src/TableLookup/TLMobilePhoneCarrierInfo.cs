using Csla;
using Csla.Data;
using System;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// A Mobile Phone Carrier entry with the list of text message gateways.
    /// </summary>
    [Serializable()]
    public class TLMobilePhoneCarrierInfo : ReadOnlyBase<TLMobilePhoneCarrierInfo>
    {
        #region Business Methods

        /// <summary>
        /// Read-only view of a carrier for lists and lookups. It holds no originals or checksum, so
        /// it cannot be saved or used for concurrency checks.
        /// </summary>
        private static readonly PropertyInfo<int> MobilePhoneCarrierIDProperty = RegisterProperty<int>(c => c.MobilePhoneCarrierID);
        /// <summary>
        /// Gets the Mobile Carrier ID value.
        /// </summary>
        public int MobilePhoneCarrierID
        {
            get { return GetProperty(MobilePhoneCarrierIDProperty); }
        }

        private static readonly PropertyInfo<string> MobileCarrierProperty =
            RegisterProperty<string>(c => c.MobileCarrier);
        /// <summary>
        /// Gets the Mobile Carrier value.
        /// </summary>
        public string MobileCarrier
        {
            get { return GetProperty(MobileCarrierProperty); }
        }

        private static readonly PropertyInfo<string> MobileCarrierGatewayProperty =
            RegisterProperty<string>(c => c.MobileCarrierGateway);
        /// <summary>
        /// Gets the Mobile Carrier Gateway value.
        /// </summary>
        public string MobileCarrierGateway
        {
            get { return GetProperty(MobileCarrierGatewayProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Gets a value indicating whether this carrier is obsolete.
        /// </summary>
        /// <value><c>true</c> if this carrier is obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Prevents a default instance of the <see cref="TLMobilePhoneCarrierInfo"/> class from being created.
        /// </summary>
        private TLMobilePhoneCarrierInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLMobilePhoneCarrierInfo"/> class.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal TLMobilePhoneCarrierInfo(SafeDataReader dr)
        {
            // No MarkOld here, because a read-only object has no edit state. The fields come
            // straight from the reader.
            Fetch(dr);
        }
        #endregion

        #region Factory Methods


        /// <summary>
        /// Gets the information.
        /// </summary>
        /// <param name="mobilePhoneCarrierID">The mobile phone carrier ID.</param>
        /// <returns></returns>
        public static TLMobilePhoneCarrierInfo GetInfo(int mobilePhoneCarrierID)
        {
            // Fetches one carrier by ID. A missing ID throws instead of returning null.
            return DataPortal.Fetch<TLMobilePhoneCarrierInfo>(mobilePhoneCarrierID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Fetches the specified Mobile Carrier.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MobilePhoneCarrierID", criteria));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // Throws when the ID has no row, rather than returning an object with
                            // default values.
                            throw new DataPortalException(ExceptionResources.TLMobileCarrierInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the specified Mobile Carrier.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        private void Fetch(SafeDataReader dr)
        {
            // now set our initial values
            LoadProperty(MobilePhoneCarrierIDProperty, dr.GetInt32("MobilePhoneCarrierID"));
            LoadProperty(MobileCarrierProperty, dr.GetString("MobileCarrier"));
            LoadProperty(MobileCarrierGatewayProperty, dr.GetString("MobileCarrierGateway"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }
        #endregion
    }
}

/*
 * Holds one payment recorded against a receivable as a read-only CSLA object. GetInfo builds it by
 * id: the id goes through the data portal to DataPortal_Fetch and the receivable payment stored
 * procedure. ReceivablePaymentInfoList builds it through the internal reader constructor, once per
 * row. Both paths end in Fetch, which maps the row's columns into the registered properties.
 * Created and modified dates are converted to local time when read, not when loaded.
 */
using System;
using System.Security;
using Csla;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class ReceivablePaymentInfo : ReadOnlyBase<ReceivablePaymentInfo>
    {
        /// <summary>
        /// Registering by lambda takes the property name from the expression, so the metadata name
        /// always matches the property it belongs to.
        /// </summary>
        private static readonly PropertyInfo<int> ReceivablePaymentIDProperty = RegisterProperty<int>(c => c.ReceivablePaymentID);
        public int ReceivablePaymentID
        {
            get { return GetProperty<int>(ReceivablePaymentIDProperty); }
        }

        private static readonly PropertyInfo<int> ReceivableIDProperty = RegisterProperty<int>(c => c.ReceivableID);
        public int ReceivableID
        {
            get { return GetProperty<int>(ReceivableIDProperty); }
        }

        private static readonly PropertyInfo<int> PaymentMethodIDProperty = RegisterProperty<int>(c => c.PaymentMethodID);
        public int PaymentMethodID
        {
            get { return GetProperty<int>(PaymentMethodIDProperty); }
        }

        private static readonly PropertyInfo<string> PaymentMethodProperty = RegisterProperty<string>(c => c.PaymentMethod);
        public string PaymentMethod
        {
            get { return GetProperty<string>(PaymentMethodProperty); }
        }

        private static readonly PropertyInfo<decimal> PaymentAmountProperty = RegisterProperty<decimal>(c => c.PaymentAmount);
        public decimal PaymentAmount
        {
            get { return GetProperty<decimal>(PaymentAmountProperty); }
        }

        private static readonly PropertyInfo<string> ReferenceProperty = RegisterProperty<string>(c => c.Reference);
        public string Reference
        {
            get { return GetProperty<string>(ReferenceProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Lets the data portal create a blank instance for DataPortal_Fetch; callers use GetInfo
        /// or the list.
        /// </summary>
        private ReceivablePaymentInfo() {}

		/// <summary>
		/// ReceivablePaymentInfoList calls this while its own loop advances the reader; this
		/// constructor only maps the current row.
		/// </summary>
		internal ReceivablePaymentInfo(NullableDataReader dr)
		{
            Fetch(dr);
		}

		/// <summary>
		/// Gives CSLA the payment id as the identity value of this object.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty<int>(ReceivablePaymentIDProperty);
		}

		/// <summary>
		/// Always returns true, so GetInfo never raises its SecurityException.
		/// </summary>
		public static bool CanGetObject()
		{
            return true;
		}

		public static ReceivablePaymentInfo GetInfo(int receivablePaymentID)
		{
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReceivablePaymentInfo"));
            return DataPortal.Fetch<ReceivablePaymentInfo>(receivablePaymentID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmdWrapper = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.ReceivablePaymentGet"))
                {
                    cmdWrapper.Parameters.Add(ctx.CreateParameter("@p_ReceivablePaymentID", criteria));
                    using (var rdr = new NullableDataReader(cmdWrapper.ExecuteReader(true)))
                    {
                        // Only the first returned row is used, and a missing payment is reported
                        // as a DataPortalException.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.ReceivablePaymentInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(ReceivablePaymentIDProperty, rdr.GetInt32("ReceivablePaymentID"));
            LoadProperty<int>(ReceivableIDProperty, rdr.GetInt32("ReceivableID"));
            LoadProperty<int>(PaymentMethodIDProperty, rdr.GetInt32("PaymentMethodID"));
            LoadProperty<string>(PaymentMethodProperty, rdr.GetString("PaymentMethod"));
            LoadProperty<decimal>(PaymentAmountProperty, rdr.GetDecimal("PaymentAmount"));
            // Reference is the only column here read through GetNullableString; the other string
            // column, PaymentMethod, uses GetString.
            LoadProperty<string>(ReferenceProperty, rdr.GetNullableString("Reference"));
            // Dates are stored exactly as read; the getters apply the local-time conversion.
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
        }
    }
}

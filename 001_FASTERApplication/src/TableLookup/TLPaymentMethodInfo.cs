/*
 * Read-only view of one payment-method row. It is loaded either on its own by ID or row by row by
 * the list class, from a reader the list already holds. It reads the same columns as the editable
 * class but keeps no originals or checksum and cannot be saved.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Security;
using System.Data.SqlClient;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLPaymentMethodInfo : ReadOnlyBase<TLPaymentMethodInfo>
    {
        #region Business Properties

        /// <summary>
        /// Identity of the row. Every property here is getter-only, and only Fetch loads them.
        /// </summary>
        private static readonly PropertyInfo<Int32> PaymentMethodIDProperty = RegisterProperty<Int32>(c => c.PaymentMethodID);
        public Int32 PaymentMethodID
        {
            get { return GetProperty(PaymentMethodIDProperty); }
        }

        private static readonly PropertyInfo<string> PaymentMethodProperty = RegisterProperty<string>(c => c.PaymentMethod);
        public string PaymentMethod
        {
            get { return GetProperty(PaymentMethodProperty); }
        }

        private static readonly PropertyInfo<string> PaymentMethodDescProperty = RegisterProperty<string>(c => c.PaymentMethodDesc);
        public string PaymentMethodDesc
        {
            get { return GetProperty(PaymentMethodDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsReferenceRequiredProperty = RegisterProperty<bool>(c => c.IsReferenceRequired);
        public bool IsReferenceRequired
        {
            get { return GetProperty(IsReferenceRequiredProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        #endregion

        #region Factory Methods

        private TLPaymentMethodInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Called by the list fetch with a reader positioned on a row. Unlike the editable class,
        /// it calls no MarkOld, since this read-only type has no save path.
        /// </summary>
        internal TLPaymentMethodInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Object Identity

        /// <summary>
        /// The ID is the CSLA identity value for this read-only object.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(PaymentMethodIDProperty));
        }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Goes through DataPortal_Fetch(int). The permission check never blocks, because
        /// CanGetObject always returns true.
        /// </summary>
        public static TLPaymentMethodInfo GetInfo(Int32 paymentMethodID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPaymentMethodInfo"));

            return Csla.DataPortal.Fetch<TLPaymentMethodInfo>(paymentMethodID);
        }

        /// <summary>
        /// A missing ID raises TLPaymentMethodInfoGet instead of returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // Read the data values.
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLPaymentMethodInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Column names must match the result set of faster.TLPaymentMethodGet, the same procedure
        /// the editable class reads.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PaymentMethodIDProperty, rdr.GetInt32("PaymentMethodID"));
            LoadProperty(PaymentMethodProperty, rdr.GetString("PaymentMethod"));
            LoadProperty(PaymentMethodDescProperty, rdr.GetString("PaymentMethodDesc"));
            LoadProperty(IsReferenceRequiredProperty, rdr.GetBoolean("IsReferenceRequired"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }

        #endregion
    }
}

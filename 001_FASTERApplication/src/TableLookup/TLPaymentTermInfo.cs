/*
 * Read-only view of one payment term, loaded from the same TLPaymentTermGet procedure as the
 * editable object. GetInfo fetches by ID through the data portal. The internal reader constructor
 * lets TLPaymentTermInfoList build items from rows it is already reading. Fetch copies the columns
 * and adds a display string that combines the ID and the name.
 */
using System;
using System.Text;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLPaymentTermInfo : ReadOnlyBase<TLPaymentTermInfo>
    {
        # region Business Methods

        private static readonly PropertyInfo<Int32> PaymentTermIDProperty = RegisterProperty<Int32>(typeof(TLPaymentTermInfo), new PropertyInfo<Int32>("PaymentTermID", "Payment Term ID"));
        public Int32 PaymentTermID
        {
            get
            {
                return GetProperty<Int32>(PaymentTermIDProperty);
            }
        }

        private static readonly PropertyInfo<String> PaymentTermProperty = RegisterProperty<String>(typeof(TLPaymentTermInfo), new PropertyInfo<String>("PaymentTerm", "Payment Term"));
        public String PaymentTerm
        {
            get
            {
                return GetProperty<String>(PaymentTermProperty);
            }
        }

        private static readonly PropertyInfo<Int32> NetDaysProperty = RegisterProperty<Int32>(typeof(TLPaymentTermInfo), new PropertyInfo<Int32>("NetDays", "Net Days"));
        public Int32 NetDays
        {
            get
            {
                return GetProperty<Int32>(NetDaysProperty);
            }
        }

        private static readonly PropertyInfo<Int32> DiscountDaysProperty = RegisterProperty<Int32>(typeof(TLPaymentTermInfo), new PropertyInfo<Int32>("DiscountDays", "Discount Days"));
        public Int32 DiscountDays
        {
            get
            {
                return GetProperty<Int32>(DiscountDaysProperty);
            }
        }

        private static readonly PropertyInfo<Decimal> DiscountPercentageProperty = RegisterProperty<Decimal>(typeof(TLPaymentTermInfo), new PropertyInfo<Decimal>("DiscountPercentage", "Discount Percentage"));
        public Decimal DiscountPercentage
        {
            get
            {
                return GetProperty<Decimal>(DiscountPercentageProperty);
            }
        }

        private static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(typeof(TLPaymentTermInfo), new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
        public Boolean IsObsolete
        {
            get
            {
                return GetProperty<Boolean>(IsObsoleteProperty);
            }
        }

        /// <summary>
        /// Display label built in Fetch as the ID followed by the name in brackets. For example, ID
        /// 7 with the name "Net 30" gives "7 [Net 30]".
        /// </summary>
        private static readonly PropertyInfo<String> PaymentTermExProperty = RegisterProperty<String>(typeof(TLPaymentTermInfo), new PropertyInfo<String>("PaymentTermEx", "Payment Term Extended"));
        public String PaymentTermEx
        {
            get
            {
                return GetProperty<String>(PaymentTermExProperty);
            }
        }

        #endregion

        # region Factory Methods

        private TLPaymentTermInfo() { /* require use of factory methods */ }

        /// <summary>
        /// TLPaymentTermInfoList calls this once per row. The reader must already be positioned on
        /// a row, because Fetch reads columns without calling Read.
        /// </summary>
        internal TLPaymentTermInfo(NullableDataReader dr)
        { Fetch(dr); }

        protected override object GetIdValue()
        {
            return ReadProperty<Int32>(PaymentTermIDProperty);
        }

        /// <summary>
        /// Always returns true, so the SecurityException branch in GetInfo is not taken.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;
        }

        public static TLPaymentTermInfo GetInfo(Int32 paymentTermID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPaymentTermInfo"));

            return DataPortal.Fetch<TLPaymentTermInfo>(paymentTermID);
        }

        /// <summary>
        /// Loads only the first row returned for the ID. An empty result throws DataPortalException
        /// with the TLPaymentTermInfoGet message.
        /// </summary>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPaymentTermGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTermID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLPaymentTermInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<Int32>(PaymentTermIDProperty, dr.GetInt32("PaymentTermID"));
            LoadProperty<String>(PaymentTermProperty, dr.GetString("PaymentTerm"));
            LoadProperty<Int32>(NetDaysProperty, dr.GetInt32("NetDays"));
            LoadProperty<Int32>(DiscountDaysProperty, dr.GetInt32("DiscountDays"));
            LoadProperty<Decimal>(DiscountPercentageProperty, dr.GetDecimal("DiscountPercentage"));
            LoadProperty<Boolean>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Built after the ID and name are loaded, because it reads them back through
            // ReadProperty.
            LoadProperty<String>(PaymentTermExProperty, String.Format("{0} [{1}]", ReadProperty<Int32>(PaymentTermIDProperty), ReadProperty<String>(PaymentTermProperty)));
        }

        #endregion

    }
}

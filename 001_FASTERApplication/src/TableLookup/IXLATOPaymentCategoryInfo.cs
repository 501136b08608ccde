/*
 * Reads one payment category, a numeric ID with its description, as a read-only CSLA object.
 * GetInfo runs a permission check first. The data portal then calls DataPortal_Fetch, which runs
 * faster.IXLATOPaymentCategoryGet and hands the first row to Fetch. The internal reader
 * constructor uses the same Fetch, so objects built by the list class get their columns mapped in
 * the same way.
 */
using System;
using Csla.Data;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    ///  IXLATOPaymentCategoryInfo class (read only object)
    /// </summary>
    [Serializable]
    public class IXLATOPaymentCategoryInfo : ReadOnlyBase<IXLATOPaymentCategoryInfo>
    {
        #region Properties

        #region PaymentCategoryID

        /// <summary>
        /// The lambda form takes the registered name from the PaymentCategoryID property itself.
        /// The column names read in Fetch are separate string literals.
        /// </summary>
        private static readonly PropertyInfo<Int32> PaymentCategoryIDProperty = RegisterProperty<Int32>(c => c.PaymentCategoryID);
        public Int32 PaymentCategoryID
        {
            get { return GetProperty(PaymentCategoryIDProperty); }
        }

        #endregion

        #region PaymentCategoryDesc

        private static readonly PropertyInfo<string> PaymentCategoryDescProperty = RegisterProperty<string>(c => c.PaymentCategoryDesc);
        public string PaymentCategoryDesc
        {
            get { return GetProperty(PaymentCategoryDescProperty); }
        }

        #endregion

        #endregion
        #region Constructors

        private IXLATOPaymentCategoryInfo()
        { }

        internal IXLATOPaymentCategoryInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }


        /// <summary>
        /// Reports the numeric ID as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PaymentCategoryIDProperty);
        }

        #endregion

        #region Factory Methods


        /// <summary>
        /// Returns true unconditionally, so the SecurityException branch in GetInfo is never taken
        /// as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;

        }

        public static IXLATOPaymentCategoryInfo GetInfo(int PaymentCategoryID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPaymentCategory"));
            return DataPortal.Fetch<IXLATOPaymentCategoryInfo>(PaymentCategoryID);

        }

        #endregion

        #region Data Access

        /// <summary>
        /// Load a  IXLATOPaymentCategoryInfo object using the key field.
        /// </summary>
        /// <param name="criteria">Search criteria; field value of the key field.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPaymentCategoryGet"))
                {
                    // With an ID of zero or less, the procedure is called with no ID parameter and
                    // the first row it returns is loaded. For example, GetInfo(0) yields whichever
                    // row comes first rather than a not-found error, unless the procedure returns
                    // nothing at all.
                    if (criteria > 0)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentCategoryID", criteria));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // Unlike the integration status lookup, this message is not formatted
                            // with the requested ID.
                            throw new DataPortalException(ExceptionResources.IXLATOPaymentCategoryInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The column names must match the result set of IXLATOPaymentCategoryGet exactly.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            // GetInt32 and GetString on SafeDataReader read columns by name. These names must
            // match the procedure's result set, as the summary above says.
            LoadProperty(PaymentCategoryIDProperty, dr.GetInt32("PaymentCategoryID"));
            LoadProperty(PaymentCategoryDescProperty, dr.GetString("PaymentCategoryDesc"));
        }

		#endregion
	}
}

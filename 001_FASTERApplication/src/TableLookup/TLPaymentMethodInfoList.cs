/*
 * Read-only list of payment methods. The data portal fills it with one TLPaymentMethodInfo per row
 * returned from faster.TLPaymentMethodGet, either unfiltered or with an obsolete flag passed to
 * the procedure.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Security;
using System.Data.SqlClient;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLPaymentMethodInfoList : ReadOnlyListBase<TLPaymentMethodInfoList, TLPaymentMethodInfo>
    {
        #region Factory Methods
        private TLPaymentMethodInfoList()
        { /* Require use of factory methods */ }

        #region Angular
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The no-argument variant maps to the parameterless DataPortal_Fetch, which sends no
        /// filter.
        /// </summary>
        public static TLPaymentMethodInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPaymentMethodInfoList"));

            return DataPortal.Fetch<TLPaymentMethodInfoList>();
        }

        public static TLPaymentMethodInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPaymentMethodInfoList"));

            return DataPortal.Fetch<TLPaymentMethodInfoList>(isObsolete);
        }
        #endregion  //Angular

        #region Csla

        /// <summary>
        /// Change notifications are suspended and the read-only flag lifted so that rows can be
        /// added; both are restored at the end. A result with no rows yields an empty list rather
        /// than an error.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLPaymentMethodInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodGet"))
                {
                    // Only this overload sends the obsolete filter; the reading loop is otherwise
                    // identical to the unfiltered fetch.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_isObsolete", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLPaymentMethodInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion  //Csla

        #endregion
    }
}

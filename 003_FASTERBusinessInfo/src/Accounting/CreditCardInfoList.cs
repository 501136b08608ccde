/*
 * Loads read-only lists of credit cards from the Accounting.CreditCardGet stored procedure, either
 * unfiltered or filtered by a CreditCardSearchCriteria. Each GetInfoList factory checks
 * CanGetObject and then asks the data portal, which calls the DataPortal_Fetch overload that
 * matches its argument. Both fetches unlock the list, append one CreditCardInfo per row through
 * its reader constructor, and then relock it.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Security;
using System.Data;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class CreditCardInfoList : ReadOnlyListBase<CreditCardInfoList, CreditCardInfo>
    {

        #region Factory Methods and Constructor

        private CreditCardInfoList()
        { /* Require use of factory method */ }

        public static bool CanGetObject()
        {
            return true;
        }
        public static CreditCardInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardInfoList"));
            }

            // With no criteria, the data portal calls the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<CreditCardInfoList>();
        }

        public static CreditCardInfoList GetInfoList(CreditCardSearchCriteria creditCardSearchCriteria)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardInfoList"));
            }

            return DataPortal.Fetch<CreditCardInfoList>(creditCardSearchCriteria);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Adds no parameters, so the result is whatever the procedure returns when none are
        /// supplied. Zero rows give an empty list.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Suppressing ListChanged and clearing IsReadOnly let Add run during the load. Both
            // flags are restored after the connection closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnManager.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardGet"))
                {
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each item reads the reader's current row, so it must be created
                            // inside the loop before the next Read.
                            this.Add(new CreditCardInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(CreditCardSearchCriteria creditCardSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnManager.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardGet"))
                {
                    // All eight parameters are always added. Values the criteria turned into null
                    // (zero type or vendor IDs, empty digits or account number, missing dates) are
                    // passed as null.
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_CreditCardTypeID", creditCardSearchCriteria.CreditCardTypeID));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_LastFourDigits", creditCardSearchCriteria.LastFourDigits));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_CardHolderName", creditCardSearchCriteria.CardHolderName));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_VendorID", creditCardSearchCriteria.VendorID));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_AccountNumber", creditCardSearchCriteria.AccountNumber));
                    // The dates arrive already converted by the criteria's ToUtc call.
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_StartExpirationDate", creditCardSearchCriteria.StartExpirationDate));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_EndExpirationDate", creditCardSearchCriteria.EndExpirationDate));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_ExactMatch", creditCardSearchCriteria.ExactMatchFlag));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new CreditCardInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

    }
}

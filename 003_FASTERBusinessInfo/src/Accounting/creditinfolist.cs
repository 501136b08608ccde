/*
 * Loads credit rows into a read-only list through the CSLA data portal, either all rows or only
 * those for one invoice ID. Each public factory checks CanGetObject and then calls
 * DataPortal.Fetch. The data portal then calls the private DataPortal_Fetch overload whose
 * parameter list matches the criteria passed. Both overloads run the same stored procedure and
 * differ only in whether the invoice parameter is added. Each reader row becomes one CreditInfo
 * built from the reader.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Read-only list of Credit
    /// </summary>
    [Serializable()]    
    public class CreditInfoList : ReadOnlyListBase<CreditInfoList, CreditInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Private so that instances come only from the data portal through GetInfoList.
        /// </summary>
        private CreditInfoList()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Returns whether the user can view this object
        /// </summary>
        /// <returns>Boolean indicating whether the user is permitted to view this object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns list of Credit
        /// </summary>
        /// <returns>CreditInfoList</returns>
        public static CreditInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "CreditInfoList"));

            // No criteria is passed, so the data portal runs the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<CreditInfoList>();
        }

        /// <summary>
        /// Returns list of Credit
        /// </summary>
        /// <returns>CreditInfoList</returns>
        public static CreditInfoList GetInfoList(int invoiceID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "CreditInfoList"));

            // The int criterion routes to DataPortal_Fetch(int), which sends it as the invoice
            // parameter.
            return DataPortal.Fetch<CreditInfoList>(invoiceID);
        }
        #endregion

        #region Data Access
        
        private void DataPortal_Fetch()
        {
            // The list is unlocked so Add is allowed, and change events are silenced while rows
            // load; the closing lines restore both flags.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row read becomes one item, so an empty result leaves an empty
                            // list rather than raising an error.
                            Add(new CreditInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditGet"))
                {
                    // Only this overload filters by invoice; the parameterless one calls the same
                    // procedure without this parameter.
                    cw.Parameters.Add(cm.CreateParameter("@p_InvoiceID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new CreditInfo(dr));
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

using System;
using Csla;
using System.Data;
using Csla.Security;
using FASTER.Application.Common;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Security.Permissions;
using System.Web;
using System.Security;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// This is the generated <see cref="ManualInvoiceInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a read only collection.
    /// </remarks>
    [Serializable]
    public class ManualInvoiceInfoList : ReadOnlyListBase<ManualInvoiceInfoList, ManualInvoiceInfo>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ManualInvoiceInfoList"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private ManualInvoiceInfoList()
        { }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>A value indicating if the user has permission to the object or not.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a list of <see cref="ManualInvoiceInfo"/>.
        /// </summary>
        /// <returns>
        /// A reference to the fetched <see cref="ManualInvoiceInfoList"/> object.
        /// </returns>
        public static ManualInvoiceInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ManualInvoiceInfoList"));

            return DataPortal.Fetch<ManualInvoiceInfoList>();
        }

        public static ManualInvoiceInfoList GetInfoList(int? purchaseOrderAccountID, int? creditCardAccountID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ManualInvoiceInfoList"));

            // Null for either account means that filter is not applied; passing both null gives
            // the same parameter set as the parameterless overload.
            return DataPortal.Fetch<ManualInvoiceInfoList>(new Criteria(purchaseOrderAccountID, creditCardAccountID));
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Loads a <see cref="ManualInvoiceInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Notifications are off and the list is opened for writing only while rows are added;
            // it is locked again afterwards so callers see a read-only collection.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are added, so the procedure returns every row it chooses to return
                // for the unfiltered call.
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ManualInvoiceGet"))
                {
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new ManualInvoiceInfo(rdr));
                        }
                    }
                }
            }

            // These two lines must run in this order after loading; an exception while reading
            // skips them, but the partly built list is not returned in that case.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="ManualInvoiceInfoList"/> collection from the database, based on given criteria.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ManualInvoiceGet"))
                {
                    // A null or zero ID is treated as "no filter" and the parameter is left out;
                    // passing both IDs filters on both.
                    if (criteria.PurchaseOrderAccountID.HasValue && criteria.PurchaseOrderAccountID != 0)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_PurchaseOrderAccountID", criteria.PurchaseOrderAccountID));
                    }
                    if (criteria.CreditCardAccountID.HasValue && criteria.CreditCardAccountID != 0)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_CreditCardAccountID", criteria.CreditCardAccountID));
                    }
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new ManualInvoiceInfo(rdr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion

        #region Criteria
        /// <summary>
        /// Serializable so the data portal can send the criteria to the server side of the fetch.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly Int32? _purchaseOrderAccountID;
            private readonly Int32? _creditCardAccountID;

            public Int32? PurchaseOrderAccountID
            {
                get { return _purchaseOrderAccountID; }
            }

            public Int32? CreditCardAccountID
            {
                get { return _creditCardAccountID; }
            }

            public Criteria(Int32? purchaseOrderAccountID, Int32? creditCardAccountID)
            {
                _purchaseOrderAccountID = purchaseOrderAccountID;
                _creditCardAccountID = creditCardAccountID;
            }
        }
        #endregion
    }
}

/*
 * Holds one read-only row of temporary fuel-transaction error data: an error ID, the transaction
 * it belongs to, a description and a column ID. The values are CSLA managed properties with
 * getters only, filled solely by Fetch, which maps reader columns by name. An instance comes
 * either from GetInfo, which goes through the data portal to DataPortal_Fetch(Criteria) and reads
 * the first row of Inventory.TempFuelTransactionErrorsGetByTransactionID, or from the internal
 * reader constructor when a caller is already stepping through rows, as
 * TempFuelTransactionErrorsInfoList does.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// Read-only business object with information about a TempFuelTransactionErrors
    /// </summary>
    [Serializable]
    public class TempFuelTransactionErrorsInfo : ReadOnlyBase<TempFuelTransactionErrorsInfo>
    {
        #region Properties

        #region TempFuelTransactionErrorID

        /// <summary>
        /// Registered against this type so that GetProperty and LoadProperty can keep the value in
        /// CSLA's field manager; the second string is the friendly name.
        /// </summary>
        private static readonly PropertyInfo<int> TempFuelTransactionErrorIDProperty =
            RegisterProperty(typeof(TempFuelTransactionErrorsInfo),
                             new PropertyInfo<int>("TempFuelTransactionErrorID", "Temp FuelTransaction Error ID"));

        /// <summary>
        /// Gets the TempFuelTransactionErrorID for this instance.
        /// </summary>
        public int TempFuelTransactionErrorID
        {
            get { return GetProperty(TempFuelTransactionErrorIDProperty); }
        }

        #endregion


        #region TransactionID

        private static readonly PropertyInfo<int> TransactionIDProperty =
            RegisterProperty(typeof(TempFuelTransactionErrorsInfo),
                             new PropertyInfo<int>("TransactionID", "Transaction ID"));

        /// <summary>
        /// Gets the TransactionID for this instance.
        /// </summary>
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
        }

        #endregion


        #region ErrorDescription

        private static readonly PropertyInfo<string> ErrorDescriptionProperty =
            RegisterProperty(typeof(TempFuelTransactionErrorsInfo),
                             new PropertyInfo<string>("ErrorDescription", "Error Description"));

        /// <summary>
        /// Gets the ErrorDescription for this instance.
        /// </summary>
        public string ErrorDescription
        {
            get { return GetProperty(ErrorDescriptionProperty); }
        }

        #endregion

        #region ColumnID

        private static readonly PropertyInfo<int> ColumnIDProperty =
            RegisterProperty(typeof(TempFuelTransactionErrorsInfo),
                             new PropertyInfo<int>("ColumnID", "Column ID"));

        /// <summary>
        /// Gets the ColumnID for this instance.
        /// </summary>
        public int ColumnID
        {
            get { return GetProperty(ColumnIDProperty); }
        }

        #endregion

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules() {}

        #endregion

        /// <summary>
        /// Parameters passed to DataPortal_Fetch.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            readonly int _transactionID;

            public int TransactionID
            {
                get { return _transactionID; }
            }

            /// <summary>
            /// Wraps the transaction ID so that DataPortal.Fetch can route the call to
            /// DataPortal_Fetch(Criteria) by its type.
            /// </summary>
            public Criteria(int transactionID)
            {
                _transactionID = transactionID;
            }
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Throws SecurityException when CanGetObject returns false; otherwise the data portal
        /// builds the object with the private constructor and loads it.
        /// </summary>
        public static TempFuelTransactionErrorsInfo GetInfo(int TransactionID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TempFuelTransactionErrorsInfo"));
            }
            return DataPortal.Fetch<TempFuelTransactionErrorsInfo>(new Criteria(TransactionID));
        }

        /// <summary>
        /// Do not use to create a TempFuelTransactionErrorsInfo.
        /// </summary>
        private TempFuelTransactionErrorsInfo()
        {
            /* force use of factory methods */
        }

        /// <summary>
        /// Lets list loaders build an item from the reader's current row without a second database
        /// call; the caller must already have moved the reader onto a row with Read.
        /// </summary>
        internal TempFuelTransactionErrorsInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        /// <summary>
        /// Loads a TempFuelTransactionErrorsInfo object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The transaction criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                                   "Inventory.TempFuelTransactionErrorsGetByTransactionID"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", criteria.TransactionID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used, even when the procedure returns several
                        // errors for the transaction; when no row comes back a DataPortalException
                        // is thrown, so GetInfo does not hand back an unloaded object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.OrderLineItemGet,
                                                          this);
                    }
                }
            }
        }
        /// <summary>
        /// The column names must match the procedure's result set exactly; ErrorDescription is read
        /// as a string and the three IDs as Int32 values. LoadProperty is used because the
        /// properties have no setters, and it loads values without running authorization or
        /// business rules.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(TempFuelTransactionErrorIDProperty, rdr.GetInt32("TempFuelTransactionErrorID"));
            LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty(ErrorDescriptionProperty, rdr.GetString("ErrorDescription"));
            LoadProperty(ColumnIDProperty, rdr.GetInt32("ColumnID"));
        }
    }
}

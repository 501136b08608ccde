#region Using Statements
using System;
using System.Collections.Generic;
using Csla;
using FASTER.Application.Common;
using Csla.Security;
#endregion

namespace FASTER.Business.Fuel
{
    [Serializable()]
    public class TempFuelTransactionList : BusinessListBase<TempFuelTransactionList, TempFuelTransaction>
    {
        #region | Constructor |

        public TempFuelTransactionList()
        {
            // Lets bound grids add new rows to the list.
            AllowNew = true;
        }

        #endregion

        #region | Factory Methods |

        /// <summary>
        /// Method used to determine whether the current user can delete an existing TempFuelTransactionList
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Get Temp FuelTransaction List pass-through method
        /// </summary>
        public static TempFuelTransactionList GetTempFuelTransactionList()
        {

          
               return DataPortal.Fetch<TempFuelTransactionList>(0);

        }

        internal static TempFuelTransactionList NewTempFuelTransactionList()
        {

            return DataPortal.Create<TempFuelTransactionList>();
        }

        /// <summary>
        /// The argument is the transaction type ID used to filter the pending transactions.
        /// </summary>
        internal static TempFuelTransactionList GetList(int transactionTypeID)
        {
            return DataPortal.Fetch<TempFuelTransactionList>(transactionTypeID);
        }

        /// <summary>
        /// DataPortal_Create is a function that is required by CSLA (DataPortal) to create a new instance of the business object that uses it.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
        }

        protected override void DataPortal_Update()
        {
            Child_Update();
        }
        #endregion

        #region | Server-Side Code - Data Portal Methods |
        /// <summary>
        /// Also, DataPortal_Fetch is a function that is required by CSLA (DataPortal) to create a new existing business object that uses it.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are suppressed while rows are added, so bound controls are
            // notified once rather than for every row; they are turned back on only if the fetch
            // does not throw.
            this.RaiseListChangedEvents = false;
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TempFuelTransactionGet"))
                {
                    //<> order of parameters added must match the order of arguments in the SP
                    command.Parameters.Add(connectionManager.CreateParameter("@p_TransactionTypeID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new TempFuelTransaction(rdr));
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Reads every remaining row on the reader; the caller must pass a reader that is not yet
        /// advanced.
        /// </summary>
        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
            {
                this.Add(TempFuelTransaction.NewTempFuelTransaction(rdr));
            }
        }
        #endregion
    }
}

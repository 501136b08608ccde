#region Using Statements
using System;
using System.Text;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using System.Security;
#endregion

namespace FASTER.Business.Fuel
{
    [Serializable()]
    public class TempFuelTransactionErrors : BusinessBase<TempFuelTransactionErrors>
    {
        #region Business Methods

        #region | Standard Properties |

        /// <summary>
        /// The ID has no public setter; it is only loaded from a reader or from the insert's output
        /// parameter, and is 0 until the row is saved.
        /// </summary>
        private static readonly PropertyInfo<int> TempFuelTransactionErrorIDProperty = RegisterProperty<int>(typeof(TempFuelTransactionErrors), new PropertyInfo<int>("TempFuelTransactionErrorID", "Temp FuelTransaction ErrorID"));
        public int TempFuelTransactionErrorID
        {
            get { return GetProperty(TempFuelTransactionErrorIDProperty); }

        }
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(typeof(TempFuelTransactionErrors), new PropertyInfo<int>("TransactionID", "Transaction ID"));
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
            set { SetProperty(TransactionIDProperty, value); }
        }
        private static readonly PropertyInfo<string> ErrorDescriptionProperty = RegisterProperty<string>(typeof(TempFuelTransactionErrors), new PropertyInfo<string>("ErrorDescription", "Error Description"));
        public string ErrorDescription
        {
            get { return GetProperty(ErrorDescriptionProperty); }
            set { SetProperty(ErrorDescriptionProperty, value); }
        }
        private static readonly PropertyInfo<int> ColumnIDProperty = RegisterProperty<int>(typeof(TempFuelTransactionErrors), new PropertyInfo<int>("ColumnID", "Column ID"));
        public int ColumnID
        {
            get { return GetProperty(ColumnIDProperty); }
            set { SetProperty(ColumnIDProperty, value); }
        }
        #endregion

        #region |Validation & Business Rules|

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Required on an int property never fails for 0, since the value is not null or empty;
            // only ErrorDescription is really enforced here.
            BusinessRules.AddRule(new Required(TransactionIDProperty));
            BusinessRules.AddRule(new Required(ErrorDescriptionProperty));
            BusinessRules.AddRule(new Required(ColumnIDProperty));

        }

        /// <summary>
        /// Only switches the active rule set; no rules are run until CheckAllRules or Save is
        /// called.
        /// </summary>
        public void CheckBusinessRules(string ruleSetValue)
        {
            BusinessRules.RuleSet = ruleSetValue;
        }

        public void CheckAllRules()
        {
            BusinessRules.CheckRules();
        }
        #endregion

        #region | Factory Methods |

        /// <summary>
        /// MarkOld comes before Fetch so the loaded values are treated as the stored row, and a
        /// later save updates it rather than inserting it again.
        /// </summary>
        internal TempFuelTransactionErrors(NullableDataReader rdr)
        {
            MarkOld();
            // dr is expected to be reader to object(s) fetched by child
            Fetch(rdr);
        }

        private static void AddObjectAuthorizationRules()
        {

        }

        public static bool CanAddObject()
        {
            return true;
        }
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Method used to determine whether the current user can delete an existing Object
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Marks the object as a child object
        /// </summary>
        public void MarkAsChild()
        {
            base.MarkAsChild();
        }

        internal static TempFuelTransactionErrors NewTempFuelTransactionError()
        {

            return DataPortal.CreateChild<TempFuelTransactionErrors>();
        }

        /// <summary>
        /// Goes through Child_Create(NullableDataReader), which marks the object old and loads it
        /// from the reader's current row.
        /// </summary>
        internal static TempFuelTransactionErrors NewTempFuelTransactionError(NullableDataReader rdr)
        {

            return DataPortal.CreateChild<TempFuelTransactionErrors>(rdr);
        }

        /// <summary>
        /// Get pass through method
        /// </summary>
        internal static TempFuelTransactionErrors GetTempFuelTransactionError(int tempFuelTransactionErrorsID)
        {

            // Runs Child_Fetch, which looks the row up by transaction ID, so the argument is
            // treated as a TransactionID, not as an error ID.
            return DataPortal.FetchChild<TempFuelTransactionErrors>(tempFuelTransactionErrorsID);
        }

        /// <summary>
        /// Delete the selected Temp FuelTransaction Error
        /// </summary>
        /// <param name="transactionID">TransactionID to Delete</param>
        public static void Delete(int transactionID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(
                  string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TempFuelTransactionError"));

            // Goes through the root DataPortal delete, not through the Child_Delete methods of
            // this class.
            DataPortal.Delete<TempFuelTransactionErrors>(transactionID);
        }

        private TempFuelTransactionErrors()
        {
            // needed because we have other constructors and design add-ins add this automatically

        }

        /// <summary>
        /// Check business rules and save the object
        /// </summary>
        /// <param name="ruleSet">Business Rule Set to check and abide by</param>
        public TempFuelTransactionErrors Save(string ruleSet)
        {
            // The rule set must be set before CheckRules so the rules of that set are the ones
            // evaluated; Save then refuses to save if any of them are broken.
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return Save();
        }
        #endregion

        #region | Data Access - Portal |
        /// <summary>
        /// This is a child method but with some logic specific to this object
        /// </summary>
        protected override void Child_Create()
        {
            // A new object starts with ID 0 until an insert loads the generated value.
            LoadProperty(TempFuelTransactionErrorIDProperty, 0);

            base.Child_Create();
        }

        private void Child_Create(NullableDataReader rdr)
        {
            // Marks the object old after Child_Create has run, so an object built from a reader is
            // saved as an update.
            Child_Create();

            this.MarkOld();

            Fetch(rdr);
        }

        private void Child_Fetch(int criteria)
        {
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TempFuelTransactionErrorsGetByTransactionID"))
                {
                    //<> order of parameters added must match the order of arguments in the SP
                    command.Parameters.Add(connectionManager.CreateParameter("@p_TransactionID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // Only the first row is loaded, even if the transaction has several
                        // errors; an empty result throws.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.OrderLineItemGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads object with the rdr
        /// </summary>
        /// <param name="rdr">Reader with the Object returned</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Column names must match the result set of the stored procedure; GetInt32 and
            // GetString read them by name.
            int tempFuelTransactionErrorID = rdr.GetInt32("TempFuelTransactionErrorID");
            LoadProperty(TempFuelTransactionErrorIDProperty, tempFuelTransactionErrorID);
            LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty(ErrorDescriptionProperty, rdr.GetString("ErrorDescription"));
            LoadProperty(ColumnIDProperty, rdr.GetInt32("ColumnID"));
        }

        /// <summary>
        /// Saves the Object to the database
        /// </summary>
        ///<remarks>Any Parameters that need to be added should have their values loaded into
        ///properties within the child_Insert before making callto this method</remarks>
        private void Child_Insert(TempFuelTransaction parent)
        {
            // The parent's TransactionID is copied in before the parameters are built, so the
            // error row points to the transaction that was just saved.
            LoadProperty(TransactionIDProperty, parent.TransactionID);

            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TempFuelTransactionErrorInsert"))
                {
                    // The output parameter must be added first; the generated ID is read back from
                    // it after the insert runs.
                    command.Parameters.Add(connectionManager.CreateOutParameter("@p_TempFuelTransactionErrorID", System.Data.DbType.Int32));
                    //<> order of parameters added must match the order of arguments in the SP
					command.Parameters.Add(connectionManager.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
					command.Parameters.Add(connectionManager.CreateParameter("@p_ErrorDescription", ReadProperty(ErrorDescriptionProperty)));
					command.Parameters.Add(connectionManager.CreateParameter("@p_ColumnID", ReadProperty(ColumnIDProperty)));

                    // The ID is read back only after the insert succeeds, so a failed insert never
                    // changes the in-memory ID.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(), false, ExceptionResources.OrderLineItemNew, this);
                    //<> setting the id (e.g. automaticly generated id must be set) return the current value else pass through the ID that is specified
                    LoadProperty(TempFuelTransactionErrorIDProperty, (int)command.Parameters["@p_TempFuelTransactionErrorID"].Value);
                }
            }
        }

        /// <summary>
        /// Saves the Object to the database without a parent
        /// </summary>
        private void Child_Insert() // Used if needing a different insert than the Child_insert given the parameters
        {
            // Has no parent, so the TransactionID must already be set on the object before it is
            // saved.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TempFuelTransactionErrorInsert"))
                {
                    command.Parameters.Add(connectionManager.CreateOutParameter("@p_TempFuelTransactionErrorID", System.Data.DbType.Int32));
                    //<> order of parameters added must match the order of arguments in the SP
					command.Parameters.Add(connectionManager.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
					command.Parameters.Add(connectionManager.CreateParameter("@p_ErrorDescription", ReadProperty(ErrorDescriptionProperty)));
					command.Parameters.Add(connectionManager.CreateParameter("@p_ColumnID", ReadProperty(ColumnIDProperty)));

                    Function.CheckRowsAffected(command.ExecuteNonQuery(), false, ExceptionResources.OrderLineItemNew, this);
                    //<> setting the id (e.g. automaticly generated id must be set) return the current value else pass through the ID that is specified
                    LoadProperty(TempFuelTransactionErrorIDProperty, (int)command.Parameters["@p_TempFuelTransactionErrorID"].Value);
                }
            }
        }

        /// <summary>
        /// Inserts the Object into the database
        /// </summary>
        protected override void DataPortal_Insert()
        {
            // Same insert as the child paths, used when the object is saved as a root.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TempFuelTransactionErrorInsert"))
                {
                    command.Parameters.Add(connectionManager.CreateOutParameter("@p_TempFuelTransactionErrorID", System.Data.DbType.Int32));
                    //<> order of parameters added must match the order of arguments in the SP
					command.Parameters.Add(connectionManager.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
					command.Parameters.Add(connectionManager.CreateParameter("@p_ErrorDescription", ReadProperty(ErrorDescriptionProperty)));
					command.Parameters.Add(connectionManager.CreateParameter("@p_ColumnID", ReadProperty(ColumnIDProperty)));

                    Function.CheckRowsAffected(command.ExecuteNonQuery(), false, ExceptionResources.OrderLineItemNew, this);
                    //<> setting the id (e.g. automaticly generated id must be set) return the current value else pass through the ID that is specified
                    LoadProperty(TempFuelTransactionErrorIDProperty, (int)command.Parameters["@p_TempFuelTransactionErrorID"].Value);
                }
            }
        }

        /// <summary>
        /// Updates changes to the database, other behaviours can be defined here, too.
        /// </summary>
        ///<remarks>Any Parameters that need to be added should have their values loaded into
        ///properties within the Child_Update before making the callto this method</remarks>
        private void Child_Update()
        {
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TempFuelTransactionErrorUpdate"))
                {
                    //<> order of parameters added must match the order of arguments in the SP
					command.Parameters.Add(connectionManager.CreateParameter("@p_TempFuelTransactionErrorID", ReadProperty(TempFuelTransactionErrorIDProperty)));
					command.Parameters.Add(connectionManager.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
					command.Parameters.Add(connectionManager.CreateParameter("@p_ErrorDescription", ReadProperty(ErrorDescriptionProperty)));
					command.Parameters.Add(connectionManager.CreateParameter("@p_ColumnID", ReadProperty(ColumnIDProperty)));

                    // The true flag here and in the deletes differs from the false flag used on
                    // insert, so how the row count is checked differs from the inserts.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.OrderLineItemUpdate, this);
                }
            }
        }

        private void Child_DeleteSelf()
        {
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TempFuelTransactionErrorDelete"))
                {
                    //<> order of parameters added must match the order of arguments in the SP
					command.Parameters.Add(connectionManager.CreateParameter("@p_TransactionID", ReadProperty(TempFuelTransactionErrorIDProperty)));

                    Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.OrderLineItemDelete, this);
                }
            }
        }

        /// <summary>
        /// Deletes the Temp FuelTransaction Errors of the transaction
        /// </summary>
        private void Child_Delete()
        {
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TempFuelTransactionErrorDelete"))
                {
                    //<> order of parameters added must match the order of arguments in the SP
					command.Parameters.Add(connectionManager.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));

                    Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.OrderLineItemDelete, this);
                }
            }
        }
        #endregion

        #endregion
    }
}

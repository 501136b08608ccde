/*
 * A CSLA business object that writes one integration log entry through a stored procedure.
 * DataPortal_Create seeds TransactionData and the message type ID so a fresh object can be
 * validated at once. The caller fills in the integration ID, level, message and type, then calls
 * Save(ruleSet) to run the WebApi rules before the insert. The level and message type text
 * properties exist for validation; the insert sends only their ID counterparts, so the IDs must be
 * set by the time of saving.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Business.Integration
{
    [Serializable]
    public class IntegrationLog : BusinessBase<IntegrationLog>
    {
        #region Properties
        #region Business Properties

        /// <summary>
        /// Property metadata is private here, so rules and data access inside this class are the
        /// only code that can address these properties by their PropertyInfo.
        /// </summary>
        private static readonly PropertyInfo<Int32> IntegrationIDProperty =
            RegisterProperty<Int32>(c => c.IntegrationID);
        public Int32 IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
            set { SetProperty(IntegrationIDProperty, value); }
        }

        private static readonly PropertyInfo<Int32> IntegrationLogLevelIDProperty =
           RegisterProperty<Int32>(c => c.IntegrationLogLevelID);
        public Int32 IntegrationLogLevelID
        {
            get { return GetProperty(IntegrationLogLevelIDProperty); }
            set { SetProperty(IntegrationLogLevelIDProperty, value); }
        }


        private static readonly PropertyInfo<String> MessageProperty =
        RegisterProperty<String>(c => c.Message);
        public String Message
        {
            get { return GetProperty(MessageProperty); }
            set { SetProperty(MessageProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> LogDateProperty =
        RegisterProperty<DateTime>(c => c.LogDate);
        public DateTime LogDate
        {
            get { return GetProperty(LogDateProperty); }
            set { SetProperty(LogDateProperty, value); }
        }

        /// <summary>
        /// Seeded to an empty string in DataPortal_Create, because its length rule runs without a
        /// Required rule before it.
        /// </summary>
        private static readonly PropertyInfo<String> TransactionDataProperty =
        RegisterProperty<String>(c => c.TransactionData);
        public String TransactionData
        {
            get { return GetProperty(TransactionDataProperty); }
            set { SetProperty(TransactionDataProperty, value); }
        }

        private static readonly PropertyInfo<Int32> IntegrationLogMessageTypeIDProperty =
     RegisterProperty<Int32>(c => c.IntegrationLogMessageTypeID);
        public Int32 IntegrationLogMessageTypeID
        {
            get { return GetProperty(IntegrationLogMessageTypeIDProperty); }
            set { SetProperty(IntegrationLogMessageTypeIDProperty, value); }
        }
        #endregion

        #region not Business Properties

        /// <summary>
        /// Used for validation only: the level name is checked for length and existence, while
        /// DataPortal_Insert sends IntegrationLogLevelID instead.
        /// </summary>
        private static readonly PropertyInfo<String> IntegrationLogLevelProperty =
        RegisterProperty<String>(c => c.IntegrationLogLevel);
        public String IntegrationLogLevel
        {
            get { return GetProperty(IntegrationLogLevelProperty); }
            set { SetProperty(IntegrationLogLevelProperty, value); }
        }

        private static readonly PropertyInfo<String> IntegrationLogMessageTypeProperty =
        RegisterProperty<String>(c => c.IntegrationLogMessageType);
        public String IntegrationLogMessageType
        {
            get { return GetProperty(IntegrationLogMessageTypeProperty); }
            set { SetProperty(IntegrationLogMessageTypeProperty, value); }
        }


        #endregion
        #endregion

        #region rules
        /// <summary>
        /// Every rule goes into the WebApi rule set and the active set is restored to Default
        /// afterwards, so these rules apply only when that set is active.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.RuleSet = ObjectRulesetName.WebApi;

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(IntegrationIDProperty));
            BusinessRules.AddRule(new IntegrationIDExistsRule(IntegrationIDProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(IntegrationLogLevelProperty));
            // A level name of 12 or more characters fails here.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(IntegrationLogLevelProperty, 11));
            BusinessRules.AddRule(new IntegrationLogLevelIsExistsRule(IntegrationLogLevelProperty, IntegrationLogLevelIDProperty));
            // CSLA runs rules with lower priority numbers first, so Message is checked for
            // presence at priority 1 before its length rule at priority 2.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(MessageProperty) { Priority = 1 });
            BusinessRules.AddRule(new IntegrationLogMaxLenghtValidationRule(IntegrationLog.MessageProperty, "Message") { Priority = 2 });
            BusinessRules.AddRule(new IntegrationLogMaxLenghtValidationRule(IntegrationLog.TransactionDataProperty, "Transaction Data") { Priority = 1 });
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(IntegrationLogMessageTypeProperty));
            // A message type name of 8 or more characters fails here.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(IntegrationLogMessageTypeProperty, 7));
            BusinessRules.AddRule(new IntegrationLogMessageTypeIsExistsRule(IntegrationLogMessageTypeProperty, IntegrationLogMessageTypeIDProperty));

            BusinessRules.RuleSet = ObjectRulesetName.Default;
        }
        #endregion

        #region have right
        #region Rights Methods

        public static bool CanAddObject()
        {
            return true;
        }
        #endregion
        #endregion

        #region load data
        IntegrationLog()
        { /* require use of factory method */ }

        #endregion
        #region create class

        /// <summary>
        /// Creation goes through the data portal so DataPortal_Create sets its defaults before the
        /// caller sees the object.
        /// </summary>
        public static IntegrationLog NewIntegrationLog()
        {

            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IntegrationLog"));

            return DataPortal.Create<IntegrationLog>();
        }
        #endregion

        #region save
        /// <summary>
        /// Only the add right is checked, and it returns true, so this reaches base.Save directly;
        /// no rules are re-run here.
        /// </summary>
        public IntegrationLog Save()
        {
            if (this.IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IntegrationLog"));

            return base.Save();
        }
        /// <summary>
        /// Switches the active rule set, re-checks all rules for it, and then saves, leaving that
        /// rule set active afterwards.
        /// </summary>
        public IntegrationLog Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return Save();
        }
        #endregion

        #region row data

        #region insert
        /// <summary>
        /// The insert runs inside a TransactionScope, so an exception from the row check below
        /// rolls it back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Integration.IntegrationLogInsert"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", ReadProperty<int>(IntegrationIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationLogLevelID", ReadProperty<int>(IntegrationLogLevelIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Message", ReadProperty<string>(MessageProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionData", ReadProperty<string>(TransactionDataProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationLogMessageTypeID", ReadProperty<int>(IntegrationLogMessageTypeIDProperty)));
                    // The affected-row count from the procedure is passed to
                    // Function.CheckRowsAffected together with the IntegrationLogNew error
                    // resource and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.IntegrationLogNew, this);
                }
            }
        }
        #endregion
        #endregion
        #region insert

        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            this.LoadProperty(TransactionDataProperty, String.Empty); // to slove issue chenck rule crash because the value is null
            // Defaults the message type ID to Request, converted from the enum to its integer
            // value, so callers logging a request need not set it.
            this.LoadProperty(IntegrationLogMessageTypeIDProperty, Convert.ToInt32(FASTER.Application.Common.IntegrationLogMessageType.Request));
        }
        #endregion
    }
}

/*
 * Gathers a statement type and a date range, validates them against a chosen rule set, then runs
 * the Accounting.StatementProcess stored procedure and returns the statement ID it produces.
 * NewProcessBilling checks the UseAccountingStatementProcess permission before DataPortal_Create
 * fills in defaults. The type defaults to Billing, the start to the latest Billing statement's end
 * date or the Go Live setting, and the end to today's date. The instance Process selects a rule
 * set, checks rules and calls Save as a gate, then executes the private StatementProcessCommand,
 * which captures the user and carries the values to the data portal. Dates are stored as UTC and
 * returned as local time.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules.CommonRules;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Accounting;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Statement Process Class
    /// </summary>
    [Serializable]
    public class ProcessBilling : BusinessBase<ProcessBilling>
    {
        #region Data Access

        #region Private Data Members
        private static readonly PropertyInfo<string> StatementTypeProperty = RegisterProperty<string>(c => c.StatementType);

        /// <summary>
        /// Registered with explicit display names, which CSLA uses when it reports broken rules on
        /// these two dates.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ProcessStartDateProperty =
            RegisterProperty<DateTime>(typeof(ProcessBilling), new PropertyInfo<DateTime>("ProcessStartDate", "Process Start Date"));
        private static readonly PropertyInfo<DateTime> ProcessEndDateProperty =
            RegisterProperty<DateTime>(typeof(ProcessBilling), new PropertyInfo<DateTime>("ProcessEndDate", "Process End Date"));
        private static readonly PropertyInfo<int> StatementIDProperty = RegisterProperty<int>(c => c.StatementID);
        #endregion

        #endregion

        #region Properites
        /// <summary>
        /// Statememt Type
        /// </summary>
        public string StatementType
        {
            get
            {
                return GetProperty<string>(StatementTypeProperty);
            }
            set
            {
                SetProperty<string>(StatementTypeProperty, value);
            }
        }

        /// <summary>
        /// Process Start Date
        /// </summary>
        public DateTime ProcessStartDate
        {
            get
            {
                // The field holds UTC. The setter converts with Function.ToUtc and the getter
                // converts back with Function.ToLocalTime, so every read gives local time.
                return Function.ToLocalTime(GetProperty<DateTime>(ProcessStartDateProperty));
            }
            set
            {
                SetProperty<DateTime>(ProcessStartDateProperty, Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Process End Date
        /// </summary>
        public DateTime ProcessEndDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty<DateTime>(ProcessEndDateProperty));
            }
            set
            {
                SetProperty<DateTime>(ProcessEndDateProperty, Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Statement ID
        /// </summary>
        public int StatementID
        {
            get
            {
                return GetProperty<int>(StatementIDProperty);
            }
            set
            {
                SetProperty<int>(StatementIDProperty, value);
            }
        }
        #endregion

        #region Business Rules

        /// <summary>
        /// Check business rules
        /// </summary>
        /// <param name="ruleSetValue">RuleSet Value</param>
        public void CheckBusinessRules(string ruleSetValue)
        {
            // Only switches the active rule set; nothing is checked until CheckAllRules or another
            // CheckRules call follows.
            BusinessRules.RuleSet = ruleSetValue;
        }

        /// <summary>
        /// Check all rules validation
        /// </summary>
        public void CheckAllRules()
        {
            // Runs the rules of whichever rule set is active, so call CheckBusinessRules first to
            // choose WebApi or WebApiBillingRule.
            BusinessRules.CheckRules();
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Each AddRule joins the rule set that is active at that moment, so the order of these
            // assignments decides which rules belong together.
            BusinessRules.RuleSet = "WebApi";
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(StatementTypeProperty));
            // Compares ProcessEndDate against ProcessStartDate, both as stored in UTC. This rule
            // and Required run only while WebApi is active.
            BusinessRules.AddRule(new CompareDateTime(ProcessEndDateProperty, ProcessStartDateProperty));
            BusinessRules.RuleSet = "WebApiBillingRule";
            // The statement check is the only rule in WebApiBillingRule, so checking WebApi does
            // not run it, and checking WebApiBillingRule does not run Required or the date
            // comparison.
            BusinessRules.AddRule(new ProcessBillingStatementRule(StatementIDProperty));
            // Restored to Default, so the object leaves rule setup with the default set active,
            // and this method adds no rules to that set.
            BusinessRules.RuleSet = "Default";
        }
        #endregion

        #region Authorization Rules
        /// <summary>
        /// Check for add permission
        /// </summary>
        /// <returns>true if the user has permission to add a new Schedule, otherwise false</returns>
        public static bool CanAddObject()
        {
            // The static Process overload does not call this check.
            return AccountingPermission.Check(AccountingPerm.UseAccountingStatementProcess);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Private default constructor
        /// </summary>
        private ProcessBilling()
        { }
        #endregion

        #region Statement Process Methods

        #region New
        /// <summary>
        /// Create 
        /// </summary>
        /// <returns>Billing</returns>
        public static ProcessBilling NewProcessBilling()
        {
            // The permission check comes before the data portal call, so a refused caller gets a
            // SecurityException and no defaults are read from the database.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ProcessBilling"));
                
            return DataPortal.Create<ProcessBilling>();
        }
        #endregion

        #region StatementProcess

        /// <summary>
        /// Dataportal Process Statement
        /// </summary>
        /// <param name="ruleSet">Rule Set to check at business layer</param>
        /// <returns>Return Statement ID</returns>
        public Int32 Process(string ruleSet)
        {
            // The chosen rule set stays active after the call returns.
            BusinessRules.RuleSet = ruleSet;
            // The result is not inspected here. Save throws while broken rules remain, which stops
            // the run before the command executes.
            BusinessRules.CheckRules();
            Save();
            // Arguments come from the property getters, so the dates go in as local time. The
            // command converts them with ToUtc, so each date goes UTC to local to UTC before it
            // reaches the procedure.
            StatementProcessCommand result = DataPortal.Execute<StatementProcessCommand>
                (new StatementProcessCommand(StatementType, ProcessStartDate, ProcessEndDate));

            // The returned ID comes from the command's output parameter; this instance's own
            // StatementID property is not updated.
            return result.StatementID;
        }
        #endregion

        #region Process
        /// <summary>
        /// Static Process Method
        /// </summary>
        /// <param name="statementType">Statement Type</param>
        /// <param name="startDate">Start Date</param>
        /// <param name="endDate">End Date</param>
        /// <returns>Statement ID</returns>
        public static Int32 Process(string statementType, DateTime startDate, DateTime endDate)
        {
            // This overload performs no permission check and no rule validation. The dates are
            // passed as given and converted with ToUtc inside the command.
            StatementProcessCommand result = DataPortal.Execute<StatementProcessCommand>
                (new StatementProcessCommand(statementType, startDate, endDate));

            return result.StatementID;
        }
        #endregion

        #region Create
        /// <summary>
        /// Data Portal Create ProcessBilling
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            //Set Statement Type to Billing By Default
            LoadProperty<string>(StatementTypeProperty, StringResources.Billing);

            // Start defaults to the current date and time and end to today at midnight. The start
            // is replaced below when a Billing statement or the Go Live setting is found.
            DateTime startDate = DateTime.Now;
            DateTime endDate = DateTime.Now.Date;

            // Only statements of type Billing are considered when picking the start date.
            StatementInfoList statementInfoList = StatementInfoList.GetInfoList(StringResources.Billing);

            if (statementInfoList.Count > 0)
            {
                //Set Latest/Max EndDate as start date
                StatementInfo statementInfo = statementInfoList.First(x => x.EndDate == statementInfoList.Max(y => y.EndDate));
                if (statementInfo != null)
                {
                    // The latest end date is cut to midnight, so an end date with a time of day
                    // yields a start at the beginning of that same day.
                    startDate = statementInfo.EndDate.Date;
                }
            }
            else
            {
                //Set Go Live TimeStamp as start date.
                CustomerDetails customerDetails = CustomerDetails.GetBySetting("Go Live DB Created Date");

                if (customerDetails != null)
                {
                    // The Go Live value keeps its time of day, unlike the statement branch, which
                    // keeps only the date.
                    startDate = customerDetails.Value;
                }
            }
            // Assigned through the setters, so both dates are converted to UTC for storage.
            ProcessStartDate = startDate;
            ProcessEndDate = endDate;

            // The base create runs after the defaults are in place, so whatever it checks sees
            // these values.
            base.DataPortal_Create();
        }

        #endregion
        /// <summary>
        /// Dataportal Process Statement
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {

        }
        #endregion

        #region StatementProcess Command Class

        /// <summary>
        /// Carries the type, the dates and the user ID to where the data portal executes it, and
        /// returns the generated statement ID in _statementID.
        /// </summary>
        [Serializable()]
        private class StatementProcessCommand : CommandBase<StatementProcessCommand>
        {
            #region Data Access

            #region Private Fields

            private string
                _statementType = null;
            private DateTime
                _startDate;
            private DateTime
                _endDate;
            private int
                _createdUserID;
            private int
                _statementID;
            #endregion
            #endregion
            #region Properties
            /// <summary>
            /// Returns Statement Type
            /// </summary>
            public string StatementType
            {
                get { return _statementType; }
                set { _statementType = value; }
            }
            /// <summary>
            /// Returns Start Date
            /// </summary>
            public DateTime StartDate
            {
                get { return _startDate; }
                set { _startDate = value; }
            }
            /// <summary>
            /// Returns End Date
            /// </summary>
            public DateTime EndDate
            {
                get { return _endDate; }
                set { _endDate = value; }
            }
            /// <summary>
            /// Created User ID
            /// </summary>
            public int CreatedUserID
            {
                get { return _createdUserID; }
                set { _createdUserID = value; }
            }
            /// <summary>
            /// Returns Statement ID
            /// </summary>
            public Int32 StatementID
            {
                get { return _statementID; }
                set { _statementID = value; }
            }

            #endregion

            #region Constructor
            /// <summary>
            /// Public Statement Process Constructor
            /// </summary>
            /// <param name="statementType">Statement Type</param>
            /// <param name="startDate">Start Date</param>
            /// <param name="endDate">End Date</param>
            public StatementProcessCommand(string statementType, DateTime startDate, DateTime endDate)
            {
                _statementType = statementType;
                _startDate = startDate;
                _endDate = endDate;
                // The user ID sent is the one read when the command is built, before the command
                // travels through the data portal.
                _createdUserID = Function.GetCurrentUserID();
                // Stays zero until DataPortal_Execute reads the output parameter.
                _statementID = 0;
            }
            #endregion

            #region Data Portal Execute
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager tm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = tm.CreateCommand(CommandType.StoredProcedure, "Accounting.StatementProcess"))
                    {
                        cmd.Parameters.Add(tm.CreateParameter("@StatementType", this.StatementType));
                        // ToUtc is applied here to whatever dates the command holds, whichever
                        // Process overload built it.
                        cmd.Parameters.Add(tm.CreateParameter("@StartDate", Function.ToUtc(this.StartDate)));
                        cmd.Parameters.Add(tm.CreateParameter("@EndDate", Function.ToUtc(this.EndDate)));
                        cmd.Parameters.Add(tm.CreateParameter("@CreatedUserID", this.CreatedUserID));
                        cmd.Parameters.Add(tm.CreateOutParameter("@StatementID", DbType.Int32));

                        // A timeout of 0 lets the command run without a time limit.
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();

                        // The procedure must set @StatementID; a DBNull output value would make
                        // this cast throw InvalidCastException.
                        _statementID = (int)cmd.Parameters["@StatementID"].Value;
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}

/*
 * A CSLA business object that records one execution-history row for an integration and checks
 * whether any history exists for a given integration. New instances come from
 * NewIntegrationExecutionHist through the data portal, get validated against the WebApi rule set
 * when saved with that set, and are written by DataPortal_Insert through a stored procedure. The
 * nested command object carries an integration ID to the data portal, runs an existence procedure
 * there, and carries back a boolean. All rights checks return true, so the security branches in
 * the factory and Save never throw as written.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;

namespace FASTER.Business.Integration
{
    [Serializable]
    public class IntegrationExecutionHist : BusinessBase<IntegrationExecutionHist>
    {
        #region properties
        #region Business Properties

        /// <summary>
        /// Registered through CSLA so GetProperty and SetProperty route changes through rule
        /// checking and dirty tracking, and so AddBusinessRules can attach rules to it.
        /// </summary>
        public static readonly PropertyInfo<Int32> IntegrationIDProperty = RegisterProperty<Int32>(c => c.IntegrationID);
        public Int32 IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
            set { SetProperty(IntegrationIDProperty, value); }
        }

        public static readonly PropertyInfo<Int32> IntegrationExecutionStatusIDProperty = RegisterProperty<Int32>(c => c.IntegrationExecutionStatusID);
        public Int32 IntegrationExecutionStatusID
        {
            get { return GetProperty(IntegrationExecutionStatusIDProperty); }
            set { SetProperty(IntegrationExecutionStatusIDProperty, value); }
        }

        public static readonly PropertyInfo<Int32> FuelVendorIDProperty = RegisterProperty<Int32>(c => c.FuelVendorID);
        public Int32 FuelVendorID
        {
            get { return GetProperty(FuelVendorIDProperty); }
            set { SetProperty(FuelVendorIDProperty, value); }
        }

        /// <summary>
        /// Status is validated but is not passed to the insert procedure; only the numeric status
        /// ID is.
        /// </summary>
        public static readonly PropertyInfo<String> StatusProperty = RegisterProperty<String>(c => c.Status);
        public String Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }
        
        #endregion
        #endregion

        #region Business Rules
        /// <summary>
        /// All custom rules are registered under the WebApi rule set and the active set is then put
        /// back to Default, so these checks run only when the active rule set is WebApi, for
        /// example through Save(ruleSet) with that set.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.RuleSet = ObjectRulesetName.WebApi;

            BusinessRules.AddRule(new Required(IntegrationIDProperty));
            BusinessRules.AddRule(new IntegrationIDExistsRule(IntegrationIDProperty));
            BusinessRules.AddRule(new Required(StatusProperty));
            // A Status longer than 21 characters, say 22, fails here as a broken rule.
            BusinessRules.AddRule(new MaxLength(StatusProperty, 21));
            BusinessRules.AddRule(new IntegrationExecutionStatusIsExistsRule(StatusProperty, IntegrationExecutionStatusIDProperty));
            BusinessRules.RuleSet = ObjectRulesetName.Default;
        }
        #endregion

        #region custom rule
        /// <summary>
        /// Leaves the active rule set switched to ruleSet afterwards, so later CheckRules calls and
        /// property changes evaluate that set until something resets it.
        /// </summary>
        public void AddCustomBusinessRule(string ruleSet, IBusinessRule businessRule)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.AddRule(businessRule);
        }
        #endregion

        #region contructor
        /// <summary>
        /// Private so instances are made only through the data portal factory.
        /// </summary>
        private IntegrationExecutionHist() { }
        #endregion
        #region have right
        #region Rights Methods

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }
        #endregion
        #endregion

        #region create class
        /// <summary>
        /// A null or empty ruleSet makes DataPortal_Create run the rules at once; any other value
        /// skips that check and leaves validation to a later Save(ruleSet).
        /// </summary>
        public static IntegrationExecutionHist NewIntegrationExecutionHist(String ruleSet = null)
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IntegrationExecutionHist"));

            return DataPortal.Create<IntegrationExecutionHist>(ruleSet);
        }
        #endregion

        #region Exist Class
        /// <summary>
        /// Runs the nested command through the data portal and returns only its IsExist flag.
        /// </summary>
        public static bool IntegrationExecutionHistIsExist(int integrationID)
        {
            return DataPortal.Execute(new IntegrationExecutionHistExistCommand(integrationID)).IsExist;
        }
        #endregion

        #region save
        /// <summary>
        /// The checks run in order delete, add, edit, and the edit check applies to every save,
        /// including new and deleted objects.
        /// </summary>
        public IntegrationExecutionHist Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "IntegrationExecutionHist"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IntegrationExecutionHist"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "IntegrationExecutionHist"));

            return base.Save();

        }
        /// <summary>
        /// Switches the active rule set and re-runs every rule for it before saving, so broken
        /// WebApi rules are recorded before base.Save is reached.
        /// </summary>
        public IntegrationExecutionHist Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            this.BusinessRules.CheckRules();
            return Save();
        }
        #endregion
        #region row data

        #region insert
        /// <summary>
        /// RunLocal makes the create step run on the client without a trip to the data portal
        /// server.
        /// </summary>
        [Csla.RunLocal]
        private void DataPortal_Create(String ruleSet)
        {
            if (String.IsNullOrEmpty(ruleSet))
                this.BusinessRules.CheckRules();
        }
        #endregion
        #region Update
        /// <summary>
        /// The insert runs inside a TransactionScope, so it commits or rolls back with any outer
        /// transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.IntegrationExecutionHistInsert"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", ReadProperty<Int32>(IntegrationIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationExecutionStatusID", ReadProperty<Int32>(IntegrationExecutionStatusIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelVendorID", ReadProperty<Int32>(FuelVendorIDProperty)));
               
                    cmd.ExecuteNonQuery(true);
                }
            }
        }
        #endregion
        #endregion

        #region exist command
        /// <summary>
        /// Command object that carries the integration ID to the data portal and the existence flag
        /// back to the caller.
        /// </summary>
        [Serializable]
        private class IntegrationExecutionHistExistCommand : CommandBase<IntegrationExecutionHistExistCommand>
        {
            public IntegrationExecutionHistExistCommand(int integrationID)
            {
                LoadProperty(IntegrationIDProperty, integrationID);
            }

            #region business properties

            public static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(p => p.IntegrationID);
            public int IntegrationID
            {
                get { return ReadProperty(IntegrationIDProperty); }
                set { LoadProperty(IntegrationIDProperty, value); }
            }

            public static readonly PropertyInfo<bool> IsExistExecutionHist = RegisterProperty<bool>(p => p.IsExist);
            public bool IsExist
            {
                get { return ReadProperty(IsExistExecutionHist); }
                set { LoadProperty(IsExistExecutionHist, value); }
            }
            #endregion

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.IntegrationExecutionHistIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_integrationID", IntegrationID));
                        // A null scalar counts as no history; a numeric result converts as 0 to
                        // false and any other number to true.
                        object result = cmd.ExecuteScalar();
                        if (result != null)
                            IsExist = Convert.ToBoolean(result);
                        else
                           IsExist = false;
                    }
                }
            }
        }
        #endregion
    }
}

/*
 * Holds one idle-hours reading for an asset engine and inserts it as a new row. Validation lives
 * in the "WebApi" rule set, which Save(ruleSet) selects and checks before the inherited save. The
 * data portal then calls DataPortal_Insert, which rejects a reading whose asset and UTC date
 * already exist and otherwise runs the insert procedure. Add permission gates both the factory and
 * the saving of a new object.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetEngineIdleHours : BusinessBase<AssetEngineIdleHours>
    {
        //Property Declaration
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> IdleHoursDateProperty = RegisterProperty(c => c.IdleHoursDate);
        public DateTime IdleHoursDate
        {
            get { return GetProperty(IdleHoursDateProperty); }
            set { SetProperty(IdleHoursDateProperty, value); }
        }

        private static readonly PropertyInfo<decimal> IdleHoursProperty = RegisterProperty(c => c.IdleHours);
        public decimal IdleHours
        {
            get { return GetProperty(IdleHoursProperty); }
            set { SetProperty(IdleHoursProperty, value); }
        }

        private static readonly PropertyInfo<string> VinSerialProperty = RegisterProperty(c => c.VinSerial);
        public string VinSerial
        {
            get { return GetProperty(VinSerialProperty); }
            set { SetProperty(VinSerialProperty, value); }
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Rules added after this line belong to the "WebApi" set, so they run only while that
            // set is active, as Save(ruleSet) arranges; the default set gets only the base rules.
            BusinessRules.RuleSet = "WebApi";

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(VinSerialProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(VinSerialProperty, 25));
            // VinSerialIsExistsRule is given both the VinSerial and AssetID properties, so its
            // result can depend on the pair rather than on VinSerial alone.
            BusinessRules.AddRule(new VinSerialIsExistsRule(VinSerialProperty, AssetIDProperty, 1));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(IdleHoursProperty));
            BusinessRules.AddRule(new GreaterThan<decimal>(IdleHoursProperty, 0.0M));
            // Priority 1 runs this check after the priority-0 rules; with CSLA's default settings
            // it is skipped once one of those has already failed.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(IdleHoursProperty, 9999999999999.99999M) { Priority = 1 });
        }

        public AssetEngineIdleHours() { }

        #region Authorization Rules
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetEngineIdleHoursAdd);
        }
        #endregion

        public static AssetEngineIdleHours NewAssetEngineIdleHours()
        {
            if (!CanAddObject()) throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "Asset Engine Idle Hours"));
            return DataPortal.Create<AssetEngineIdleHours>();
        }

        //Overload Save() function--Authorization checked by Engine/hours Add
        public AssetEngineIdleHours Save()
        {
            // Only a new object is checked here; saving an existing one passes no permission test
            // in this method.
            if (IsNew && !CanAddObject()) throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "Asset Engine Idle Hours"));

            return base.Save();
        }
        public AssetEngineIdleHours Save(string ruleSet)
        {
            // Switching the rule set and rechecking before Save() makes the object's validity
            // reflect the chosen set; for example, Save("WebApi") validates VinSerial and
            // IdleHours, and the inherited save refuses the object if any of them is broken.
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return Save();
        }

        #region Data Access - Insert

        /// <summary>
        /// Called by CSLA.Net to insert the business object.
        /// </summary>
        [Transactional(TransactionalTypes.EnterpriseServices)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Property authorization is bypassed so the public getters passed to CheckInsert
                // can read values without per-property checks.
                using (BypassPropertyChecks)
                { 
                    // The duplicate check runs before the insert command, so a repeat of the same
                    // asset and date fails with a DataPortalException and no row is written.
                    CheckInsert(AssetID, IdleHoursDate);

                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineIdleHoursInsert"))
                    {
                        SetParameters(cm, cmd);

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(enableDeadlockRetry: true), true, ExceptionResources.AssetEngineIdleHoursNew, this);
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the insert parameters; VinSerial is not among them and only takes part in
        /// validation.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            // The date goes through Function.ToUtc both here and in CheckInsert, so the existence
            // check compares the same value that the insert stores.
            cmd.Parameters.Add(ctx.CreateParameter("@p_IdleHoursDate", Function.ToUtc(ReadProperty(IdleHoursDateProperty))));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IdleHours", ReadProperty(IdleHoursProperty)));            
            // The creating user and identity name come from the current user, which must be a
            // ZENNOTIAIdentity or the cast throws.
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        private void CheckInsert(int assetID, DateTime idleHoursDate)
        {
            bool exist = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {                
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "asset.EngineIdleHoursExists"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IdleHoursDate", Function.ToUtc(idleHoursDate)));

                    // Any scalar other than null counts as an existing reading; when the procedure
                    // returns no row, ExecuteScalar yields null and exist stays false.
                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        #endregion
    }
}

/*
 * Holds the replacement and depreciation settings for one incoming asset as a CSLA business
 * object, with every value kept in CSLA managed property fields. Range rules registered in
 * AddBusinessRules are checked as properties are set, and a broken rule makes the object invalid.
 * Objects built from a reader are marked as children that are already saved, so a parent object is
 * expected to drive persistence. The parent calls Insert with its own asset ID, and Insert sends
 * the stored field values to a stored procedure. ExpireDate is stored in UTC and only converted to
 * local time when read through its property.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using Csla.Core;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable lets the CSLA data portal copy this object between client and server.
    /// </summary>
    [Serializable]
    public class IncomingAssetReplace : BusinessBase<IncomingAssetReplace>
    {
        #region " Attribute "

        /// <summary>
        /// Serves as the object's identity through GetIdValue, but Insert does not send it; it uses
        /// the ID passed in by the caller instead.
        /// </summary>
        private static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Limited to the range -2.0 to 2.0 inclusive by the Min and Max rules in AddBusinessRules.
        /// </summary>
        private static PropertyInfo<decimal> ConditionFactorProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("ConditionFactor", "Condition Factor"));
        public decimal ConditionFactor
        {
            get
            {
                return GetProperty(ConditionFactorProperty);
            }
            set
            {
                SetProperty(ConditionFactorProperty, value);
            }
        }

        private static PropertyInfo<Nullable<int>> DeprecLifeExpectProperty = RegisterProperty<Nullable<int>>(new PropertyInfo<Nullable<int>>("DeprecLifeExpect", "Deprec Life Expect"));
        public Nullable<int> DeprecLifeExpect
        {
            get
            {
                return GetProperty(DeprecLifeExpectProperty);
            }
            set
            {
                SetProperty(DeprecLifeExpectProperty, value);
            }
        }

        private static PropertyInfo<Nullable<DateTime>> ExpireDateProperty = RegisterProperty<Nullable<DateTime>>(new PropertyInfo<Nullable<DateTime>>("ExpireDate", "Expire Date"));
        /// <summary>
        /// Reading converts the stored UTC value to local time and writing converts back to UTC, so
        /// a local value that is set comes back unchanged when read.
        /// </summary>
        public Nullable<DateTime> ExpireDate
        {
            get
            {
                // GetProperty runs CSLA read authorization; internal code such as Insert uses
                // ReadProperty to get the raw UTC value.
                return Function.ToLocalTime(GetProperty(ExpireDateProperty));
            }
            set
            {
                SetProperty(ExpireDateProperty, Function.ToUtc(value));
            }
        }

        private static PropertyInfo<decimal> InflationRateProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("InflationRate", "Inflation Rate"));
        public decimal InflationRate
        {
            get
            {
                return GetProperty(InflationRateProperty);
            }
            set
            {
                SetProperty(InflationRateProperty, value);
            }
        }

        private static PropertyInfo<decimal> ReplaceCollectedProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("ReplaceCollected", "Replace Collected"));
        /// <summary>
        /// Capped at 9999999.99; no lower bound is set, so negative amounts pass validation.
        /// </summary>
        public decimal ReplaceCollected
        {
            get
            {
                return GetProperty(ReplaceCollectedProperty);
            }
            set
            {
                SetProperty(ReplaceCollectedProperty, value);
            }
        }

        private static PropertyInfo<Nullable<int>> ReplaceFundIDProperty = RegisterProperty<Nullable<int>>(new PropertyInfo<Nullable<int>>("ReplaceFundID", "Replace Fund ID"));
        public Nullable<int> ReplaceFundID
        {
            get
            {
                return GetProperty(ReplaceFundIDProperty);
            }
            set
            {
                SetProperty(ReplaceFundIDProperty, value);
            }
        }

        private static PropertyInfo<Nullable<int>> ReplaceGroupIDProperty = RegisterProperty<Nullable<int>>(new PropertyInfo<Nullable<int>>("ReplaceGroupID", "Replace Group ID"));
        public Nullable<int> ReplaceGroupID
        {
            get
            {
                return GetProperty(ReplaceGroupIDProperty);
            }
            set
            {
                SetProperty(ReplaceGroupIDProperty, value);
            }
        }

        private static PropertyInfo<decimal> ResidualValueProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("ResidualValue", "Residual Value"));
        public decimal ResidualValue
        {
            get
            {
                return GetProperty(ResidualValueProperty);
            }
            set
            {
                SetProperty(ResidualValueProperty, value);
            }
        }

        private static PropertyInfo<decimal> SalvageRateProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("SalvageRate", "Salvage Rate"));
        public decimal SalvageRate
        {
            get
            {
                return GetProperty(SalvageRateProperty);
            }
            set
            {
                SetProperty(SalvageRateProperty, value);
            }
        }

        private static PropertyInfo<Nullable<int>> UsefulLifeProperty = RegisterProperty<Nullable<int>>(new PropertyInfo<Nullable<int>>("UsefulLife", "Useful Life"));
        public Nullable<int> UsefulLife
        {
            get
            {
                return GetProperty(UsefulLifeProperty);
            }
            set
            {
                SetProperty(UsefulLifeProperty, value);
            }
        }

        private static PropertyInfo<string> ReplaceFundDescProperty = RegisterProperty<string>(new PropertyInfo<string>("ReplaceFundDesc", "Replace Fund Description"));
        /// <summary>
        /// Insert does not send this description or ReplaceGroupDesc; only the matching IDs are
        /// saved.
        /// </summary>
        public string ReplaceFundDesc
        {
            get
            {
                return GetProperty(ReplaceFundDescProperty);
            }
            set
            {
                SetProperty(ReplaceFundDescProperty, value);
            }
        }

        private static PropertyInfo<string> ReplaceGroupDescProperty = RegisterProperty<string>(new PropertyInfo<string>("ReplaceGroupDesc", "Replace Group Description"));
        public string ReplaceGroupDesc
        {
            get
            {
                return GetProperty(ReplaceGroupDescProperty);
            }
            set
            {
                SetProperty(ReplaceGroupDescProperty, value);
            }
        }

        //Meter
        private static readonly PropertyInfo<Nullable<int>> MeterIDProperty = RegisterProperty<Nullable<int>>(c => c.MeterID);
        /// <summary>
        /// Registered with a lambda, so CSLA takes the property name from the expression. Of the
        /// three meter properties, only this ID is passed to Insert.
        /// </summary>
        public Nullable<int> MeterID
        {
            get
            {
                return GetProperty(MeterIDProperty);
            }
            set
            {
                SetProperty(MeterIDProperty, value);
            }
        }

        private static PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
        public string MeterDesc
        {
            get
            {
                return GetProperty(MeterDescProperty);
            }
            set
            {
                SetProperty(MeterDescProperty, value);
            }
        }

        /// <summary>
        /// Unlike the other property fields, this one is public, so outside code can use it in
        /// rules or in CSLA property calls.
        /// </summary>
        public static readonly PropertyInfo<Nullable<int>> MeterTypeIDProperty = RegisterProperty<Nullable<int>>(c => c.MeterTypeID);
        public Nullable<int> MeterTypeID
        {
            get
            {
                return GetProperty(MeterTypeIDProperty);
            }
            set
            {
                SetProperty(MeterTypeIDProperty, value);
            }
        }
        #endregion

        #region " Validation Rules "

        /// <summary>
        /// Calling the base first keeps any rules it registers. Apart from ConditionFactor, the
        /// rules set upper limits only. For example, setting SalvageRate to 10.5 breaks its 9.99999
        /// limit and makes IsValid false, while -3 passes.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new MinValue<decimal>(ConditionFactorProperty, -2.0m));
            BusinessRules.AddRule(new MaxValue<decimal>(ConditionFactorProperty, 2.0m));
            BusinessRules.AddRule(new MaxValue<int>(DeprecLifeExpectProperty, 9999));
            BusinessRules.AddRule(new MaxValue<decimal>(ReplaceCollectedProperty, 9999999.99m));
            BusinessRules.AddRule(new MaxValue<decimal>(ResidualValueProperty, 9.99999m));
            BusinessRules.AddRule(new MaxValue<decimal>(SalvageRateProperty, 9.99999m));
            BusinessRules.AddRule(new MaxValue<decimal>(InflationRateProperty, 999999.99999m));
            BusinessRules.AddRule(new MaxValue<int>(UsefulLifeProperty, 9999));
        }

        #endregion

        #region " Constructors "
        /// <summary>
        /// Private, so outside code must create new instances through NewAssetReplace and the data
        /// portal.
        /// </summary>
        private IncomingAssetReplace()
        {
            
        }

        /// <summary>
        /// MarkAsChild means this object is saved only through its parent. MarkOld clears the new
        /// and dirty flags, so the loaded object counts as matching the database.
        /// </summary>
        internal IncomingAssetReplace(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }
        #endregion
        #region " Methods "

        /// <summary>
        /// CSLA uses the value returned here to identify and compare instances, so two objects with
        /// the same AssetID share an identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }
        #endregion

        #region " Factory Methods "

        /// <summary>
        /// This and the other Can methods return true with no checks, so the security exception in
        /// NewAssetReplace cannot be raised as the code stands.
        /// </summary>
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

        /// <summary>
        /// The permission check runs before any data portal call, so a refused create fails before
        /// any object exists.
        /// </summary>
        public static IncomingAssetReplace NewAssetReplace()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetReplace"));

            return DataPortal.Create<IncomingAssetReplace>();
        }

        /// <summary>
        /// Called by the owning object after it has its own asset ID. The using blocks dispose the
        /// command and then the connection, even when the call throws.
        /// </summary>
        internal void Insert(int incomingAssetID)
        {
            // Passing null asks GetMultiTennantManager for a connection manager without naming a
            // specific target, so the manager picks the connection.
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceInsert"))
                {
                    // The caller's incomingAssetID is sent instead of the AssetID property, which
                    // links the row to the parent that was just saved.
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID",incomingAssetID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ConditionFactor", ReadProperty(ConditionFactorProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_DeprecLifeExpect", ReadProperty(DeprecLifeExpectProperty)));
                    // ReadProperty returns the stored UTC value, so the database gets UTC rather
                    // than the local time the ExpireDate getter would return.
                    cmd.Parameters.Add(cm.CreateParameter("@p_ExpireDate", ReadProperty(ExpireDateProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_InflationRate", ReadProperty(InflationRateProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReplaceCollected", ReadProperty(ReplaceCollectedProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReplaceFundID", ReadProperty(ReplaceFundIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReplaceGroupID", ReadProperty(ReplaceGroupIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ResidualValue", ReadProperty(ResidualValueProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_SalvageRate", ReadProperty(SalvageRateProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_UsefulLife", ReadProperty(UsefulLifeProperty)));
                    // Sends the current CSLA user's identity name so the procedure knows who made
                    // the change.
                    cmd.Parameters.Add(cm.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    cmd.Parameters.Add(cm.CreateParameter("@p_MeterID", ReadProperty(MeterIDProperty)));
                    // The affected-row count goes to CheckRowsAffected along with the
                    // AssetReplaceNew message and this object, so the shared helper decides
                    // whether the insert counts as having failed.
                    int rowAffected = cmd.ExecuteNonQuery(true);
                    FASTER.Application.Common.Function.CheckRowsAffected(rowAffected, true, ExceptionResources.AssetReplaceNew, this);
                }
            }
        }
        #endregion
    }
}

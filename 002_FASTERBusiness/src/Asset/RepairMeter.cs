using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
namespace FASTER.Business.Asset
{
    /// <summary>
    /// RepairMeter(Editable Child object).<br />
    /// This is a generated <see cref="RepairMeter"/> business object.
    /// </summary>
    [Serializable]
    public class RepairMeter : DeadlockRetryBusinessBase<RepairMeter>
    {
        static int _forceInit = 0;

        #region Business Properties
        /// <summary>
        /// Gets or sets the Repair ID value
        /// </summary>
        static readonly Csla.PropertyInfo<Int32> RepairIDProperty = RegisterProperty<Int32>(typeof(RepairMeter), new Csla.PropertyInfo<Int32>("RepairID", "Repair ID"));
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            set { SetProperty(RepairIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Meter Transaction ID value
        /// </summary>
        static readonly Csla.PropertyInfo<Int32> MeterTransactionIDProperty = RegisterProperty<Int32>(typeof(RepairMeter), new Csla.PropertyInfo<Int32>("MeterTransactionID", "Meter Transaction ID"));
        public int MeterTransactionID
        {
            get { return GetProperty(MeterTransactionIDProperty); }
            set { SetProperty(MeterTransactionIDProperty, value); }
        }

        #endregion Business Properties

        #region Business Rules

        /// <summary>
        /// Set up business rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Both IDs must be at least 1; the default of 0 fails these rules until a real value
            // is assigned.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(RepairIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(MeterTransactionIDProperty, 1));
        }

        /// <summary>
        /// Called when an checked object
        /// is being deserialized.
        /// </summary>
        /// <param name="context">
        /// Serialization context object.
        /// </param>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }

        #endregion Business Rules

        #region Constructor

        /// <summary>
        /// Prevents a default instance of the <see cref="RepairMeter"/> class from being created.
        /// </summary>
        private RepairMeter()
        {
            _forceInit = 0;
            // Saved only through its parent, never on its own.
            this.MarkAsChild();
        }

        #endregion Constructor

        #region Factory Methods

        internal static RepairMeter NewRepairMeter()
        {
            return DataPortal.CreateChild<RepairMeter>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads default values for the <see cref="FASTER.Business.Asset.RepairMeter"/> object properties.
        /// </summary>
        protected override void Child_Create()
        {
            // Starts at 0; Child_Insert replaces it with the parent transaction's ID.
            LoadProperty(MeterTransactionIDProperty, 0);
        }

        /// <summary>
        /// Inserts a new <see cref="FASTER.Business.Asset.RepairMeter"/> object in the database.
        /// </summary>
        private void Child_Insert(AssetMeterTransaction assetMeterTransaction)
        {
            
            FASTER.Application.Common.Logger.Info("RepairMeter Child_Insert");

            // Set before CheckInsert and the insert so the link uses the transaction just saved by
            // the parent.
            LoadProperty(MeterTransactionIDProperty, assetMeterTransaction.MeterTransactionID);
            using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A repair may hold only one meter link; an existing row for this repair raises
                // EntityExist.
                this.CheckInsert(ReadProperty(RepairIDProperty));
                using (FASTER.Application.Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairMeterInsert"))
                {
                    #region " Set Parameter "
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", ReadProperty(RepairIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTransactionID", ReadProperty(MeterTransactionIDProperty)));
                    #endregion " Set Parameter "
                    // The deadlock retry setting follows the parent transaction so retries are
                    // handled in one place.
                    using (BypassPropertyChecks)
                    {
                        // по умолчанию параметр комманды espiRetryDeadlock установлен в false в другом случае обработка дедлока делается в классах выше
                        base.EnableDeadlockRetry = assetMeterTransaction.EnableDeadlockRetry;
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(base.EnableDeadlockRetry), true, ExceptionResources.RepairMeterNew, this);
                    }
                }
            }
            // After a successful insert the object is no longer new, so a later save will not
            // insert it again.
            MarkOld();
        }

        /// <summary>
        /// Checks Insert.
        /// </summary>
        private void CheckInsert(int repairID)
        {
            bool exist = false;
            using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (FASTER.Application.Common.CommandWrapper cmd= ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairMeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", ReadProperty(RepairIDProperty)));
                    // Any result for the repair ID counts as an existing link.
                    exist = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exist)
            {
                throw new Csla.DataPortalException(
                  FASTER.Application.Common.StringResources.EntityExist, this);
            }
        }

        #endregion
    }
}

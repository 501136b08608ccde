/*
 * Represents the fuel-based cycle of one AssetSaID record, keyed by AssetSaID, AssetID and FuelID.
 * The fuel key, cycle length and due readings are held in inherited properties. Items are built
 * from a reader row through the child data portal and arrive marked old, so a save reaches them
 * through Child_Update. Child_Update has one overload for a Pm parent and one for an Sa parent,
 * and both run the same update procedure. Static checks report whether the current user may view,
 * add, edit or delete assets, and CalculateNextDue derives a next due reading from the previous
 * one and the cycle length.
 */
using System;
using System.Data;
using FASTER.Application;
using FASTER.Application.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Business.Asset;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class SaFuelCycle : FuelCycle<SaFuelCycle>
    {
        #region Business Methods
        
        private static readonly PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(typeof(SaFuelCycle), new PropertyInfo<int>("AssetSaID", "AssetSa ID"));
        public int AssetSaID
        {
            get
            {
                return GetProperty(AssetSaIDProperty);
            }
            set
            {
                SetProperty(AssetSaIDProperty, value);
            }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(SaFuelCycle), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }

        #endregion

        #region Business Rules

        private static int _forceInit;
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }
        
        /// <summary>
        /// The identity string joins the three keys with colons. For AssetSaID 10, AssetID 42 and
        /// FuelID 3 it is "10:42:3", so two items differ when any one key differs.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}:{2}", AssetSaID, AssetID, FuelID);
        }
        #endregion

        #region Authorization Rules
        /// <summary>
        /// Adding and editing both require the asset edit permission; viewing and deleting each
        /// check their own permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetEdit);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetView);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetDelete);
        }

        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetEdit);
        }
        #endregion

        #region Factory Methods

        private SaFuelCycle()
        {
            _forceInit = 0;

        }

        /// <summary>
        /// Builds a loaded instance straight from the current reader row; Fetch leaves it marked
        /// old.
        /// </summary>
        internal SaFuelCycle(NullableDataReader rdr)
        {
            this.Fetch(rdr);
        }

        public static SaFuelCycle NewSaFuelCycle(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<SaFuelCycle>(rdr);
        }

        /// <summary>Factory Method</summary>
        /// <param name="rdr"></param>
        private void Child_Create(NullableDataReader rdr)
        {
            this.Child_Create();
            this.Fetch(rdr);
        }
        #endregion

        #region Data Access

        private void Fetch(NullableDataReader rdr)
        {
            
            this.LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            this.LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            this.LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
            // The service cycle columns have their own names and are mapped onto the shared
            // properties: SaFuelLength to CycleLength, SaFuelPrevious to PreviousDue (which may be
            // null), and SaFuelNext to NextDue.
            this.LoadProperty(CycleLengthProperty, rdr.GetInt32("SaFuelLength"));
            this.LoadProperty(PreviousDueProperty, rdr.GetNullableInt32("SaFuelPrevious"));
            this.LoadProperty(NextDueProperty, rdr.GetInt32("SaFuelNext"));
            this.MarkOld();
        }

        /// <summary>
        /// The data portal picks between this overload and the Sa one by the parent's type. The two
        /// bodies are the same apart from which parent supplies the deadlock retry setting.
        /// </summary>
        private void Child_Update(Pm parent)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.SaFuelCycleUpdate"))
                {
                    this.SetParameters(ctx, cmd);
                    using (BypassPropertyChecks)
                    {
                        this.EnableDeadlockRetry = parent.EnableDeadlockRetry;
                        // The affected row count goes to the shared check together with the
                        // AssetPmDateCycleUpdate message resource and this object.
                        FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.AssetPmDateCycleUpdate, this);
                    }
                }
            }
        }

        private void Child_Update(Sa parent)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.SaFuelCycleUpdate"))
                {
                    this.SetParameters(ctx, cmd);
                    using (BypassPropertyChecks)
                    {
                        this.EnableDeadlockRetry = parent.EnableDeadlockRetry;
                        FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.AssetPmDateCycleUpdate, this);
                    }
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", this.ReadProperty(AssetSaIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this.ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", this.ReadProperty(FuelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaLength", this.ReadProperty(CycleLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", this.ReadProperty(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", this.ReadProperty(NextDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// Self deleter.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Runs inside a transaction scope and hands the delete to the data portal with
            // AssetSaID alone as the criteria, so AssetID and FuelID play no part in it.
            DataPortal.Delete<SaFuelCycle>(this.GetProperty(AssetSaIDProperty));
        }
        #endregion

        #region Functions

        /// <summary>
        /// Example: PreviousDue 12000 and CycleLength 3000 give 15000. A cycle with no previous
        /// value yet counts from zero.
        /// </summary>
        public Int32 CalculateNextDue()
        {
            // The result is only returned and NextDue is left unchanged, so a caller must assign
            // it for the value to be kept.
            return this.PreviousDue.GetValueOrDefault() + this.CycleLength;
        }
        #endregion
    }
}

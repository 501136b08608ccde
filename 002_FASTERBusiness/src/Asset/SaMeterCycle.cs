using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Security.Principal;

///<summary>
/// Record of the most recent SA item completion for the given meter cycle on an asset.
///</summary>
namespace FASTER.Business.Asset
{
	/// <summary>
	/// A child business object holding one meter cycle of an asset SA, identified by the pair of
	/// AssetSaID and AssetMeterID.
	/// </summary>
	[Serializable]
	public class SaMeterCycle : MeterCycle<SaMeterCycle>
	{
	    #region Properties 
	    public int AssetSaID
		{
            get { return GetProperty(AssetSaIDProperty); }
            set { SetProperty(AssetSaIDProperty, value); }
		}
		#endregion	

		#region Private Methods

        /// <summary>
        /// Clears _forceInit to allow static constructor to execute again on
        /// OnDeserialized event.
        /// </summary>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        static int _forceInit;
        /// <summary>
        /// Initializes _forceInit to prevent static constructor from executing
        /// on the server side only.
        /// </summary>
		SaMeterCycle()
        {
            _forceInit = 0;
        }

        internal SaMeterCycle(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

		#region IsValid, IsDirty, ApplyEdit/CancelEdit

        /// <summary>
        /// The identity is built from both keys, for example "7:3", so cycles of one SA on
        /// different meters stay distinct.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", AssetSaID, AssetMeterID);
        }
		
		#endregion

		#region Authorization

        ///<summary>
        /// Returns true if the current user is allowed to add a
        /// <see cref="SaMeterCycle" />.
        ///</summary>
		public static bool CanAddObject()
        {
            // The SA checks reuse the PM meter cycle permissions, so granting or removing those
            // also affects SA cycles.
            return AssetPermission.Check(AssetPerm.PmMeterCycleAdd);
        }

        ///<summary>
        /// Returns true if the current user is allowed to retrieve an
        /// existing <see cref="SaMeterCycle" />.
        ///</summary>
		public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.PmMeterCycleView);
        }

        ///<summary>
        /// Returns true if the current user is allowed to remove a
        /// <see cref="SaMeterCycle" />.
        ///</summary>
		public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.PmMeterCycleRemove);
        }

        ///<summary>
        /// Returns true if the current user is allowed to change a
        /// <see cref="SaMeterCycle" />.
        ///</summary>
		public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.PmMeterCycleAdd);
        }
		
		#endregion

        #region Factory Methods

        /// <summary>
        /// The reader must already be positioned on a row, because Fetch reads its columns without
        /// calling Read.
        /// </summary>
        public static SaMeterCycle NewSaMeterCycle(NullableDataReader rdr)
		{
			return DataPortal.CreateChild<SaMeterCycle>(rdr);
		}

        /// <summary>
        /// Fetch runs after Child_Create and marks the object old, so a later save takes the update
        /// path.
        /// </summary>
        void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            LoadProperty(AssetMeterIDProperty, rdr.GetInt32("AssetMeterID"));
            LoadProperty(CycleLengthProperty, rdr.GetInt32("SaMeterLength"));
            // PreviousDue can be null when the SA has not yet been completed on this meter.
            LoadProperty(PreviousDueProperty, rdr.GetNullableInt32("SaMeterPrevious"));
            LoadProperty(NextDueProperty, rdr.GetInt32("SaMeterNext"));
            MarkOld();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Every Child_Update overload sends the same update, and CSLA picks one by the type of
        /// parent passed in.
        /// </summary>
        private void Child_Update(Pm parent)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.SaMeterCycleUpdate"))
                {
                    SetParameters(ctx, cmd);
                
                    using (BypassPropertyChecks)
                    {
                        // Replicate EnableDeadlockRetry value from parent.
                        EnableDeadlockRetry = parent.EnableDeadlockRetry;

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.AssetPmDateCycleUpdate, this);
                    }
                }
            }
        }

        private void Child_Update(Sa parent)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.SaMeterCycleUpdate"))
                {
                    SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                    {
                        // Replicate EnableDeadlockRetry value from parent.
                        EnableDeadlockRetry = parent.EnableDeadlockRetry;

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.AssetPmDateCycleUpdate, this);
                    }
                }
            }
        }

        /// <summary>
        /// This overload is used when the object is saved with no parent argument. It keeps its
        /// current EnableDeadlockRetry value instead of copying one from a parent.
        /// </summary>
        private void Child_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.SaMeterCycleUpdate"))
                {
                    SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.AssetPmDateCycleUpdate, this);
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", ReadProperty(AssetSaIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaLength", ReadProperty(CycleLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(NextDueProperty)));
            // The name of the current user goes to the procedure as context info, so
            // ApplicationContext.User must be set before saving.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal.Delete<SaMeterCycle>(GetProperty(AssetSaIDProperty));
        }

        #endregion

        #region Other Members

        /// <summary>
        /// Calculates the new NextDue using the PreviousDue value, plus CycleLength.
        /// </summary>
        public int CalculateNextDue()
        {
            // A cycle with no previous value yet counts from zero. For example, 8000 plus a
            // length of 2000 gives 10000.
            return PreviousDue.GetValueOrDefault() + CycleLength;
        }
        #endregion

        #region Property Declarations

        static readonly PropertyInfo<int> AssetSaIDProperty =
            RegisterProperty<int>(typeof(SaMeterCycle), new PropertyInfo<int>("AssetSaID", "AssetSa ID"));
        #endregion
    }
}

using System;
using System.Data;
using System.Runtime.Serialization;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Newtonsoft.Json.Linq;
using System.Security.Principal;

///<summary>
/// Record of the most recent PM for a given meter cycle on an asset.
///</summary>
namespace FASTER.Business.Asset
{
	/// <summary>
	/// A child business object holding one meter cycle of an asset PM, identified by the pair of
	/// AssetPmID and AssetMeterID.
	/// </summary>
	[Serializable]
	public class PmMeterCycle : MeterCycle<PmMeterCycle>
	{	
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
		PmMeterCycle()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Loads straight from the current reader row, so the object starts out marked old and not
        /// dirty.
        /// </summary>
        internal PmMeterCycle(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

		#region IsValid, IsDirty, ApplyEdit/CancelEdit

        /// <summary>
        /// The identity is built from both keys, so two cycles for the same PM but on different
        /// meters stay distinct, for example "12:3" and "12:4".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", AssetPmID, AssetMeterID);
        }
		
		#endregion

		#region Authorization

        ///<summary>
        /// Returns true if the current user is allowed to add a
        /// <see cref="PmMeterCycle" />.
        ///</summary>
		public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.PmMeterCycleAdd);
        }

        ///<summary>
        /// Returns true if the current user is allowed to retrieve an
        /// existing <see cref="PmMeterCycle" />.
        ///</summary>
		public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.PmMeterCycleView);
        }

        ///<summary>
        /// Returns true if the current user is allowed to remove a
        /// <see cref="PmMeterCycle" />.
        ///</summary>
		public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.PmMeterCycleRemove);
        }

        ///<summary>
        /// Returns true if the current user is allowed to change a
        /// <see cref="PmMeterCycle" />.
        ///</summary>
		public static bool CanEditObject()
        {
            // Editing checks the same add permission as CanAddObject, so any user who may add
            // cycles may also change them.
            return AssetPermission.Check(AssetPerm.PmMeterCycleAdd);
        }
		
		#endregion
		
		#region Factory Methods

        /// <summary>
        /// The reader must already be positioned on a row, because Child_Create reads its columns
        /// without calling Read.
        /// </summary>
        public static PmMeterCycle NewPmMeterCycle(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<PmMeterCycle>(rdr);
        }

        /// <summary>
        /// Child_Create runs first to set defaults, and Fetch then overwrites them and marks the
        /// object old, so saving the parent updates the row and does not insert one.
        /// </summary>
        void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty(AssetMeterIDProperty, rdr.GetInt32("AssetMeterID"));
            LoadProperty(CycleLengthProperty, rdr.GetInt32("PmMeterLength"));
            // PreviousDue is the only nullable column here, and a cycle that has never been
            // completed can carry a null.
            LoadProperty(PreviousDueProperty, rdr.GetNullableInt32("PmMeterPrevious"));
            LoadProperty(NextDueProperty, rdr.GetInt32("PmMeterNext"));
            MarkOld();
        }

		#endregion
		
		#region Data Access
		
        /// <summary>
        /// Runs only when the parent Pm saves an existing cycle, and it updates one row keyed by
        /// AssetPmID and AssetMeterID.
        /// </summary>
        private void Child_Update(Pm parent)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmMeterCycleUpdate"))
                {
                    SetParameters(ctx, cmd);
                
                    using (BypassPropertyChecks)
                    {
                        // Replicate EnableDeadlockRetry value from parent.
                        EnableDeadlockRetry = parent.EnableDeadlockRetry;

                        // The check is called with true, so a row count that does not match is
                        // reported using the AssetPmDateCycleUpdate resource.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.AssetPmDateCycleUpdate, this);
                    }
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(CycleLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(NextDueProperty)));
            // The name of the current user goes to the procedure as context info, so
            // ApplicationContext.User must be set before saving.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// The call runs inside a TransactionScope, so the delete is rolled back if anything else
        /// in the scope fails.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal.Delete<PmDateCycle>(GetProperty(AssetPmIDProperty));
        }
		
		#endregion

        #region Other Members

        /// <summary>
        /// Calculates the new NextDue using the PreviousDue value, plus CycleLength.
        /// </summary>
        public int CalculateNextDue()
        {
            // A cycle with no previous value yet counts from zero. For example, 15000 plus a
            // length of 5000 gives 20000.
            return PreviousDue.GetValueOrDefault() + CycleLength;
        }
        #endregion

        #region Business Properties & Methods
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
            set { SetProperty(AssetPmIDProperty, value); }
        }
        #endregion

        #region Property Declarations

        static readonly PropertyInfo<int> AssetPmIDProperty =
            RegisterProperty<int>(typeof(PmMeterCycle), new PropertyInfo<int>("AssetPmID", "AssetPm ID"));
        #endregion
    }
}

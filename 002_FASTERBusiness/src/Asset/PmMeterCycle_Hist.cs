/*
 * Holds one history entry of a PM cycle on a single meter: the meter, its cycle length, previous
 * and next due readings and the optional reading it was done at, keyed by the parent history ID.
 * Items are built from a reader row by Fetch, or created empty for PmMeterCycle_HistList.Add.
 * Child_Insert copies the parent's history ID into the item and then writes it through a stored
 * procedure.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Security.Principal;

///<summary>
/// History of PM items completion on a per-meter basis.
///</summary>
namespace FASTER.Business.Asset
{
	[Serializable]
	public class PmMeterCycle_Hist : MeterCycle<PmMeterCycle_Hist>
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
		protected PmMeterCycle_Hist()
        {
            _forceInit = 0;
        }
        /// <summary>
        /// Builds an item straight from a reader row; it ends up marked old, so the data portal
        /// treats it as already stored.
        /// </summary>
        internal PmMeterCycle_Hist(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
		#endregion

		#region IsValid, IsDirty, ApplyEdit/CancelEdit

		#endregion

		#region Authorization

		#endregion
		
		#region Factory Methods

	    /// <summary>
	    /// Creates an empty child item whose values the caller sets afterwards, as
	    /// PmMeterCycle_HistList.Add does.
	    /// </summary>
	    public static PmMeterCycle_Hist NewPmMeterCycle_Hist()
        {
            return DataPortal.CreateChild<PmMeterCycle_Hist>();
        }

        public static PmMeterCycle_Hist NewPmMeterCycle_Hist(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<PmMeterCycle_Hist>(rdr);
        }

        /// <summary>
        /// Loads a single item through the child data portal, using the history ID as the criteria.
        /// </summary>
        public static PmMeterCycle_Hist Get(int pmHistID)
        {
            return DataPortal.FetchChild<PmMeterCycle_Hist>(pmHistID);
        }

        /// <summary>
        /// Runs the standard child creation first, then overwrites the properties with the row's
        /// values and marks the item old.
        /// </summary>
        void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(Pm_HistIDProperty, rdr.GetInt32("Pm_HistID"));
            LoadProperty(AssetMeterIDProperty, rdr.GetInt32("AssetMeterID"));
            LoadProperty(CycleLengthProperty, rdr.GetInt32("CycleLength"));
            // PreviousDue is read as a plain int here, while DoneAt is the only column read as
            // nullable.
            LoadProperty(PreviousDueProperty, rdr.GetInt32("PreviousDue"));
            LoadProperty(NextDueProperty, rdr.GetInt32("NextDue"));
            LoadProperty(DoneAtProperty, rdr.GetNullableInt32("DoneAt"));
            MarkOld();
        }

		#endregion
		
		#region Data Access
		
        private void Child_Insert(Pm_Hist parent)
        {
            // The parent's history ID is copied in before the parameters are built, so the
            // inserted row points at the parent whatever the item held before; LoadProperty sets
            // it without running the setter's rules.
            LoadProperty(Pm_HistIDProperty, parent.Pm_HistID);

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.PmMeterCycle_HistInsert"))
                {
                    SetParameters(ctx, cmd);
                    using (BypassPropertyChecks)
                    {
                        // Replicate EnableDeadlockRetry value from parent.
                        EnableDeadlockRetry = parent.EnableDeadlockRetry;

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.PmMeterCycle_HistNew, this);
                    }
                }
            }

            // Marking the item old after a successful insert keeps a later save of the parent from
            // inserting it again.
            MarkOld();
        }

        /// <summary>
        /// Parameter names follow the property names one to one; the history ID comes from the
        /// value Child_Insert loaded.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Pm_HistID", ReadProperty(Pm_HistIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CycleLength", ReadProperty(CycleLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PreviousDue", ReadProperty(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NextDue", ReadProperty(NextDueProperty)));
            // DoneAt is sent as it stands and may be null.
            cmd.Parameters.Add(ctx.CreateParameter("@p_DoneAt", ReadProperty(DoneAtProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletion goes through the data portal by the history ID, inside a transaction scope.
            DataPortal.Delete<PmMeterCycle_Hist>(GetProperty(Pm_HistIDProperty));
        }
		
		#endregion

		#region Other Members

		#endregion

        #region Business Properties & Methods
        public int Pm_HistID
        {
            get { return GetProperty(Pm_HistIDProperty); }
            set { SetProperty(Pm_HistIDProperty, value); }
        }
       
        public int? DoneAt
        {
            get { return GetProperty(DoneAtProperty); }
            set { SetProperty(DoneAtProperty, value); }
        }
        #endregion

        #region Property Declarations

        /// <summary>
        /// These two properties are declared here; the meter, cycle-length and due properties used
        /// above come from the MeterCycle base.
        /// </summary>
        static readonly PropertyInfo<int> Pm_HistIDProperty =
            RegisterProperty<int>(typeof(PmMeterCycle_Hist), new PropertyInfo<int>("Pm_HistID", "Pm_Hist ID"));
        static readonly PropertyInfo<int?> DoneAtProperty =
            RegisterProperty<int?>(typeof(PmMeterCycle_Hist), new PropertyInfo<int?>("DoneAt", "Done At"));
        #endregion
    }
}

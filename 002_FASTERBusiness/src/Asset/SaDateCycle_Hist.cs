/*
 * Represents one date cycle as recorded against an SA history entry. It holds the cycle length and
 * due dates from the DateCycle base, plus the history ID it belongs to and the time the work was
 * done. Items are either loaded from reader rows by Fetch or created empty and filled through
 * their properties by the list. On insert, the history ID is first copied from the parent Sa_Hist,
 * then the parameters are built and the stored procedure runs, and the object is marked old.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;
using Csla.Serialization;

using Csla.Serialization.Mobile;

using FASTER.Application;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
	#region SaDateCycle_Hist

	/// <summary>
	/// SaDateCycle_Hist (editable child object).
	/// </summary>
	[Serializable]
	public class SaDateCycle_Hist : DateCycle<SaDateCycle_Hist>
	{
		#region Static Fields

		/// <summary>
		/// Only ever assigned zero, by the constructor and the deserialization handler.
		/// </summary>
		private static int _forceInit;

		private static readonly PropertyInfo<int> Sa_HistIDProperty = RegisterProperty<int>(
			new PropertyInfo<int>("Sa_HistID", "Pm_Hist ID"));

		/// <summary>
		/// The stored value goes through Function.ToUtc on set and Function.ToLocalTime on get.
		/// Fetch and SetParameters use LoadProperty and ReadProperty, so they handle the stored
		/// value without either call.
		/// </summary>
		private static readonly PropertyInfo<DateTime?> DoneAtProperty = RegisterProperty<DateTime?>(
			new PropertyInfo<DateTime?>("DoneAt", "Done At"));

		#endregion

		#region Event

		#endregion

		#region Properties

		#region Sa_HistID

		/// <summary>
		/// Gets or sets the Sa_Hist ID.
		/// </summary>
		/// <value>The Sa_Hist ID.</value>
		public int Sa_HistID
		{
			get { return GetProperty(Sa_HistIDProperty); }

			set { SetProperty(Sa_HistIDProperty, value); }
		}

		#endregion

		#region DoneAt

		/// <summary>
		/// Get or set DoneAt.
		/// </summary>
		public DateTime? DoneAt
		{
			// A null stored value is handed to Function.ToLocalTime as it is.
			get => Function.ToLocalTime(GetProperty(DoneAtProperty));
			set => SetProperty(DoneAtProperty, Function.ToUtc(value));
		}

		#endregion

		#endregion

		#region Business Rules



		#endregion

		#region Deserialized

		/// <summary>
		/// OnDeserialized handler (create one to override and complete necessary setup AFTER properties are deserialized).
		/// </summary>
		/// <param name="context">Serialization context.</param>
		protected override void OnDeserialized(StreamingContext context)
		{
			_forceInit = 0;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SaDateCycle_Hist"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
		protected SaDateCycle_Hist()
		{
			_forceInit = 0;
		}

		/// <summary>
		/// Fetch ends with MarkOld too, so the row counts as an existing record either way.
		/// </summary>
		internal SaDateCycle_Hist(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		#endregion

		#region Factory Methods

		public static SaDateCycle_Hist NewSaDateCycle_Hist()
		{
			// The list fills this empty item through its property setters, which run the usual
			// CSLA property checks.
			return DataPortal.CreateChild<SaDateCycle_Hist>();
		}

		public static SaDateCycle_Hist NewSaDateCycle_Hist(NullableDataReader rdr)
		{
			return DataPortal.CreateChild<SaDateCycle_Hist>(rdr);
		}

		public static SaDateCycle_Hist Get(Int32 saHistId)
		{
			// Goes through the data portal's child fetch with the history ID as the criteria.
			return DataPortal.FetchChild<SaDateCycle_Hist>(saHistId);
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Default child setup runs first, then the row's values replace it. Fetch's closing
		/// MarkOld means the item is not treated as new.
		/// </summary>
		private void Child_Create(NullableDataReader rdr)
		{
			Child_Create();
			Fetch(rdr);
		}

		private void Fetch(NullableDataReader rdr)
		{
			// Load Sa_HistID
			LoadProperty(Sa_HistIDProperty, rdr.GetInt32("Sa_HistID"));

			// Load DateCycleID
			LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));

			// Load CycleLength
			LoadProperty(CycleLengthProperty, rdr.GetInt32("CycleLength"));

			// Load PreviousDue
			LoadProperty(PreviousDueProperty, rdr.GetNullableDateTime("PreviousDue"));

			// Load NextDue
			LoadProperty(NextDueProperty, rdr.GetDateTime("NextDue"));

			// Load DoneAt
			LoadProperty(DoneAtProperty, rdr.GetNullableDateTime("DoneAt"));

			// Without this, CSLA would see the loaded item as new and insert it on the next save.
			MarkOld();
		}

		private void Child_Insert(Sa_Hist parent)
		{
			// This must run before SetParameters, because the parameters read Sa_HistIDProperty.
			// It makes the row point at the parent, including when the parent only got its ID
			// during the same save.
			LoadProperty(Sa_HistIDProperty, parent.Sa_HistID);

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				                                             "Asset.SaDateCycle_HistInsert")) {
					// Every parameter comes from the object's current values; no output value is
					// read back.
					SetParameters(ctx, cmd);

					using (BypassPropertyChecks) {

						// Deadlock retry policy is controlled by parent
						EnableDeadlockRetry = parent.EnableDeadlockRetry;

						// Executes the actual SQL Statement
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
												   ExceptionResources.SaDateCycle_HistNew, this);
					}
				}
			}

			// After this, a later save of an unchanged item does not run the insert again.
			MarkOld();
		}

		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			// Each parameter comes from ReadProperty, so DoneAt is sent as held in storage, not as
			// the getter's local-time value.
			cmd.Parameters.Add(ctx.CreateParameter("@p_Sa_HistID", ReadProperty(Sa_HistIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CycleLength", ReadProperty(CycleLengthProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_PreviousDue", ReadProperty(PreviousDueProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_NextDue", ReadProperty(NextDueProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DoneAt", ReadProperty(DoneAtProperty)));
		}

		/// <summary>
		/// Deletion is routed back through the data portal using only the history ID as the
		/// criteria.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			DataPortal.Delete<SaDateCycle_Hist>(GetProperty(Sa_HistIDProperty));
		}

		#endregion
	}

	#endregion
}

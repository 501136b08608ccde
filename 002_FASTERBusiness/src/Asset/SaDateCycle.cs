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
	#region SaDateCycle

	/// <summary>
	/// SaDateCycle (editable child object).
	/// </summary>
	[Serializable]
	public class SaDateCycle : DateCycle<SaDateCycle>
	{
		#region Static Fields

		/// <summary>
		/// Written by every constructor and by OnDeserialized; nothing shown here reads it back.
		/// </summary>
		private static int _forceInit;

		#endregion

		#region Event

		#endregion

		#region Properties

		#region AssetSaID

		/// <summary>
		/// Gets or sets the AssetSa ID.
		/// </summary>
		/// <value>The AssetSa ID.</value>
		public int AssetSaID
		{
			get { return GetProperty(AssetSaIDProperty); }

			set { SetProperty(AssetSaIDProperty, value); }
		}

		#endregion // AssetSaID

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
		/// Initializes a new instance of the <see cref="SaDateCycle"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
		private SaDateCycle()
		{
			_forceInit = 0;
		}

		internal SaDateCycle(NullableDataReader rdr)
		{
			// Fetch ends in MarkOld, so an object built from a reader starts as an existing row
			// and is saved through Child_Update, not an insert.
			Fetch(rdr);
		}

		#endregion

		#region Id Value

		/// <summary>
		/// Returns a value that uniquely identifies this object.
		/// </summary>
		protected override object GetIdValue()
		{
			// The pair AssetSaID:DateCycleID is the identity, the same key the list uses in
			// Exists; for example 12 and 3 give "12:3".
			return string.Format("{0}:{1}", AssetSaID, DateCycleID);
		}

		#endregion

		#region Authorization Rules

		/// <summary>
		/// Checks if the current user can create a new object
		/// </summary>
		public static bool CanAddObject()
		{
			return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetSAsEdit);
		}

		/// <summary>
		/// Checks if the current user can get an existing object.
		/// </summary>
		public static bool CanGetObject()
		{
			return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetSAsView);
		}

		/// <summary>
		/// Checks if the current user can delete an object.
		/// </summary>
		public static bool CanDeleteObject()
		{
			return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetSAsDelete);
		}

		/// <summary>
		/// Checks if the current user can edit an object.
		/// </summary>
		public static bool CanEditObject()
		{
			return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetSAsEdit);
		}

		#endregion

		#region Factory Methods

		public static SaDateCycle NewSaDateCycle(NullableDataReader rdr)
		{
			return DataPortal.CreateChild<SaDateCycle>(rdr);
		}

		public static SaDateCycle NewSaDateCycle()
		{
			return DataPortal.CreateChild<SaDateCycle>();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// RunLocal keeps the create on the calling side, so the open reader passed in is read
		/// right where it lives.
		/// </summary>
		[RunLocal]
		private void Child_Create(NullableDataReader rdr)
		{
			// The base create runs first so that the values Fetch loads are not overwritten by
			// defaults.
			Child_Create();
			Fetch(rdr);
		}

		private void Fetch(NullableDataReader rdr)
		{
			// Load AssetSaID
			LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));

			// Load DateCycleID
			LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));

			// Load CycleLength
			LoadProperty(CycleLengthProperty, rdr.GetInt32("SaDateLength"));

			// Load PreviousDue
			LoadProperty(PreviousDueProperty, rdr.GetNullableDateTime("SaDatePreviousDate"));

			// Load NextDue
			LoadProperty(NextDueProperty, rdr.GetDateTime("SaDateNextDate"));


			// The loaded values already match the database, so the object must not look new or
			// dirty.
			MarkOld();
		}

		/// <summary>
		/// Both update overloads run the same procedure; only the parent type that supplies the
		/// deadlock-retry flag differs.
		/// </summary>
		private void Child_Update(Pm parent)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				                                             "Asset.SaDateCycleUpdate")) {
					SetParameters(ctx, cmd);

					// The retry flag is copied from the parent before the command runs, so the
					// child follows the parent's retry policy.
					using (BypassPropertyChecks) {

						// Deadlock retry policy is controlled by parent
						EnableDeadlockRetry = parent.EnableDeadlockRetry;

						// Executes the actual SQL Statement
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
												   ExceptionResources.AssetSaDateCycleUpdate, this);
					}
				}
			}
		}

		private void Child_Update(Sa parent)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				                                             "Asset.SaDateCycleUpdate")) {
					SetParameters(ctx, cmd);

					using (BypassPropertyChecks) {

						// Deadlock retry policy is controlled by parent
						EnableDeadlockRetry = parent.EnableDeadlockRetry;

						// Executes the actual SQL Statement
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
												   ExceptionResources.AssetSaDateCycleUpdate, this);
					}
				}
			}
		}

		private static readonly PropertyInfo<int> AssetSaIDProperty =
			RegisterProperty<int>(typeof(SaDateCycle), new PropertyInfo<int>("AssetSaID", "AssetSa ID"));

		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			// Parameter names must match the stored procedure; the length goes out as @p_SaLength
			// although it is read from the SaDateLength column.
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", ReadProperty(AssetSaIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
			// PreviousDue is nullable, so this parameter may carry a null.
			cmd.Parameters.Add(ctx.CreateParameter("@p_SaDatePreviousDate", ReadProperty(PreviousDueProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", ReadProperty(NextDueProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_SaLength", ReadProperty(CycleLengthProperty)));
			// The current user's name is sent with every write so the change is stamped with who
			// made it.
			cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// The delete is keyed by AssetSaID alone, not by the AssetSaID and DateCycleID pair.
			DataPortal.Delete<SaDateCycle>(GetProperty(AssetSaIDProperty));
		}

		#endregion

		#region Criteria Objects

		[Serializable]
		private class CriteriaDate
		{
			/// <summary>
			/// Represents AssetSaID
			/// </summary>
			private readonly Int32 _assetSaID;

			/// <summary>
			/// Represents DateCycleID
			/// </summary>
			private readonly Int32 _dateCycleID;

			/// <summary>
			/// Gets AssetSaID
			/// </summary>
			public Int32 AssetSaID
			{
				get { return _assetSaID; }
			}

			/// <summary>
			/// Gets DateCycleID
			/// </summary>
			public Int32 DateCycleID
			{
				get { return _dateCycleID; }
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="CriteriaDate"/> class.
			/// </summary>
			public CriteriaDate(Int32 assetSaID, Int32 dateCycleID)
			{
				_assetSaID = assetSaID;
				_dateCycleID = dateCycleID;
			}
		}

		#endregion
	}

	#endregion
}

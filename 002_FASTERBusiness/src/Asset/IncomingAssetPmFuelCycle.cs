using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Business.Asset
{
	[Serializable]
	public class IncomingAssetPmFuelCycle : Csla.BusinessBase<IncomingAssetPmFuelCycle>
	{
		#region Properties

		/// <summary>
		/// Gets and sets the Asset Pm ID value.
		/// </summary>
		public int AssetPmID
		{
			get { return GetProperty<int>(AssetPmIDProperty); }
			set { SetProperty<int>(AssetPmIDProperty, value); }
		}

		/// <summary>
		/// Gets and sets the Asset ID value.
		/// </summary>
		public int AssetID
		{
			get { return GetProperty<int>(AssetIDProperty); }
			set { SetProperty<int>(AssetIDProperty, value); }
		}

		/// <summary>
		/// Gets and sets the Pm Length value.
		/// </summary>
		public int PmLength
		{
			get { return GetProperty<int>(PmLengthProperty); }
			set { SetProperty<int>(PmLengthProperty, value); }
		}

		/// <summary>
		/// Gets and sets the Pm Previous value.
		/// </summary>
		public int? PmPrevious
		{
			get { return GetProperty<int?>(PmPreviousProperty); }
			set { SetProperty<int?>(PmPreviousProperty, value); }
		}

		/// <summary>
		/// Gets and sets the Fuel ID value.
		/// </summary>
		public int FuelID
		{
			get { return GetProperty<int>(FuelIDProperty); }
			set { SetProperty<int>(FuelIDProperty, value); }
		}

		/// <summary>
		/// Gets and sets the Pm Next value.
		/// </summary>
		public int? PmNext
		{
            get { return GetProperty<int?>(PmNextProperty); }
			set { SetProperty<int?>(PmNextProperty, value); }
		}

		/// <summary>
		/// Gets and sets the Is Pm Fuel Cycle Due value.
		/// </summary>
		public bool IsPmFuelCycleDue
		{
			get { return GetProperty<bool>(IsPmFuelCycleDueProperty); }
			set { SetProperty<bool>(IsPmFuelCycleDueProperty, value); }
		}

		/// <summary>
		/// Gets and sets the Fuel Desc value.
		/// </summary>
		public string FuelDesc
		{
			get { return GetProperty<string>(FuelDescProperty); }
			set { SetProperty<string>(FuelDescProperty, value); }
		}

		#endregion

 		#region Business Methods

		#region Private Fields
		private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(typeof(IncomingAssetPmFuelCycle), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(IncomingAssetPmFuelCycle), new PropertyInfo<int>("AssetID", "Asset ID"));
		private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(typeof(IncomingAssetPmFuelCycle), new PropertyInfo<int>("PmLength", "Pm Length"));
		private static readonly PropertyInfo<int?> PmPreviousProperty = RegisterProperty<int?>(typeof(IncomingAssetPmFuelCycle), new PropertyInfo<int?>("PmPrevious", "Pm Previous"));
		private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(typeof(IncomingAssetPmFuelCycle), new PropertyInfo<int>("FuelID", "Fuel ID"));
		private static readonly PropertyInfo<int?> PmNextProperty = RegisterProperty<int?>(typeof(IncomingAssetPmFuelCycle), new PropertyInfo<int?>("PmNext", "Pm Next"));
		private static readonly PropertyInfo<bool> IsPmFuelCycleDueProperty = RegisterProperty<bool>(typeof(IncomingAssetPmFuelCycle), new PropertyInfo<bool>("IsPmFuelCycleDue", "Is Pm Fuel Cycle Due"));
		private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(typeof(IncomingAssetPmFuelCycle), new PropertyInfo<string>("FuelDesc", "Fuel Description"));
		#endregion

		#region Constructors
		private IncomingAssetPmFuelCycle()
		{
			// Prevent direct creation
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Gets the unique id for this object.
		/// </summary>
		protected override object GetIdValue()
		{
			// The identity is "AssetPmID:AssetID:FuelID". For example, 5, 12 and 3 give "5:12:3".
			// Two fresh objects with all-default IDs produce the same key, and this key is what
			// equality and Contains in the list compare on.
			return string.Format("{0}:{1}:{2}", ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetIDProperty), ReadProperty<int>(FuelIDProperty));
		}

		/// <summary>
		/// Returns true if the current user is allowed to add a <see cref="IncomingAssetPmFuelCycle"/> object.
		/// </summary>
		/// <returns>True to allow, False to deny</returns>
		public static bool CanAddObject()
		{
			return true;
		}

		/// <summary>
		/// Returns true if the current user is allowed to retrieve a <see cref="IncomingAssetPmFuelCycle"/> object.
		/// </summary>
		/// <returns>True to allow, False to deny</returns>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Returns true if the current user is allowed to delete a <see cref="IncomingAssetPmFuelCycle"/> object.
		/// </summary>
		/// <returns>True to allow, False to deny</returns>
		public static bool CanDeleteObject()
		{
			return true;
		}

		/// <summary>
		/// Returns true if the current user is allowed to change a <see cref="IncomingAssetPmFuelCycle"/> object.
		/// </summary>
		/// <returns>True to allow, False to deny</returns>
		public static bool CanEditObject()
		{
			return true;
		}

		/// <summary>
		/// Creates a new <see cref="IncomingAssetPmFuelCycle"/> object.
		/// </summary>
		/// <returns>A reference to the created <see cref="IncomingAssetPmFuelCycle"/> object.</returns>
		public static IncomingAssetPmFuelCycle NewAssetPmFuelCycle()
		{
			// CanAddObject always returns true, so this throw is never reached as written. The
			// check is only meaningful if the rule changes.
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetPmFuelCycle"));

			// This goes through the data portal, so DataPortal_Create runs. Its RunLocal attribute
			// keeps creation on the client.
			return DataPortal.Create<IncomingAssetPmFuelCycle>();
		}

		/// <summary>
		/// Creates an existing child <see cref="IncomingAssetPmFuelCycle"/> object.
		/// </summary>
		internal IncomingAssetPmFuelCycle(NullableDataReader rdr)
		{
			// This reader constructor marks the object as an existing child but reads no columns.
			// Every property keeps its default value.
			MarkAsChild();
			MarkOld();
		}


		[RunLocal]
		protected override void DataPortal_Create()
		{
			MarkAsChild();
			CheckObjectRules();
		}


		/// <summary>
		/// Inserts one fuel cycle row through a stored procedure, using a connection that is
		/// disposed when this method returns. The row is credited to the current user's identity
		/// name.
		/// </summary>
		internal void Insert()
		{
			// Connection Manager gets the connection
			using (var vCm = ZennotiaConnectionManager.GetMultiTennantManager())
			{

				using (var vCmd = vCm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleInsert"))
				{
					vCmd.Parameters.Add(vCm.CreateParameter("@p_FuelID", ReadProperty<int>(FuelIDProperty)));
					vCmd.Parameters.Add(vCm.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
					vCmd.Parameters.Add(vCm.CreateParameter("@p_PmPrevious", ReadProperty<int?>(PmPreviousProperty)));
					vCmd.Parameters.Add(vCm.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
					vCmd.Parameters.Add(vCm.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
					// PmNext is worked out at save time as PmPrevious plus PmLength. The PmNext
					// property itself is not sent. For example, previous 1000 and length 250 send
					// 1250. If PmPrevious is null, the nullable sum is null too. The addition is
					// unchecked int arithmetic.
					vCmd.Parameters.Add(vCm.CreateParameter("@p_PmNext", ReadProperty<int?>(PmPreviousProperty) + ReadProperty(PmLengthProperty)));
					vCmd.Parameters.Add(vCm.CreateParameter("@p_IsPmFuelCycleDue", ReadProperty(IsPmFuelCycleDueProperty)));
					vCmd.Parameters.Add(vCm.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

					// The row count returned by the procedure is passed to CheckRowsAffected
					// together with the AssetPmFuelCycleNew error resource and this object.
					Function.CheckRowsAffected(vCmd.ExecuteNonQuery(), true, ExceptionResources.AssetPmFuelCycleNew, this);
					MarkOld();
				}
			}
                
		}
		#endregion
		#endregion
	}
}

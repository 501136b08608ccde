namespace FASTER.BusinessInfo.Asset
{
	using System;
	using Application.Common;
	using Csla;
	using System.Data;
	using System.Data.Common;

	/// <summary>
	/// Acquisition Planning Info List
	/// </summary>
	[Serializable]
	public class AcquisitionPlanningInfoList : ReadOnlyListBase<AcquisitionPlanningInfoList, AcquisitionPlanningInfo>
	{
		#region Public Constructors

		private AcquisitionPlanningInfoList()
		{ }

		#endregion

		#region Authorization Rules

		/// <summary>
		/// Determines whether this instance [can get object].
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject()
		{
			// Returns true for every caller, so the factory check always passes as the code
			// stands.
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Gets the acquisition planning info list.
		/// </summary>
		/// <returns></returns>
		public static AcquisitionPlanningInfoList GetInfoList()
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AcquisitionPlanningInfoList"));
			}

			// No criteria is passed, which routes to the parameterless DataPortal_Fetch.
			return DataPortal.Fetch<AcquisitionPlanningInfoList>();
		}

		/// <summary>
		/// Fetches all acquisition planning records
		/// </summary>
		private void DataPortal_Fetch()
		{
			// Change events stay off and the list is writable only while rows are added.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// No parameters are added, so the procedure returns every acquisition planning
				// record. GetInfo calls the same procedure with an id to narrow it to one.
				using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "faster.AcquisitionPlanningGet"))
				{
					using (var dr = new NullableDataReader(cm.ExecuteReader()))
					{
						while (dr.Read())
						{
							Add(new AcquisitionPlanningInfo(dr));
						}
					}
				}
			}

			// The list is re-locked after the last Add so callers cannot change it.
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		#endregion
	}
}

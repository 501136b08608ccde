/*
 * Lists asset utilization records, filtered either by a search-criteria object or by a single
 * asset id. Each GetInfoList overload passes its argument to DataPortal.Fetch, and the argument's
 * type picks the matching DataPortal_Fetch overload. Both overloads call asset.UtilizationGet and
 * turn each returned row into an AssetUtilizationInfo through its internal reader constructor.
 * While rows are being added, each fetch unlocks the list and turns off change events, then
 * restores both afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;
using Csla;
using Csla.Security;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
	/// <summary>
	/// An immutable set of filters, serializable so it can be passed through the data portal as
	/// fetch criteria. It is read only by DataPortal_Fetch(AssetUtilizationSearchCriteria).
	/// </summary>
	[Serializable]
	public class AssetUtilizationSearchCriteria
	{
		#region Properties
		private readonly string _assetNumber;
		public string AssetNumber
		{
			get { return _assetNumber; }
		}

		private readonly string _organization;
		public string Organization
		{
			get { return _organization; }
		}

		private readonly string _department;
		public string Department
		{
			get { return _department; }
		}

		private readonly string _driver;
		public string Driver
		{
			get { return _driver; }
		}

		private readonly string _employeeNumber;
		public string EmployeeNumber
		{
			get { return _employeeNumber; }
		}

		private readonly bool _isExactMatch;
		public bool IsExactMatch
		{
			get { return _isExactMatch; }
		}

		/// <summary>
		/// The constructor always assigns this field, so the 0 initializer is replaced. With the
		/// optional argument omitted, the value is null rather than 0.
		/// </summary>
		private readonly int? _assetUtilizationStatusID = 0;
		public int? AssetUtilizationStatusID
		{
			get { return _assetUtilizationStatusID; }
		}

		private readonly int? _utilizationAccountCodeID = 0;
		public int? UtilizationAccountCodeID
		{
			get { return _utilizationAccountCodeID; }
		}

		#endregion Properties

		#region Constructor
		public AssetUtilizationSearchCriteria(string assetNumber, string organization, string department,
            string driver, string employeeNumber, bool isExactMatch,
            int? assetUtilizationStatusID = null, int? utilizationAccountCodeID = null)
		{
			// Asset Number
			if (assetNumber != string.Empty)
				_assetNumber = assetNumber;

			// Organization
			if (organization != string.Empty)
				_organization = organization;

			// Department
			if (department != string.Empty)
				_department = department;

			// Driver
			if (driver != string.Empty)
				_driver = driver;

			// Employee Number
			if (employeeNumber != string.Empty)
				_employeeNumber = employeeNumber;

			// Asset Utilization Status ID
			_assetUtilizationStatusID = assetUtilizationStatusID;

			// Utilization Account Code ID
			_utilizationAccountCodeID = utilizationAccountCodeID;

			// Is Exact Match.
			_isExactMatch = isExactMatch;
		}
		#endregion Constructor
	}

	/// <summary>
	/// Serializable so the data portal can return the filled list to the caller.
	/// </summary>
	[Serializable]
	public class AssetUtilizationInfoList : ReadOnlyListBase<AssetUtilizationInfoList, AssetUtilizationInfo>
	{
		#region Constructor

		/// <summary>
		/// The data portal creates the list through this constructor before calling one of the
		/// DataPortal_Fetch overloads.
		/// </summary>
		private AssetUtilizationInfoList() { /* require use of factory methods */ }

		#endregion

		#region Factory methods

		/// <summary>
		/// Determines whether the current user has read permissions for this type
		/// </summary>
		public static Boolean CanGetObject()
		{
			// Always returns true, so neither GetInfoList overload throws the SecurityException.
			return true;
		}

		/// <summary>
		/// Loads a <see cref="AssetUtilizationInfoList"/> object from the database
		/// using the supplied <see cref="AssetUtilizationSearchCriteria"/>.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="AssetUtilizationInfoList"/> object.</returns>
		public static AssetUtilizationInfoList GetInfoList(AssetUtilizationSearchCriteria criteria)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetUtilizationInfoList"));

			// Passing the criteria object routes to
			// DataPortal_Fetch(AssetUtilizationSearchCriteria).
			return DataPortal.Fetch<AssetUtilizationInfoList>(criteria);
		}

		public static AssetUtilizationInfoList GetInfoList(int assetID)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetUtilizationInfoList"));

			// Passing an int routes to DataPortal_Fetch(Int32) instead, which filters by asset id
			// alone.
			return DataPortal.Fetch<AssetUtilizationInfoList>(assetID);
		}

		/// <summary>
		/// Loads a <see cref="AssetUtilizationInfoList"/> object from the given <see cref="AssetUtilizationSearchCriteria"/>.
		/// </summary>
		/// <param name="criteria">The SearchCriteria.</param>
		protected void DataPortal_Fetch(AssetUtilizationSearchCriteria criteria)
		{
			// Change events are turned off so Add does not raise one per row. IsReadOnly is
			// cleared because ReadOnlyListBase rejects Add while the list is read-only.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "asset.UtilizationGet"))
				{
					// Add parameters

                    if (!string.IsNullOrEmpty(criteria.AssetNumber))
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetNumber", criteria.AssetNumber));

                    // Each string filter is sent only when it is non-empty, so the procedure
                    // receives just the filters the caller supplied.
                    if (!string.IsNullOrEmpty(criteria.Organization))
                        cmd.Parameters.Add(cm.CreateParameter("@p_Organization", criteria.Organization));

                    if (!string.IsNullOrEmpty(criteria.Department))
                        cmd.Parameters.Add(cm.CreateParameter("@p_Department", criteria.Department));

                    if (!string.IsNullOrEmpty(criteria.Driver))
                        cmd.Parameters.Add(cm.CreateParameter("@p_Driver", criteria.Driver));

                    if (!string.IsNullOrEmpty(criteria.EmployeeNumber))
                        cmd.Parameters.Add(cm.CreateParameter("@p_EmployeeNumber", criteria.EmployeeNumber));

                    // Only an explicit 0 omits this parameter. A null status id, the constructor's
                    // default, is not equal to 0, so the parameter is added carrying null. The
                    // account code check below behaves the same way.
                    if (criteria.AssetUtilizationStatusID != 0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetUtilizationStatusID", criteria.AssetUtilizationStatusID));

                    if (criteria.UtilizationAccountCodeID != 0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_UtilizationAccountCodeID", criteria.UtilizationAccountCodeID));

					// Sent on every call, unlike the optional filters above.
					cmd.Parameters.Add(cm.CreateParameter("@p_IsExactMatch", criteria.IsExactMatch));

					// now execute command
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Each row becomes one item, in the order the procedure returns them. No
						// rows gives an empty list.
						while (dr.Read())
							Add(new AssetUtilizationInfo(dr));
					}
				}
			}

			// The list is locked again and events are restored only after every row is added. If
			// an exception is thrown earlier, these lines are skipped.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		protected void DataPortal_Fetch(Int32 assetID)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "asset.UtilizationGet"))
				{
					// Add params.
					cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", assetID));

					// now execute command
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Builds one item per row, as in the criteria overload, so an asset with
						// no records yields an empty list.
						while (dr.Read())
							Add(new AssetUtilizationInfo(dr));
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion
	}
}

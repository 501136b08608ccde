/*
 * Holds one read-only summary of a pending repair: IDs, descriptions, recall number, labour hours,
 * shop, asset counts and estimated start date. It is filled in one of two ways. A caller in the
 * same assembly that already holds a NullableDataReader on a row can use the internal constructor.
 * Otherwise GetInfo runs Maint.PendingRepairAssetSearchExactGetAll for one pending repair ID. Both
 * paths share Fetch, which maps result columns into registered CSLA properties with LoadProperty,
 * so every public property is get-only.
 */
using Csla;
using System;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// The Business Object
	/// </summary>
	[Serializable]
	public class PendingRepairSearchInfo : ReadOnlyBase<PendingRepairSearchInfo>
	{
		#region Business Methods

		/// <summary>
		/// Each property is registered statically with a display name. Fetch sets it through
		/// LoadProperty, since no property here has a setter.
		/// </summary>
		private static readonly PropertyInfo<int> PendingRepairIDProperty = RegisterProperty<int>(typeof(PendingRepairSearchInfo), new PropertyInfo<int>("PendingRepairID", "Pending Repair ID"));
        public int PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
        }

        /// <summary>
        /// Filled from the RepairDesc column, not from a column named after this property.
        /// </summary>
        private static readonly PropertyInfo<string> PendingRepairDescProperty = RegisterProperty<string>(typeof(PendingRepairSearchInfo), new PropertyInfo<string>("PendingRepairDesc", "Pending Repair Description"));
		public string PendingRepairDesc
		{
            get { return GetProperty(PendingRepairDescProperty); }
		}

	    private static readonly PropertyInfo<string> RecallNumberProperty = RegisterProperty<string>(typeof(PendingRepairSearchInfo), new PropertyInfo<string>("RecallNumber", "Recall Number"));
	    public string RecallNumber
	    {
	        get { return GetProperty(RecallNumberProperty); }
	    }

	    private static readonly PropertyInfo<decimal?> LaborStandardHoursProperty = RegisterProperty<decimal?>(typeof(PendingRepairSearchInfo), new PropertyInfo<decimal?>("LaborStandardHours", "Labor Standard Hours"));
	    public decimal? LaborStandardHours
	    {
	        get { return GetProperty(LaborStandardHoursProperty); }
	    }

		private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(typeof(PendingRepairSearchInfo), new PropertyInfo<string>("MaintShopDesc", "Maintenance Shop Description"));
		public string MaintShopDesc
		{
            get { return GetProperty(MaintShopDescProperty); }
		}

	    /// <summary>
	    /// AssetAssigned and AssetCompleted come from the plural columns AssetsAssigned and
	    /// AssetsCompleted and are read as non-null integers.
	    /// </summary>
	    private static readonly PropertyInfo<int> AssetAssignedProperty = RegisterProperty<int>(typeof(PendingRepairSearchInfo), new PropertyInfo<int>("AssetAssigned", "Asset Assigned"));
	    public int AssetAssigned
	    {
	        get { return GetProperty(AssetAssignedProperty); }
	    }

        private static readonly PropertyInfo<int> AssetCompletedProperty = RegisterProperty<int>(typeof(PendingRepairSearchInfo), new PropertyInfo<int>("AssetCompleted", "Asset Completed"));
	    public int AssetCompleted
	    {
	        get { return GetProperty(AssetCompletedProperty); }
	    }

        /// <summary>
        /// Registered through a lambda, so the property name is taken from EstimatedStartDate
        /// itself rather than from a string.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> EstimatedStartDateProperty = RegisterProperty<DateTime?>(c => c.EstimatedStartDate);

        public DateTime? EstimatedStartDate
        {
            // The stored value is kept as loaded and passed through Function.ToLocalTime on every
            // read, so each call converts it again.
            get { return Function.ToLocalTime(GetProperty(EstimatedStartDateProperty)); }
        }
		#endregion

		#region Constructors

		private PendingRepairSearchInfo()
		{ /* require use of factory method */ }

		/// <summary>
		/// Reads from the reader's current row and never calls Read itself, so the caller must have
		/// advanced the reader first.
		/// </summary>
		internal PendingRepairSearchInfo(NullableDataReader rdr)
		{
			Fetch(rdr);
		}

		#endregion

		#region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

		public static PendingRepairSearchInfo GetInfo(int pendingRepairID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepairSearchInfo"));

			return DataPortal.Fetch<PendingRepairSearchInfo>(pendingRepairID);
		}


		#endregion

		#region Data Access

		/// <summary>
		/// Reads only the first row the procedure returns and ignores any further rows. If there is
		/// no row, it throws DataPortalException with the PendingRepairInfoGet message.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
            using (var manager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetSearchExactGetAll"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_PendingRepairID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.PendingRepairInfoGet, this);
                    }
                }
            }
		}

		private void Fetch(NullableDataReader dr)
		{
            LoadProperty(PendingRepairIDProperty, dr.GetInt32("PendingRepairID"));
		    LoadProperty(PendingRepairDescProperty, dr.GetString("RepairDesc"));
            LoadProperty(RecallNumberProperty, dr.GetNullableString("RecallNumber"));
            LoadProperty(LaborStandardHoursProperty, dr.GetNullableDecimal("LaborStandardHours"));
            // Combines the shop description and shop code. For example, "North Yard" and "NY1"
            // give "North Yard [NY1]". A null part is formatted as empty, so a missing description
            // gives " [NY1]".
            LoadProperty(MaintShopDescProperty, String.Format("{0} [{1}]", dr.GetNullableString("MaintShopDesc"), dr.GetNullableString("MaintShop")));
            LoadProperty(AssetAssignedProperty, dr.GetInt32("AssetsAssigned"));
            LoadProperty(AssetCompletedProperty, dr.GetInt32("AssetsCompleted"));
            LoadProperty(EstimatedStartDateProperty, dr.GetNullableDateTime("EstimatedStartDate"));
	    }


		#endregion
	}
}

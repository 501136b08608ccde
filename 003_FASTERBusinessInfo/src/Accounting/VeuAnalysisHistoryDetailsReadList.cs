/*
 * Reads the per-class detail rows of one Veu analysis history run as a read-only list. GetInfoList
 * checks CanGetObject and hands the history id to the CSLA data portal, which calls
 * DataPortal_Fetch(int). That method runs Accounting.VeuAnalysisHistoryDetailsGet with the id as a
 * parameter and builds one VeuAnalysisHistoryDetailsInfo per returned row. Each item fills itself
 * in Fetch from the shared SafeDataReader while it points at the current row, and also derives a
 * combined class label from the description and code. All setters are private, so loaded values
 * only change by fetching again.
 */
using System;
using System.Data;
using System.Text;
using Csla;
using CSLA = Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Security;
using System.Linq.Expressions;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
	public class VeuAnalysisHistoryDetailsInfo : ReadOnlyBase<VeuAnalysisHistoryDetailsInfo>
	{	

		#region Constructors

		private VeuAnalysisHistoryDetailsInfo()
		{ /* Require use of factory method */}

		/// <summary>
		/// Called once per row by the list's DataPortal_Fetch; the reader must already be on the
		/// row to copy.
		/// </summary>
		internal VeuAnalysisHistoryDetailsInfo(SafeDataReader rdr)
		{ 
			Fetch(rdr); 
		}

        #endregion

        #region Properties
        public static readonly PropertyInfo<System.Int32> VeuAnalysisHistoryDetailsIDProperty = RegisterProperty<System.Int32>(c => c.VeuAnalysisHistoryDetailsID);
        public System.Int32 VeuAnalysisHistoryDetailsID
        {
            get { return this.GetProperty(VeuAnalysisHistoryDetailsIDProperty); }
            // Private setters go through LoadProperty, so only Fetch in this class writes the
            // values and no authorization or rule checks run while loading.
            private set { LoadProperty(VeuAnalysisHistoryDetailsIDProperty, value); }
        }

        public static readonly PropertyInfo<System.Int32> VeuAnalysisHistoryIDProperty = RegisterProperty<System.Int32>(c => c.VeuAnalysisHistoryID);
        public System.Int32 VeuAnalysisHistoryID
        {
            get { return this.GetProperty(VeuAnalysisHistoryIDProperty); }
            private set { LoadProperty(VeuAnalysisHistoryIDProperty, value); }
        }

        public static readonly PropertyInfo<System.Int32> VehicleEquivalencyClassIDProperty = RegisterProperty<System.Int32>(c => c.VehicleEquivalencyClassID);
        public System.Int32 VehicleEquivalencyClassID
        {
            get { return this.GetProperty(VehicleEquivalencyClassIDProperty); }
            private set { LoadProperty(VehicleEquivalencyClassIDProperty, value); }
        }

        public static readonly PropertyInfo<System.String> VehicleEquivalencyClassCodeProperty = RegisterProperty<System.String>(c => c.VehicleEquivalencyClassCode);
        public System.String VehicleEquivalencyClassCode
        {
            get { return this.GetProperty(VehicleEquivalencyClassCodeProperty); }
            private set { LoadProperty(VehicleEquivalencyClassCodeProperty, value); }
        }

        public static readonly PropertyInfo<System.String> VehicleEquivalencyClassDescProperty = RegisterProperty<System.String>(c => c.VehicleEquivalencyClassDesc);
        public System.String VehicleEquivalencyClassDesc
        {
            get { return GetProperty(VehicleEquivalencyClassDescProperty); }
            private set { LoadProperty(VehicleEquivalencyClassDescProperty, value); }
        }

        public static readonly PropertyInfo<bool> BaselineProperty = RegisterProperty<bool>(c => c.Baseline);
        public bool Baseline
        {
            get { return GetProperty(BaselineProperty); }
            private set { LoadProperty(BaselineProperty, value); }
        }

        /// <summary>
        /// Not read from the database; Fetch builds it from the description and code after both are
        /// loaded.
        /// </summary>
        public static readonly PropertyInfo<System.String> VehicleEquivalencyClassExProperty = RegisterProperty<System.String>(c => c.VehicleEquivalencyClassEx);
        public System.String VehicleEquivalencyClassEx
        {
            get { return GetProperty(VehicleEquivalencyClassExProperty); }
            private set { LoadProperty(VehicleEquivalencyClassExProperty, value); }
        }

        public static readonly PropertyInfo<System.Decimal> AverageMaintenanceHoursProperty = RegisterProperty<System.Decimal>(c => c.AverageMaintenanceHours);
        public decimal AverageMaintenanceHours
        {
            get { return GetProperty(AverageMaintenanceHoursProperty); }
            private set { LoadProperty(AverageMaintenanceHoursProperty, value); }
        }

        public static readonly PropertyInfo<System.Decimal> AverageRepairHoursProperty = RegisterProperty<System.Decimal>(c => c.AverageRepairHours);
        public decimal AverageRepairHours
        {
            get { return GetProperty(AverageRepairHoursProperty); }
            private set { LoadProperty(AverageRepairHoursProperty, value); }
        }
        
        public static readonly PropertyInfo<System.Int32> NumberOfAssetsProperty = RegisterProperty<System.Int32>(c => c.NumberOfAssets);
		public System.Int32 NumberOfAssets
		{
			get {return GetProperty(NumberOfAssetsProperty);}
			private set {LoadProperty(NumberOfAssetsProperty, value);}
		}

        public static readonly PropertyInfo<System.Decimal> AverageAgeOfAssetsProperty = RegisterProperty<System.Decimal>(c => c.AverageAgeOfAssets);
        public decimal AverageAgeOfAssets
        {
            get { return GetProperty(AverageAgeOfAssetsProperty); }
            private set { LoadProperty(AverageAgeOfAssetsProperty, value); }
        }

        public static readonly PropertyInfo<System.Decimal> VehicleEquivalencyUnitProperty = RegisterProperty<System.Decimal>(c => c.VehicleEquivalencyUnit);
        public decimal VehicleEquivalencyUnit
        {
            get { return GetProperty(VehicleEquivalencyUnitProperty); }
            private set { LoadProperty(VehicleEquivalencyUnitProperty, value); }
        }

        public static readonly PropertyInfo<System.String> ClassCodesProperty = RegisterProperty<System.String>(c => c.ClassCodes);
        public System.String ClassCodes
        {
            get { return GetProperty(ClassCodesProperty); }
            private set { LoadProperty(ClassCodesProperty, value); }
        }

        #endregion

        #region Data Access
        
        private void Fetch(SafeDataReader rdr)
		{
            VeuAnalysisHistoryDetailsID = rdr.GetInt32("VeuAnalysisHistoryDetailsID");
            VeuAnalysisHistoryID = rdr.GetInt32("VeuAnalysisHistoryID");
            VehicleEquivalencyClassID = rdr.GetInt32("VehicleEquivalencyClassID");
            // Code and description must be loaded before the label check below, which reads them
            // back through their getters.
            VehicleEquivalencyClassCode = rdr.GetString("VehicleEquivalencyClassCode");
            VehicleEquivalencyClassDesc = rdr.GetString("VehicleEquivalencyClassDesc");
            Baseline = rdr.GetBoolean("Baseline");
            // The label is built when either code or description has text, in the form
            // "Description [Code]": description "Light Truck" with code "LT" gives "Light Truck
            // [LT]", and code "LT" with a blank description gives " [LT]". When both are blank or
            // null the property is never loaded and keeps its registered default.
            if (!string.IsNullOrWhiteSpace(VehicleEquivalencyClassCode) || !string.IsNullOrWhiteSpace(VehicleEquivalencyClassDesc))
                VehicleEquivalencyClassEx = string.Format("{0} [{1}]", VehicleEquivalencyClassDesc, VehicleEquivalencyClassCode);
            AverageMaintenanceHours = rdr.GetDecimal("AverageMaintenanceHours");
            AverageRepairHours = rdr.GetDecimal("AverageRepairHours");
            NumberOfAssets = rdr.GetInt32("NumberOfAssets");
            AverageAgeOfAssets = rdr.GetDecimal("AverageAgeOfAssets");
            VehicleEquivalencyUnit = rdr.GetDecimal("VehicleEquivalencyUnit");
            // ClassCodes is filled from the AssetClasses column; the names differ, so renaming
            // either side means changing this line.
            ClassCodes = rdr.GetString("AssetClasses");
        }
        #endregion
    }

    [Serializable]
	public class VeuAnalysisHistoryDetailsInfoList : ReadOnlyListBase<VeuAnalysisHistoryDetailsInfoList, VeuAnalysisHistoryDetailsInfo>
	{
        #region Constructors

        private VeuAnalysisHistoryDetailsInfoList()
        { /* Require use of factory method */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// GetInfoList throws a SecurityException whenever this returns false; as written it
        /// returns true for every caller.
        /// </summary>
        public static bool CanGetObject()
		{
			return true;
		}

        /// <summary>
        /// The history id selects which run's details are loaded; the data portal routes it to
        /// DataPortal_Fetch(int) by its type.
        /// </summary>
        public static VeuAnalysisHistoryDetailsInfoList GetInfoList(int VeuAnalysisHistoryID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VeuAnalysisHistoryDetailsInfoList).Name));
            return DataPortal.Fetch<VeuAnalysisHistoryDetailsInfoList>(VeuAnalysisHistoryID);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(int VeuAnalysisHistoryID)
		{
			// List-changed events are suppressed while rows are added, and the list is unlocked
			// because Add is refused on a read-only list; both are restored after the reader is
			// closed.
			this.RaiseListChangedEvents = false;
			IsReadOnly = false;
            using (ZennotiaConnectionManager _zennotiaConMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cm = _zennotiaConMgr.CreateCommand(CommandType.StoredProcedure, "Accounting.VeuAnalysisHistoryDetailsGet"))
            {
                // Binds the requested history id to the procedure's @p_VeuAnalysisHistoryID
                // parameter.
                cm.Parameters.Add(_zennotiaConMgr.CreateParameter("@p_VeuAnalysisHistoryID", VeuAnalysisHistoryID));
                using (SafeDataReader dr = new SafeDataReader(cm.ExecuteReader(true)))
                {
                    // Each row becomes one item in reader order; an empty result gives an empty,
                    // read-only list rather than an error.
                    while (dr.Read())
                    {
                        this.Add(new VeuAnalysisHistoryDetailsInfo(dr));
                    }
                }
            }
            // Locking happens only after the using blocks have disposed the reader, command and
            // connection manager.
            IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		#endregion
	}
}

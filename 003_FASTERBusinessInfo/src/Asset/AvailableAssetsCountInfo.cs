/*
 * Holds one read-only row of asset counts for a department: its code, description, available count
 * and total count. Other code creates it only through the internal constructor, which hands a
 * NullableDataReader already positioned on a row to Fetch. Fetch copies four columns into
 * CSLA-managed properties with LoadProperty. No property has a setter, so values never change
 * after loading.
 */
using System;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
	[Serializable]
	public class AvailableAssetsCountInfo : ReadOnlyBase<AvailableAssetsCountInfo>
	{
        #region  Business Methods

        private static PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(c => c.Department);
        public string Department
        {
			get { return GetProperty(DepartmentProperty); }
        }

        /// <summary>
        /// Registered with an explicit PropertyInfo so it carries a friendly display name alongside
        /// the property name.
        /// </summary>
        private static PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(typeof(AvailableAssetsCountInfo), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        public string DepartmentDesc
        {
			get { return GetProperty(DepartmentDescProperty); }
        }

        private static PropertyInfo<int> AvailableAssetsProperty = RegisterProperty<int>(typeof(AvailableAssetsCountInfo), new PropertyInfo<int>("AvailableAssets", "Available Assets"));
        public int AvailableAssets
        {
			get { return GetProperty(AvailableAssetsProperty); }
        }

        private static PropertyInfo<int> TotalAssetsProperty = RegisterProperty<int>(typeof(AvailableAssetsCountInfo), new PropertyInfo<int>("TotalAssets", "Total Assets"));
        public int TotalAssets
        {
			get { return GetProperty(TotalAssetsProperty); }
        }

        #endregion

        #region  Object Authorization

        /// <summary>
        /// Always true, so no caller check based on it ever fails.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region  Factory Methods

        private AvailableAssetsCountInfo()
		{
		}

		/// <summary>
		/// The caller must already have called Read on the reader; this constructor does not
		/// advance it.
		/// </summary>
		internal AvailableAssetsCountInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion
        #region Private Methods

		/// <summary>
		/// Each column name must exist in the current row, and LoadProperty sets values without
		/// authorization checks.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
            LoadProperty(DepartmentProperty, rdr.GetString("Department"));
            LoadProperty(DepartmentDescProperty, rdr.GetString("DepartmentDesc"));
            LoadProperty(AvailableAssetsProperty, rdr.GetInt32("AvailableAssets"));
            LoadProperty(TotalAssetsProperty, rdr.GetInt32("TotalAssets"));
		}

        #endregion
    }
}

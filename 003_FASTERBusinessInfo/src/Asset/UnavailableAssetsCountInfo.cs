using System;
using System.Linq;
using System.Data;
using Csla;
using FASTER.Application.Common;
using Csla.Serialization;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// UnavailableAssetsCountInfo (read only object).
    /// </summary>
    /// <remarks>
    /// This class contains one or more of the following authorization rules:<br/>
    /// <list type="bullet">
    /// <item>
    /// <description>Anyone can retrieve</description>
    /// </item>
    /// </list>
    /// </remarks>
    [Serializable]
    public class UnavailableAssetsCountInfo : ReadOnlyBase<UnavailableAssetsCountInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="Department"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(p => p.Department);
        /// <summary>
        /// Gets the Department.
        /// </summary>
        /// <value>The Department.</value>
        public string Department
        {
            get { return GetProperty(DepartmentProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DepartmentDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(p => p.DepartmentDesc);
        /// <summary>
        /// Gets the Department Desc.
        /// </summary>
        /// <value>The Department Desc.</value>
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TotalAssets"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> TotalAssetsProperty = RegisterProperty<int>(p => p.TotalAssets);
        /// <summary>
        /// Gets the Total Assets.
        /// </summary>
        /// <value>The Total Assets.</value>
        public int TotalAssets
        {
            get { return GetProperty(TotalAssetsProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="UnavailableAssets"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> UnavailableAssetsProperty = RegisterProperty<int>(p => p.UnavailableAssets);
        /// <summary>
        /// Gets the Unavailable Assets.
        /// </summary>
        /// <value>The Unavailable Assets.</value>
        public int UnavailableAssets
        {
            get { return GetProperty(UnavailableAssetsProperty); }
        }

		#endregion

		#region Factory Methods

		/// <summary>
		/// Loads a <see cref="UnavailableAssetsCountInfo"/> object from the given NullableDataReader.
		/// </summary>
		/// <param name="dr">The NullableDataReader to use.</param>
		internal UnavailableAssetsCountInfo(NullableDataReader dr)
		{
			// Built only from a reader already positioned on a row, by the list's fetch; the
			// private parameterless constructor keeps other code from creating empty instances.
			Fetch(dr);
		}

        /// <summary>
        /// Prevents direct creation of a <see cref="UnavailableAssetsCountInfo"/> object.
        /// </summary>
		private UnavailableAssetsCountInfo()
		{
			// Prevent direct creation
		}

        /// <summary>
        /// Determines whether the current user has permission to get a <see cref="UnavailableAssetsCountInfo"/> object.
        /// </summary>
        /// <returns><c>true</c> if the user can get the object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
			// Retrieval is never restricted: this always returns true.
			return true;
        }
		#endregion

		#region Data Access

		/// <summary>
        /// Loads a <see cref="UnavailableAssetsCountInfo"/> object from the given data reader.
		/// </summary>
		/// <param name="rdr">The Data Reader.</param>
		private void Fetch(NullableDataReader rdr)
		{
			// Both department strings pass through Function.RemoveSpecialCharacterFromString
			// before they are stored, so Department may differ from the raw key in the database
			// and should not be used to look that row up again unchanged.
			LoadProperty(DepartmentProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Department")));
			LoadProperty(DepartmentDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("DepartmentDesc")));
			// Both counts are read as plain integers; a percentage such as 3 of 12 out of service
			// (25%) is left for the caller to derive, and callers should guard against TotalAssets
			// being zero.
			LoadProperty(UnavailableAssetsProperty, rdr.GetInt32("UnavailableAssets"));
            LoadProperty(TotalAssetsProperty, rdr.GetInt32("TotalAssets"));

		}
		#endregion
    }
}

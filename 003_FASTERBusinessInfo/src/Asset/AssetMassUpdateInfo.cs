using System;
using System.Linq;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// AssetMassUpdateInfo (read only object).
    /// </summary>
    [Serializable]
    public class AssetMassUpdateInfo : ReadOnlyBase<AssetMassUpdateInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AssetID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(p => p.AssetID);
        /// <summary>
        /// Gets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetOrganizationDescEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetOrganizationDescExProperty = RegisterProperty<string>(p => p.AssetOrganizationDescEx);
        /// <summary>
        /// Gets the Asset Organization Desc [Asset Organization].
        /// </summary>
        /// <value>The Asset Organization Desc [Asset Organization].</value>
        public string AssetOrganizationDescEx
        {
            get { return GetProperty(AssetOrganizationDescExProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetDepartmentDescEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetDepartmentDescExProperty = RegisterProperty<string>(p => p.AssetDepartmentDescEx);
        /// <summary>
        /// Gets the Asset Department Desc [Asset Department].
        /// </summary>
        /// <value>The Asset Department Desc [Asset Department].</value>
        public string AssetDepartmentDescEx
        {
            get { return GetProperty(AssetDepartmentDescExProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(p => p.AssetNumber);
        /// <summary>
        /// Gets the Asset Number.
        /// </summary>
        /// <value>The Asset Number.</value>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetShopDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(p => p.AssetShopDesc);
        /// <summary>
        /// Gets the Asset Shop Desc.
        /// </summary>
        /// <value>The Asset Shop Desc.</value>
        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ClassDescEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ClassDescExProperty = RegisterProperty<string>(p => p.ClassDescEx);
        /// <summary>
        /// Gets the Class Desc [Class].
        /// </summary>
        /// <value>The Class Desc [Class].</value>
        public string ClassDescEx
        {
            get { return GetProperty(ClassDescExProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="License"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(p => p.License);
        /// <summary>
        /// Gets the License.
        /// </summary>
        /// <value>The License.</value>
        public string License
        {
            get { return GetProperty(LicenseProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ChassisSerialNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ChassisSerialNumberProperty = RegisterProperty<string>(p => p.ChassisSerialNumber);
        /// <summary>
        /// Gets the Chassis Serial Number.
        /// </summary>
        /// <value>The Chassis Serial Number.</value>
        public string ChassisSerialNumber
        {
            get { return GetProperty(ChassisSerialNumberProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Year"/> property.
        /// </summary>
        private static readonly PropertyInfo<short> YearProperty = RegisterProperty<short>(p => p.Year);
        /// <summary>
        /// Gets the Year.
        /// </summary>
        /// <value>The Year.</value>
        public short Year
        {
            get { return GetProperty(YearProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Make"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(p => p.Make);
        /// <summary>
        /// Gets the Make.
        /// </summary>
        /// <value>The Make.</value>
        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Model"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(p => p.Model);
        /// <summary>
        /// Gets the Model.
        /// </summary>
        /// <value>The Model.</value>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Loads a <see cref="AssetMassUpdateInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal AssetMassUpdateInfo(NullableDataReader dr)
        {
            // Constructed only from a positioned reader; the private parameterless constructor
            // prevents empty instances from being created elsewhere.
            Fetch(dr);
        }

        private AssetMassUpdateInfo()
        {
            // Prevent direct creation
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="AssetMassUpdateInfo"/> object from the given data reader.
        /// </summary>
        /// <param name="dr">The NullableDataReader.</param>
        private void Fetch(NullableDataReader dr)
        {
            // AssetID identifies the row for bulk editing, while the combined descriptions are for
            // display only and should not be parsed back into codes.
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            // The Ex properties combine a description with its code as "Desc [Code]", for example
            // "Parks [PK01]"; a null code or description becomes an empty part, giving forms such
            // as "Parks []".
            LoadProperty(AssetOrganizationDescExProperty, String.Format("{0} [{1}]", dr.GetString("OrganizationDesc"), dr.GetString("AssetOrganization")));
            LoadProperty(AssetDepartmentDescExProperty, String.Format("{0} [{1}]", dr.GetString("DepartmentDesc"), dr.GetString("AssetDepartment")));
            LoadProperty(AssetShopDescProperty, dr.GetString("AssetShopDesc"));
            // Year is read as a 16-bit value, so the column must be a smallint.
            LoadProperty(YearProperty, dr.GetInt16("Year"));
            // Make, Model and ChassisSerialNumber use GetNullableString, so they can be null,
            // unlike the other strings here; display code must allow for that.
            LoadProperty(MakeProperty, dr.GetNullableString("Make"));
            LoadProperty(ModelProperty, dr.GetNullableString("Model"));
            // ClassDescEx follows the same "Desc [Code]" pattern as the organization and
            // department.
            LoadProperty(ClassDescExProperty, String.Format("{0} [{1}]", dr.GetString("ClassDesc"), dr.GetString("Class")));
            LoadProperty(LicenseProperty, dr.GetString("License"));
            LoadProperty(ChassisSerialNumberProperty, dr.GetNullableString("ChassisSerialNumber"));
        }
        #endregion
    }
}

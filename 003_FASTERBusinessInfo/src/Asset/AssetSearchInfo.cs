/*
 * One asset as returned by a search, with its number, organization, class, shop, department,
 * identifiers and display strings built from description-and-code pairs. The reader constructor
 * picks one of two loads: FetchCommonFields when isFromPartList is set, or Fetch, which runs
 * FetchCommonFields first and then adds license, serial, shop, department and chassis columns.
 * Several properties are not columns but are composed from values loaded just before them, so each
 * composed LoadProperty must stay after the loads it reads. AssetNumber, not AssetID, serves as
 * the identity.
 */
using System;
using System.Text;
using Csla;
using Csla.Serialization;
using Csla.Core;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetSearchInfo : ReadOnlyBase<AssetSearchInfo>
    {
        #region Properties

        private static PropertyInfo<int> AssetIDProperty
            = RegisterProperty<int>(typeof(AssetSearchInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets the AssetID
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static PropertyInfo<string> AssetNumberProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        /// <summary>
        /// Gets the Asset Number
        /// </summary>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static PropertyInfo<string> AssetOrganizationProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        /// <summary>
        /// Gets the Asset Organization
        /// </summary>
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        private static PropertyInfo<string> OrganizationDescProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        /// <summary>
        /// Gets the Organization Description
        /// </summary>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        private static PropertyInfo<string> LicenseProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("License", "License"));
        /// <summary>
        /// Gets the License
        /// </summary>
        public string License
        {
            get { return GetProperty(LicenseProperty); }
        }

        private static PropertyInfo<string> SerialNumberProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("SerialNumber", "Serial Number"));
        /// <summary>
        /// Gets the Serial Number
        /// </summary>
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
        }

        /// <summary>
        /// Read with GetInt16, so it is a short here and prints as a plain number inside
        /// YearMakeModel.
        /// </summary>
        private static PropertyInfo<short> YearProperty
            = RegisterProperty<short>(typeof(AssetSearchInfo), new PropertyInfo<short>("Year", "Year"));
        /// <summary>
        /// Gets the Year
        /// </summary>
        public short Year
        {
            get { return GetProperty(YearProperty); }
        }

        private static PropertyInfo<string> MakeProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("Make", "Make"));
        /// <summary>
        /// Gets the Make
        /// </summary>
        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        private static PropertyInfo<string> ModelProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("Model", "Model"));
        /// <summary>
        /// Gets the Model
        /// </summary>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        private static PropertyInfo<string> ClassProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("Class", "Class"));
        /// <summary>
        /// Gets the Asset Class
        /// </summary>
        public string Class
        {
            get { return GetProperty(ClassProperty); }
        }

        private static PropertyInfo<string> ClassDescProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
        /// <summary>
        /// Gets the Asset Class Description
        /// </summary>
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
        }

        private static PropertyInfo<string> AssetShopProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("AssetShop", "Asset Shop"));
        /// <summary>
        /// Gets the Asset Shop Number
        /// </summary>
        public string AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
        }

        private static PropertyInfo<string> AssetShopDescProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("AssetShopDesc", "Asset Shop Description"));
        /// <summary>
        /// Gets the Asset Shop Description
        /// </summary>
        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
        }

        private static PropertyInfo<string> AssetDepartmentProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("AssetDepartment", "Asset Department"));
        /// <summary>
        /// Gets the Asset Department
        /// </summary>
        public string AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
        }

        private static PropertyInfo<string> DepartmentDescProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        /// <summary>
        /// Gets the Department Description
        /// </summary>
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }

        /// <summary>
        /// This is not a column: FetchCommonFields composes it from OrganizationDesc and
        /// AssetOrganization, so both load paths set it.
        /// </summary>
        private static PropertyInfo<string> AssetOrganizationExProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("AssetOrganizationEx", "Asset Organization Extended"));
        /// <summary>
        /// Gets the Asset Organization Extended
        /// </summary>
        public string AssetOrganizationEx
        {
            get { return GetProperty(AssetOrganizationExProperty); }
        }

        private static PropertyInfo<string> ClassDescExProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("ClassDescEx", "Class Description Extended"));
        /// <summary>
        /// Gets the Class Description Extended
        /// </summary>
        public string ClassDescEx
        {
            get { return GetProperty(ClassDescExProperty); }
        }

        /// <summary>
        /// Composed only in Fetch from AssetShopDesc and AssetShop, so after a part-list load it
        /// stays unloaded.
        /// </summary>
        private static PropertyInfo<string> AssetShopDescExProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("AssetShopDescEx", "Asset Shop Description  Extended"));
        /// <summary>
        /// Gets the Asset Shop Description Extended
        /// </summary>
        public string AssetShopDescEx
        {
            get { return GetProperty(AssetShopDescExProperty); }
        }

        private static PropertyInfo<string> DepartmentDescExProperty
            = RegisterProperty<string>(typeof(AssetSearchInfo), new PropertyInfo<string>("DepartmentDescEx", "Department Description  Extended"));
        /// <summary>
        /// Gets the Department Description Extended
        /// </summary>
        public string DepartmentDescEx
        {
            get { return GetProperty(DepartmentDescExProperty); }
        }

        /// <summary>
        /// Read only on the full Fetch path, so after a part-list load it stays unloaded.
        /// </summary>
        private static PropertyInfo<string> ChassisSerialNumberProperty
            = RegisterProperty<string>(c => c.ChassisSerialNumber);
        public string ChassisSerialNumber
        {
            get { return this.GetProperty(ChassisSerialNumberProperty); }
        }

        /// <summary>
        /// Built from Year, Make and Model separated by spaces. For example, 2015, "MakeA" and "M1"
        /// give "2015 MakeA M1". Only the full Fetch sets it.
        /// </summary>
        private static PropertyInfo<string> YearMakeModelProperty
            = RegisterProperty<string>(c => c.YearMakeModel);
        public string YearMakeModel
        {
            get { return this.GetProperty(YearMakeModelProperty); }
        }

        #endregion

        #region Constructor

        private AssetSearchInfo() { }

        /// <summary>
        /// With isFromPartList true, only the common columns are read, so the reader needs only
        /// those. License, SerialNumber, the shop and department fields, ChassisSerialNumber and
        /// YearMakeModel are then left unloaded. The default false takes the full path.
        /// </summary>
        internal AssetSearchInfo(NullableDataReader dr, bool isFromPartList = false)
        {
            if (isFromPartList)
                FetchCommonFields(dr);
            else
                Fetch(dr);
        }

        #endregion

        #region Base Override Methods

        /// <summary>
        /// The identity is AssetNumber rather than AssetID, so two rows with the same number count
        /// as one item.
        /// </summary>
        protected override object GetIdValue()
        {
            return this.ReadProperty(AssetNumberProperty);
        }

        #endregion

        #region Individual Object Retrieval
        /// <summary>
        /// Returns true; this class has no single-object fetch to guard.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Data Access
        private void Fetch(NullableDataReader dr)
        {
            // Must come first, because YearMakeModel at the end reads Year, Make and Model loaded
            // there.
            FetchCommonFields(dr);

            LoadProperty(LicenseProperty, dr.GetString("License"));
            LoadProperty(SerialNumberProperty, dr.GetString("SerialNumber"));
            LoadProperty(AssetShopProperty, dr.GetString("AssetShop"));
            LoadProperty(AssetShopDescProperty, dr.GetNullableString("AssetShopDesc"));
            LoadProperty(AssetDepartmentProperty, dr.GetString("AssetDepartment"));
            LoadProperty(DepartmentDescProperty, dr.GetNullableString("DepartmentDesc"));
            // Description and code combine as "description [code]". For example, shop description
            // "Main Garage" with code "S01" gives "Main Garage [S01]", and a null description is
            // rendered empty by string.Format, giving " [S01]". Each line must follow the loads of
            // both parts.
            LoadProperty(AssetShopDescExProperty, string.Format("{0} [{1}]", this.ReadProperty(AssetShopDescProperty), this.ReadProperty(AssetShopProperty)));
            LoadProperty(DepartmentDescExProperty, string.Format("{0} [{1}]", this.ReadProperty(DepartmentDescProperty), this.ReadProperty(AssetDepartmentProperty)));
            LoadProperty(ChassisSerialNumberProperty, dr.GetNullableString("ChassisSerialNumber"));

            // A null Make or Model renders empty, so the separating spaces remain: Year 2015 with
            // both null gives "2015  ".
            LoadProperty(YearMakeModelProperty, string.Format("{0} {1} {2}",
                this.ReadProperty(YearProperty), this.ReadProperty(MakeProperty), this.ReadProperty(ModelProperty)));
        }

        /// <summary>
        /// Loads the columns shared by both paths plus the two composed values that depend only on
        /// them. AssetOrganizationEx and ClassDescEx read properties set a few lines earlier, so
        /// they must stay last.
        /// </summary>
        private void FetchCommonFields(NullableDataReader dr)
        {
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, dr.GetString("AssetOrganization"));
            LoadProperty(OrganizationDescProperty, dr.GetNullableString("OrganizationDesc"));
            LoadProperty(YearProperty, dr.GetInt16("Year"));
            LoadProperty(MakeProperty, dr.GetNullableString("Make"));
            LoadProperty(ModelProperty, dr.GetNullableString("Model"));
            LoadProperty(ClassProperty, dr.GetString("Class"));
            LoadProperty(ClassDescProperty, dr.GetNullableString("ClassDesc"));
            LoadProperty(AssetOrganizationExProperty, string.Format("{0} [{1}]", this.ReadProperty(OrganizationDescProperty), this.ReadProperty(AssetOrganizationProperty)));
            // Same "description [code]" pattern as above, so a class with code "C1" and
            // description "Light" becomes "Light [C1]".
            LoadProperty(ClassDescExProperty, string.Format("{0} [{1}]", this.ReadProperty(ClassDescProperty), this.ReadProperty(ClassProperty)));
        }

        #endregion
    }
}

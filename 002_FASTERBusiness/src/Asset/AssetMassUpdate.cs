/*
 * Represents one asset as a row for a mass update, filled from the current row of a data reader.
 * The internal reader constructor marks the object as a child, then Fetch copies the row into
 * managed properties. Organization, department and class are stored as combined "description
 * [code]" strings rather than separate columns. The static _forceInit field is written only so
 * that the class's static property registrations have run before use, including after
 * deserialization.
 */
using System;
using System.Text;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using Csla.Security;
using System.Runtime.Serialization;

using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetMassUpdate : DeadlockRetryBusinessBase<AssetMassUpdate>
    {
        /// <summary>
        /// Writing this static field from the private constructor and from OnDeserialized makes the
        /// runtime run the class's static initializers, so every RegisterProperty call below has
        /// completed first. Its value is never read.
        /// </summary>
        private static int _forceInit;
        /// <summary>
        /// Each PropertyInfo registers a managed property with CSLA. The public property reads
        /// through GetProperty and writes through SetProperty, so an outside set goes through the
        /// framework's authorization and rule checks and raises change notification.
        /// </summary>
        public static readonly PropertyInfo<int> AssetIDProperty =
                RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }

        /// <summary>
        /// Fetch builds this as the organization description followed by the organization code in
        /// brackets, so it is display text and not a raw column value.
        /// </summary>
        public static readonly PropertyInfo<string> AssetOrganizationDescExProperty =
                RegisterProperty<string>(c => c.AssetOrganizationDescEx);
        public string AssetOrganizationDescEx
        {
            get
            {
                return GetProperty(AssetOrganizationDescExProperty);
            }
            set
            {
                SetProperty(AssetOrganizationDescExProperty, value);
            }
        }

        /// <summary>
        /// Fetch builds this the same way, from the department description and the department code.
        /// </summary>
        public static readonly PropertyInfo<string> AssetDepartmentDescExProperty =
                RegisterProperty<string>(c => c.AssetDepartmentDescEx);
        public string AssetDepartmentDescEx
        {
            get
            {
                return GetProperty(AssetDepartmentDescExProperty);
            }
            set
            {
                SetProperty(AssetDepartmentDescExProperty, value);
            }
        }

        public static readonly PropertyInfo<string> AssetNumberProperty =
                RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get
            {
                return GetProperty(AssetNumberProperty);
            }
            set
            {
                SetProperty(AssetNumberProperty, value);
            }
        }
        public static readonly PropertyInfo<string> AssetShopDescProperty =
                RegisterProperty<string>(c => c.AssetShopDesc);
        public string AssetShopDesc
        {
            get
            {
                return GetProperty(AssetShopDescProperty);
            }
            set
            {
                SetProperty(AssetShopDescProperty, value);
            }
        }
        public static readonly PropertyInfo<string> ClassDescExProperty =
                RegisterProperty<string>(c => c.ClassDescEx);
        public string ClassDescEx
        {
            get
            {
                return GetProperty(ClassDescExProperty);
            }
            set
            {
                SetProperty(ClassDescExProperty, value);
            }
        }

        public static readonly PropertyInfo<string> LicenseProperty =
                RegisterProperty<string>(c => c.License);
        public string License
        {
            get
            {
                return GetProperty(LicenseProperty);
            }
            set
            {
                SetProperty(LicenseProperty, value);
            }
        }

        public static readonly PropertyInfo<string> ChassisSerialNumberProperty =
                RegisterProperty<string>(c => c.ChassisSerialNumber);
        public string ChassisSerialNumber
        {
            get
            {
                return GetProperty(ChassisSerialNumberProperty);
            }
            set
            {
                SetProperty(ChassisSerialNumberProperty, value);
            }
        }

        /// <summary>
        /// The value is read with GetInt16, so the column must fit in a 16-bit short.
        /// </summary>
        public static readonly PropertyInfo<short> YearProperty =
                RegisterProperty<short>(c => c.Year);
        public short Year
        {
            get
            {
                return GetProperty(YearProperty);
            }
            set
            {
                SetProperty(YearProperty, value);
            }
        }

        public static readonly PropertyInfo<string> MakeProperty =
                RegisterProperty<string>(c => c.Make);
        public string Make
        {
            get
            {
                return GetProperty(MakeProperty);
            }
            set
            {
                SetProperty(MakeProperty, value);
            }
        }
        
        public static readonly PropertyInfo<string> ModelProperty =
                RegisterProperty<string>(c => c.Model);
        public string Model
        {
            get
            {
                return GetProperty(ModelProperty);
            }
            set
            {
                SetProperty(ModelProperty, value);
            }
        }

        /// <summary>
        /// Fetch copies this flag straight from the IsUpdatedAsset column.
        /// </summary>
        public static readonly PropertyInfo<bool> IsUpdatedAssetProperty =
                RegisterProperty<bool>(c => c.IsUpdatedAsset);
        public bool IsUpdatedAsset
        {
            get
            {
                return GetProperty(IsUpdatedAssetProperty);
            }
            set
            {
                SetProperty(IsUpdatedAssetProperty, value);
            }
        }

        /// <summary>
        /// Deserialization does not run the constructor, so the static field is written here to
        /// force static initialization on the receiving side.
        /// </summary>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #region Constructors

        /// <summary>
        /// Being private, this constructor keeps outside code from creating an instance directly.
        /// It does nothing except touch _forceInit.
        /// </summary>
        private AssetMassUpdate()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// The object is marked as a child before loading, so a parent collection owns it. The
        /// reader must already be positioned on a row.
        /// </summary>
        internal AssetMassUpdate(NullableDataReader dr)
        {
            this.MarkAsChild();
            Fetch(dr);
        }

        #endregion //Constructors

        #region DataPortal

        private void Fetch(NullableDataReader dr)
        {
            // BypassPropertyChecks lets the setters store the column values during the load
            // without authorization or business rule checks.
            using (BypassPropertyChecks)
            {
                this.AssetID = dr.GetInt32("AssetID");
                this.AssetNumber = dr.GetString("AssetNumber");
                // For example, OrganizationDesc "Fleet Services" and AssetOrganization "FS" give
                // "Fleet Services [FS]".
                this.AssetOrganizationDescEx = String.Format("{0} [{1}]", dr.GetString("OrganizationDesc"), dr.GetString("AssetOrganization"));
                this.AssetDepartmentDescEx = String.Format("{0} [{1}]", dr.GetString("DepartmentDesc"), dr.GetString("AssetDepartment"));
                this.AssetShopDesc = dr.GetString("AssetShopDesc");
                this.Year = dr.GetInt16("Year");
                // Make, Model and ChassisSerialNumber are read through GetNullableString, unlike
                // the other text columns.
                this.Make = dr.GetNullableString("Make");
                this.Model = dr.GetNullableString("Model");
                // This follows the same "description [code]" pattern, using ClassDesc and Class.
                this.ClassDescEx = String.Format("{0} [{1}]", dr.GetString("ClassDesc"), dr.GetString("Class"));
                this.License = dr.GetString("License");
                this.ChassisSerialNumber = dr.GetNullableString("ChassisSerialNumber");
                this.IsUpdatedAsset = dr.GetBoolean("IsUpdatedAsset");
            }
        }
        #endregion //DataPortal
    }
}

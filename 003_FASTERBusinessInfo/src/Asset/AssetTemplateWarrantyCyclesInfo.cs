using System;
using System.Linq;
using System.Text;
using System.Security;
using System.Data;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.BusinessInfo;
using Csla;
using Csla.Data;
using Csla.Validation;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// <see cref="AssetTemplateWarrantyCyclesInfo"/> read-only business object.
    /// </summary>
    [Serializable]
    public class AssetTemplateWarrantyCyclesInfo : ReadOnlyBase<AssetTemplateWarrantyCyclesInfo>
    {
        #region BusinessStatePropertyDefinitions
        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the WarrantyCycleType property.
        /// </summary>
        private static readonly PropertyInfo<Int32> WarrantyCycleTypeProperty = RegisterProperty<Int32>(typeof(AssetTemplateWarrantyCyclesInfo), new PropertyInfo<Int32>("WarrantyCycleType", "Warranty Cycle Type"));
        /// <summary>
        /// Gets the Warranty Cycle Type.
        /// </summary>
        /// <value>The Warranty Cycle Type.</value>
        public Int32 WarrantyCycleType
        {
            get
            {
                return GetProperty<Int32>(WarrantyCycleTypeProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the WarrantyCycleLength property.
        /// </summary>
        private static readonly PropertyInfo<Int32> WarrantyCycleLengthProperty = RegisterProperty<Int32>(typeof(AssetTemplateWarrantyCyclesInfo), new PropertyInfo<Int32>("WarrantyCycleLength", "Warranty Cycle Length"));
        /// <summary>
        /// Gets the Warranty Cycle Length.
        /// </summary>
        /// <value>The Warranty Cycle Length.</value>
        public Int32 WarrantyCycleLength
        {
            get
            {
                return GetProperty<Int32>(WarrantyCycleLengthProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the AssetWarrantyID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetWarrantyIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateWarrantyCyclesInfo), new PropertyInfo<Int32>("AssetWarrantyID", "Asset Warranty ID"));
        /// <summary>
        /// Gets the Asset Warranty ID.
        /// </summary>
        /// <value>The Asset Warranty ID.</value>
        public Int32 AssetWarrantyID
        {
            get
            {
                return GetProperty<Int32>(AssetWarrantyIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the Begins property.
        /// </summary>
        private static readonly PropertyInfo<string> BeginsProperty = RegisterProperty<string>(typeof(AssetTemplateWarrantyCyclesInfo), new PropertyInfo<string>("Begins", "Begins"));
        /// <summary>
        /// Gets the Begins.
        /// </summary>
        /// <value>The Begins.</value>
        public string Begins
        {
            get
            {
                return GetProperty<string>(BeginsProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the Expires property.
        /// </summary>
        private static readonly PropertyInfo<string> ExpiresProperty = RegisterProperty<string>(typeof(AssetTemplateWarrantyCyclesInfo), new PropertyInfo<string>("Expires", "Expires"));
        /// <summary>
        /// Gets the Expires.
        /// </summary>
        /// <value>The Expires.</value>
        public string Expires
        {
            get
            {
                return GetProperty<string>(ExpiresProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the WarrantyCycleTypeDesc property.
        /// </summary>
        private static readonly PropertyInfo<string> WarrantyCycleTypeDescProperty = RegisterProperty<string>(typeof(AssetTemplateWarrantyCyclesInfo), new PropertyInfo<string>("WarrantyCycleTypeDesc", "Warranty Cycle Type Description"));
        /// <summary>
        /// Gets the Warranty Cycle Type Description.
        /// </summary>
        /// <value>The Warranty Cycle Type Description.</value>
        public string WarrantyCycleTypeDesc
        {
            get
            {
                return GetProperty<string>(WarrantyCycleTypeDescProperty);
            }
        }
        #endregion
        #region Create Methods
        private AssetTemplateWarrantyCyclesInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// This is the only way to build this type, since it has no factory or DataPortal_Fetch of
        /// its own. A caller must pass a reader that is already on a row.
        /// </summary>
        internal AssetTemplateWarrantyCyclesInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns the value that identifies this object.
        /// </summary>
        /// <returns>The objects unique ID value.</returns>
        protected override object GetIdValue()
        {
            // The identity combines the warranty and the cycle type, so one warranty can hold one
            // item per cycle type. For example, warranty 12 with type 3 gives "12:3".
            return string.Format("{0}:{1}",
                ReadProperty<Int32>(AssetWarrantyIDProperty),
                ReadProperty<Int32>(WarrantyCycleTypeProperty));
        }

        #endregion
        #region Data Access
        /// <summary>
        /// Loads a <see cref="AssetTemplateWarrantyCyclesInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<Int32>(WarrantyCycleTypeProperty, dr.GetInt32("WarrantyCycleType"));
            LoadProperty<Int32>(WarrantyCycleLengthProperty, dr.GetInt32("WarrantyCycleLength"));
            LoadProperty<Int32>(AssetWarrantyIDProperty, dr.GetInt32("AssetWarrantyID"));
            // Begins and Expires are kept as strings exactly as the database returns them, and
            // they may be null. WarrantyCycleTypeDesc is read with the non-nullable GetString.
            LoadProperty<string>(BeginsProperty, dr.GetNullableString("Begins"));
            LoadProperty<string>(ExpiresProperty, dr.GetNullableString("Expires"));
            LoadProperty<string>(WarrantyCycleTypeDescProperty, dr.GetString("WarrantyCycleTypeDesc"));
        }
        #endregion
    }
}

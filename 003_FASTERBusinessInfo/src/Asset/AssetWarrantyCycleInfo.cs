/*
 * Read-only CSLA object describing one warranty cycle of an asset warranty, filled from the
 * current row of a reader that a list loader supplies. Fetch reads the numeric cycle fields first
 * and uses the cycle type to decide how the Begins and Expires columns become text. For a small
 * range of type codes they are parsed as date-times, converted to local time and shown as short
 * dates; every other type keeps the raw column text. Its identity combines the warranty ID and the
 * cycle type.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Extended Asset Warranty Cycle - Shows warranty cycle details.
    /// </summary>
    [Serializable]
    public class AssetWarrantyCycleInfo : ReadOnlyBase<AssetWarrantyCycleInfo>
    {
        #region Properties

        /// <summary>
        /// Properties are registered with an explicit owner type and a friendly display name, and
        /// are written only through LoadProperty in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyCycleTypeProperty =
            RegisterProperty<int>(typeof (AssetWarrantyCycleInfo), new PropertyInfo<int>("WarrantyCycleType", "Warranty Cycle Type"));

        /// <summary>
        /// Value indicating the cycle type of the warranty.
        /// </summary>
        public int WarrantyCycleType
        {
            get
            {
                return GetProperty(WarrantyCycleTypeProperty);
            }
        }


        private static readonly PropertyInfo<int> WarrantyCycleLengthProperty =
            RegisterProperty<int>(typeof(AssetWarrantyCycleInfo), new PropertyInfo<int>("WarrantyCycleLength", "Warranty Cycle Length"));

        /// <summary>
        /// Value indicating the cycle length of the warranty cycle.
        /// </summary>
        public int WarrantyCycleLength
        {
            get
            {
                return GetProperty(WarrantyCycleLengthProperty);
            }
        }


        private static readonly PropertyInfo<int> AssetWarrantyIDProperty =
            RegisterProperty<int>(typeof (AssetWarrantyCycleInfo), new PropertyInfo<int>("AssetWarrantyID", "Asset Warranty ID"));

        /// <summary>
        /// Value indicating the Asset Warranty ID of the Asset.
        /// </summary>
        public int AssetWarrantyID
        {
            get
            {
                return GetProperty(AssetWarrantyIDProperty);
            }
        }


        /// <summary>
        /// Begins and Expires are strings because, depending on the cycle type, they hold either a
        /// formatted date or the raw column text.
        /// </summary>
        private static readonly PropertyInfo<string> BeginsProperty =
            RegisterProperty<string>(typeof(AssetWarrantyCycleInfo), new PropertyInfo<string>("Begins", "Begins"));

        /// <summary>
        /// Value indicating where the warranty cycle begins.
        /// </summary>
        public string Begins
        {
            get
            {
                return GetProperty(BeginsProperty);
            }
        }


        private static readonly PropertyInfo<string> ExpiresProperty =
            RegisterProperty<string>(typeof(AssetWarrantyCycleInfo), new PropertyInfo<string>("Expires", "Expires"));

        /// <summary>
        /// Value indicating where the warranty cycle expires.
        /// </summary>
        public string Expires
        {
            get
            {
                return GetProperty(ExpiresProperty);
            }
        }

        private static readonly PropertyInfo<string> WarrantyCycleTypeDescProperty =
            RegisterProperty<string>(typeof(AssetWarrantyCycleInfo), new PropertyInfo<string>("WarrantyCycleTypeDesc", "Warranty Cycle Type Description"));

        /// <summary>
        /// Value indicating the description of the warranty cycle type.
        /// </summary>
        public string WarrantyCycleTypeDesc
        {
            get
            {
                return GetProperty(WarrantyCycleTypeDescProperty);
            }
        }


        #endregion

        #region Factory Methods

        private AssetWarrantyCycleInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Entry point used by loaders; it reads the reader's current row without moving the
        /// reader.
        /// </summary>
        internal AssetWarrantyCycleInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Composite identity, so cycles of one warranty with different types are distinct; for
        /// example, warranty 42 with cycle type 1003 gives "42:1003".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(AssetWarrantyIDProperty), ReadProperty(WarrantyCycleTypeProperty));
        }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Csla Data Portal

        private void Fetch(NullableDataReader dr)
        {
            // The cycle type is read into a local first because it picks the branch for Begins and
            // Expires below.
            int cycleType = dr.GetInt32("WarrantyCycleType");

            LoadProperty(WarrantyCycleTypeProperty, cycleType);
            LoadProperty(WarrantyCycleLengthProperty, dr.GetInt32("WarrantyCycleLength"));
            LoadProperty(AssetWarrantyIDProperty, dr.GetInt32("AssetWarrantyID"));
            // Inclusive range check: type 1001 or 1005 takes the date branch, while 1000 or 1006
            // does not.
            if (cycleType >= 1001 && cycleType <= 1005)
            {
                // Parses the column text with Convert.ToDateTime using the current culture, shifts
                // it to local time and formats it with the short-date pattern "d", so the time of
                // day is dropped.
                LoadProperty(BeginsProperty, string.Format("{0:d}", Function.ToLocalTime(Convert.ToDateTime(dr.GetNullableString("Begins")))));
                LoadProperty(ExpiresProperty, string.Format("{0:d}", Function.ToLocalTime(Convert.ToDateTime(dr.GetNullableString("Expires")))));
            }
            else
            {
                // Outside the range the text is stored as read, without parsing, so non-date
                // values pass through unchanged.
                LoadProperty(BeginsProperty, dr.GetNullableString("Begins"));
                LoadProperty(ExpiresProperty, dr.GetNullableString("Expires"));
                
            }
            LoadProperty(WarrantyCycleTypeDescProperty, dr.GetString("WarrantyCycleTypeDesc"));
        }

        #endregion
    }
}

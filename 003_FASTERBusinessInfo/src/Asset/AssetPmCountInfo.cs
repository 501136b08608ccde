/*
 * Read-only item holding one PM code, its description and an asset count. It is filled only from a
 * data reader row, by the owning list through the internal constructor. Fetch copies three columns
 * and then derives a display string from two of them, so that string exists only after the reader
 * load.
 */
using System;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// AssetPmCountInfo BO
    /// </summary>
    [Serializable()]
    public class AssetPmCountInfo : ReadOnlyBase<AssetPmCountInfo>
    {
        #region Business Methods

        /// <summary>
        /// Registered CSLA property. GetProperty in the getter applies any read authorization
        /// rules, while Fetch writes it with LoadProperty, which skips them.
        /// </summary>
        private static readonly PropertyInfo<int> AssetPmCountProperty = RegisterProperty<int>(c => c.AssetPmCount);
        public int AssetPmCount
        {
            get { return GetProperty(AssetPmCountProperty); }
        }

        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(c => c.Pm);
        public string Pm
        {
            get { return GetProperty(PmProperty); }
        }

        private static readonly PropertyInfo<string> PmDescProperty = RegisterProperty<string>(c => c.PmDesc);
        public string PmDesc
        {
            get { return GetProperty(PmDescProperty); }
        }

        /// <summary>
        /// Not a database column; Fetch builds it from Pm and AssetPmCount.
        /// </summary>
        private static readonly PropertyInfo<string> PmWithCountProperty = RegisterProperty<string>(c => c.PmWithCount);
        public string PmWithCount
        {
            get { return GetProperty(PmWithCountProperty); }
        }

        private AssetPmCountInfo()
        { /* require use of factory method */ }

        internal AssetPmCountInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }
       

        #endregion

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return (true);
        }

        #region Data Access

        /// <summary>
        /// Fetch
        /// </summary>
        /// <param name="rdr">reader</param>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(AssetPmCountProperty, rdr.GetInt32("AssetPmCount"));            
            LoadProperty(PmProperty, rdr.GetString("Pm"));
            LoadProperty(PmDescProperty, rdr.GetString("PmDesc"));
            // Must run after Pm and the count are loaded, and ReadProperty reads them without
            // authorization checks. Example: Pm "OIL" with count 4 gives "OIL(4)".
            LoadProperty(PmWithCountProperty, string.Format("{0}({1})", ReadProperty(PmProperty),ReadProperty(AssetPmCountProperty)));
        }

       
        #endregion
    }

}

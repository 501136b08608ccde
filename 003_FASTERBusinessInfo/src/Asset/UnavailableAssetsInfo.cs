/*
 * Holds one row of the unavailable-assets result as read-only data: department, asset id and
 * number, year, make and model. It has no fetch of its own; the unavailable-assets list builds
 * each instance from a reader row through the internal constructor, which hands the row to Fetch.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Principal;
using System.Data.SqlClient;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class UnavailableAssetsInfo : ReadOnlyBase<UnavailableAssetsInfo>
    {
        #region Properties

        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(c => c.Department);
        public string Department
        {
            get { return GetProperty<string>(DepartmentProperty); }
        }


        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty<string>(AssetNumberProperty); }
        }

        /// <summary>
        /// Year is a short filled by GetInt16, so the column must be readable as a 16-bit integer.
        /// </summary>
        private static readonly PropertyInfo<short> YearProperty = RegisterProperty<short>(c => c.Year);
        public short Year
        {
            get { return GetProperty<short>(YearProperty); }
        }

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        public string Make
        {
            get { return GetProperty<string>(MakeProperty); }
        }

        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
        public string Model
        {
            get { return GetProperty<string>(ModelProperty); }
        }

        #endregion

        #region Constructors

        private UnavailableAssetsInfo() { }
        internal UnavailableAssetsInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always returns true and is not called anywhere in this class.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Every column is read with a plain getter rather than a nullable one, and the reader is
        /// never advanced here; it stays on the row the caller chose.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<string>(DepartmentProperty, rdr.GetString("Department"));
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<string>(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty<short>(YearProperty, rdr.GetInt16("Year"));
            LoadProperty<string>(MakeProperty, rdr.GetString("Make"));
            LoadProperty<string>(ModelProperty, rdr.GetString("Model"));
        }
        #endregion
    }
}

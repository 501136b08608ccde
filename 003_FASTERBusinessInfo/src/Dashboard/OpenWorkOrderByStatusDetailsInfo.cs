using System;
using System.Data.SqlClient;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// One open work order row with the work order number, asset id and asset number.
    /// </summary>
    [Serializable()]
    public class OpenWorkOrderByStatusDetailsInfo : ReadOnlyBase<OpenWorkOrderByStatusDetailsInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> WONumberProperty = RegisterProperty(c => c.WONumber);
        public int WONumber
        {
            get { return GetProperty(WONumberProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Do not use this constructor.
        /// </summary>
        private OpenWorkOrderByStatusDetailsInfo()
        { /* Do not use this constructor. This is required by the CSLA framework. */    }

        /// <summary>
        /// The fetch method that calls lower level methods
        /// </summary>
        /// <param name="dr"></param>
        internal OpenWorkOrderByStatusDetailsInfo(NullableDataReader dr)
        { Fetch(dr); }
        #endregion

        #region Data Access
        /// <summary>
        /// Reads data from the database and sets the business object's properties
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // Both WONumber and AssetID are read as 32-bit integers.
            LoadProperty(WONumberProperty, rdr.GetInt32("WONumber"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            // The asset number is stored as read, with no character cleanup.
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
        }
        #endregion
    }
}

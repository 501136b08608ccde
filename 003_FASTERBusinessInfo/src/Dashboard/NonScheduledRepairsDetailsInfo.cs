using System;
using System.Data.SqlClient;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// One non-scheduled repair row with its asset number, document id and repair code.
    /// </summary>
    [Serializable()]
    public class NonScheduledRepairsDetailsInfo : ReadOnlyBase<NonScheduledRepairsDetailsInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        private static readonly PropertyInfo<string> RepairCodeProperty = RegisterProperty(c => c.RepairCode);
        public string RepairCode
        {
            get { return GetProperty(RepairCodeProperty); }
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Do not use this constructor.
        /// </summary>
        private NonScheduledRepairsDetailsInfo()
        { /* Do not use this constructor. This is required by the CSLA framework. */  }

        /// <summary>
        /// The fetch method that calls lower level methods
        /// </summary>
        /// <param name="dr"></param>
        internal NonScheduledRepairsDetailsInfo(NullableDataReader dr)
        { Fetch(dr); }
        #endregion

        #region Data Access
        /// <summary>
        /// Reads data from the database and sets the business object's properties
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // Unlike the shop-level rows, these strings are stored as read, without removing
            // special characters.
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            // DocumentID is read as a 32-bit integer, so the column must hold int values.
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(RepairCodeProperty, rdr.GetString("RepairCode"));
        }
        #endregion
    }
}

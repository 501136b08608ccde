using System;

using System.Collections.Generic;
using Csla;

using FASTER.Application.Common;
using System.Data;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// List of Payable ID
    /// </summary>
    [Serializable()]
    public class PayableInfo : ReadOnlyBase<PayableInfo>
    {
        #region Attributes

        private static PropertyInfo<int> PayableIDProperty = RegisterProperty<int>(c => c.PayableID);
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        #endregion

        #region Properties
        /// <summary>
        /// Gets PayableID
        /// </summary>
        /// <value>Database Identity</value>
        public int PayableID
        {
            get { return GetProperty<int>(PayableIDProperty); }
        }

        /// <summary>
        /// Gets CreatedUserID
        /// </summary>
        /// <value>Database Identity</value>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets CreatedDate
        /// </summary>
        public DateTime CreatedDate
        {
            // Stored as read and converted to local time each time it is read.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }                     
        #endregion

        #region Factory Methods

        private PayableInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Only built from a reader row by PayableInfoList.
        /// </summary>
        internal PayableInfo(NullableDataReader dr)
        {            
            Fetch(dr);
        }

        /// <summary>
        /// Returns whether the user can view this object
        /// </summary>
        /// <returns>Boolean indicating whether the user is permitted to view this object</returns>
        public static bool CanGetObject()
        {
            return true;
        }        
        #endregion
        
        #region Data Access

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(PayableIDProperty, dr.GetInt32("PayableID"));
            LoadProperty<int>(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty<DateTime>(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
        }
        #endregion
    }
}

using System;
using System.Data;
using System.Linq.Expressions;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// The Active Work Order object
    /// </summary>
    [Serializable()]
    public class ActiveWorkOrderInfo : ReadOnlyBase<ActiveWorkOrderInfo>
    {
        #region Fields

        /// <summary>
        /// Stores AssetID
        /// </summary>
        public int AssetID
        {
            // Values are loaded once when the row is read and stay read-only after that.
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// Stores Asset Number
        /// </summary>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// Stores DocumentID
        /// </summary>
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        /// <summary>
        /// Gets the status desc property
        /// </summary>
        public string StatusDesc
        {
            get { return GetProperty(StatusDescProperty); }
        }

        #endregion  // Fields

        #region Factory Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private ActiveWorkOrderInfo()
        {
            // require use of factory methods
        }

        #endregion // Factory Methods

        #region Factory Methods

        /// <summary>
        /// Only the list builds rows, through this constructor, from its reader's current row.
        /// </summary>
        internal ActiveWorkOrderInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion // Factory Methods

        #region Permission Methods

        /// <summary>
        /// Anyone can get an object
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion // Permission Methods

        #region Data Access

        /// <summary>
        /// Handles loading a single positon
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // The column names must match what Maint.ActiveWorkOrderGet returns; a missing column
            // throws while the row is read.
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            // AssetNumber and StatusDesc are stored exactly as read, without the character cleanup
            // that the count object applies.
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(StatusDescProperty, rdr.GetString("StatusDesc"));
        }

        #endregion

        #region DataPortal_Xyz

        /// <summary>
        /// Register Property
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);

        /// <summary>
        /// Each registration must point at the property it backs, so that GetProperty and
        /// LoadProperty use the same field.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);

        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);

        private static readonly PropertyInfo<string> StatusDescProperty = RegisterProperty<string>(c => c.StatusDesc);

        #endregion // DataPortal_Xyz
    }
}

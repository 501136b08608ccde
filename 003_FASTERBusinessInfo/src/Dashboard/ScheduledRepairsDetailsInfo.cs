/*
 * Holds one row of scheduled repair detail (asset number, document ID and repair code) as a
 * read-only CSLA object that ScheduledRepairsDetailsInfoList builds from each reader row.
 */
using System;
using System.Text;
using Csla;
using Csla.Security;
using System.Data;
using System.Security.Principal;
using System.Data.Common;
using System.Web.Security;
using System.Reflection;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable()]
    public class ScheduledRepairsDetailsInfo : ReadOnlyBase<ScheduledRepairsDetailsInfo>
    {
        #region Business Methods
        /// <summary>
        /// Registered property metadata; Fetch stores values with LoadProperty and each getter
        /// reads them back with GetProperty.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty<string>(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty<int>(DocumentIDProperty); }
        }

        private static readonly PropertyInfo<string> RepairCodeProperty = RegisterProperty<string>(c => c.RepairCode);
        public string RepairCode
        {
            get { return GetProperty<string>(RepairCodeProperty); }
        }

       
        #endregion

        #region "Constructor"
        /// <summary>
        /// Private, so code outside the class can create an instance only through the internal
        /// reader constructor.
        /// </summary>
        private ScheduledRepairsDetailsInfo() { }
        #endregion

        #region Data Access

        /// <summary>
        /// Called once per row by ScheduledRepairsDetailsInfoList; the reader must already be
        /// positioned on a row.
        /// </summary>
        internal ScheduledRepairsDetailsInfo(NullableDataReader rdr)
        {
            Fetch(rdr);        
        }

        /// <summary>
        /// Reads columns by name, so the procedure's result must include AssetNumber, DocumentID
        /// and RepairCode.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<string>(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty<int>(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty<string>(RepairCodeProperty, rdr.GetString("RepairCode"));
            
        }

        #endregion
    }
}

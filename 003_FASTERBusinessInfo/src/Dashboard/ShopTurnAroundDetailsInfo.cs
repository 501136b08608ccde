/*
 * Holds one row of shop turnaround detail (document ID, asset ID and asset number) as a read-only
 * CSLA object that ShopTurnAroundDetailsInfoList builds from each reader row.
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
    public class ShopTurnAroundDetailsInfo : ReadOnlyBase<ShopTurnAroundDetailsInfo>
    {
        #region Business Methods
        /// <summary>
        /// Registered property metadata; Fetch stores values with LoadProperty and the getters read
        /// them back with GetProperty.
        /// </summary>
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty<int>(DocumentIDProperty); }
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

       
        #endregion

        #region "Constructor"
        /// <summary>
        /// Private, so the internal reader constructor is the only way to create an instance from
        /// outside.
        /// </summary>
        private ShopTurnAroundDetailsInfo() { }
        #endregion

        #region Data Access

        /// <summary>
        /// Called once per row by the list; the reader must already be positioned on a row.
        /// </summary>
        internal ShopTurnAroundDetailsInfo(NullableDataReader rdr)
        {
            Fetch(rdr);        
        }

        /// <summary>
        /// Reads the DocumentID, AssetID and AssetNumber columns by name, so the procedure must
        /// return all three.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<string>(AssetNumberProperty, rdr.GetString("AssetNumber"));
            
        }

        #endregion
    }
}

/*
 * Holds one read-only row of comeback repair detail: a repair group component code, the asset's ID
 * and number, and two work order values. The internal constructor receives a NullableDataReader
 * positioned on a row, and Fetch copies five named columns into the registered CSLA properties.
 * After that the object exposes the values through getters only.
 */
namespace FASTER.BusinessInfo.Dashboard
{
    using Csla;
    using FASTER.Application.Common;
    using System;

    /// <summary>
    /// Serializable so the CSLA data portal can move the object between tiers. No property has a
    /// setter, and in this class values are loaded only by Fetch.
    /// </summary>
    [Serializable]
    public class ComebackRepairsDetailsInfo : ReadOnlyBase<ComebackRepairsDetailsInfo>
    {
        #region Business Properties

        private static readonly PropertyInfo<string> RepairGroupComponentCodeProperty = RegisterProperty<string>(c => c.RepairGroupComponentCode);

        public string RepairGroupComponentCode
        {
            get { return GetProperty(RepairGroupComponentCodeProperty); }
        }
       
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }  
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// OriginalWorkOrder is read with GetInt32 and ComebackWorkOrder with GetString, so the two
        /// work order values have different types on this object.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalWorkOrderProperty = RegisterProperty<int>(c => c.OriginalWorkOrder);
        public int OriginalWorkOrder
        {
            get { return GetProperty(OriginalWorkOrderProperty); }
        }
        private static readonly PropertyInfo<string> ComebackWorkOrderProperty = RegisterProperty<string>(c => c.ComebackWorkOrder);
        public string ComebackWorkOrder
        {
            get { return GetProperty(ComebackWorkOrderProperty); }

        }
      
        #endregion

        #region Constructors

        /// <summary>
        /// Reads only the reader's current row, so the caller must already have advanced the reader
        /// with Read before constructing.
        /// </summary>
        internal ComebackRepairsDetailsInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// LoadProperty stores each value directly into the managed field without going through a
        /// setter. Each column name must exist in the result set behind the reader.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairGroupComponentCodeProperty, rdr.GetString("RepairGroupComponentCode"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(OriginalWorkOrderProperty, rdr.GetInt32("OriginalWorkOrder"));
            LoadProperty(ComebackWorkOrderProperty, rdr.GetString("ComebackWorkOrder"));           
        }
        #endregion
    }
}

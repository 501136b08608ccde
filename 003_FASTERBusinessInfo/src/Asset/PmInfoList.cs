/*
 * Loads preventive-maintenance details for a set of assets identified by the rows of a DataTable.
 * GetInfoList hands the table straight to the CSLA data portal, which calls DataPortal_Fetch. That
 * method passes the whole table as one stored-procedure parameter and turns each result row into a
 * PmInfo. PmInfo, declared in the same file, reads ten columns in its constructor and exposes them
 * through properties whose private setters write with LoadProperty.
 */
using System;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// PmInfoList BO
    /// </summary>
    [Serializable()]
    public class PmInfoList : ReadOnlyListBase<PmInfoList, PmInfo>
    {

        private PmInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// No access check is made here. The DataTable itself is the fetch criteria, so no Criteria
        /// wrapper is needed.
        /// </summary>
        public static PmInfoList GetInfoList(DataTable vinSerialList)
        {
            return DataPortal.Fetch<PmInfoList>(vinSerialList);
        }

        #region Data Access

        private void DataPortal_Fetch(DataTable vinSerialList)
        {
            // Only the read-only lock is lifted for the adds; list-changed events stay in whatever
            // state they already had.
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Asset.GetPreventativeMaintenanceInfo"))
                {
                    // The whole DataTable is sent as one parameter value, not as one call per row.
                    cmd.Parameters.Add(cm.CreateParameter("@p_VinSerialList", vinSerialList));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // One PmInfo per row; no rows gives an empty list.
                            Add(new PmInfo(dr));
                        }
                    }
                }
            }
            // Relocked after loading so callers cannot add or remove items.
            IsReadOnly = true;
        }

        #endregion
    }
    /// <summary>
    /// PM Info
    /// </summary>
    [Serializable()]
    public class PmInfo : ReadOnlyBase<PmInfo>
    {
        /// <summary>
        /// Internal and the only constructor, so PmInfo items are created only by code in this
        /// assembly from a reader row.
        /// </summary>
        internal PmInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Every property comes from the column of the same name. PmPrevious and PmNext are read as
        /// strings, not dates.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {

            this.VinSerial = dr.GetString("VinSerial");
            this.AssetNumber = dr.GetString("AssetNumber");
            this.Pm = dr.GetString("Pm");
            this.PmDesc = dr.GetString("PmDesc");
            this.PmLength = dr.GetInt32("PmLength");
            this.PmPrevious = dr.GetString("PmPrevious");
            this.PmNext = dr.GetString("PmNext");
            this.CycleDesc = dr.GetString("CycleDesc");
            this.CycleType = dr.GetString("CycleType");
            this.CycleCode = dr.GetString("CycleCode");

        }

        private static readonly PropertyInfo<string> VinSerialProperty = RegisterProperty<string>(c => c.VinSerial);
        public string VinSerial
        {
            get { return GetProperty(VinSerialProperty); }
            // The setter is private and uses LoadProperty, so Fetch can assign without
            // property-change handling while outside code can only read.
            private set { LoadProperty(VinSerialProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            private set { LoadProperty(AssetNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(c => c.Pm);
        public string Pm
        {
            get { return GetProperty(PmProperty); }
            private set { LoadProperty(PmProperty, value); }
        }

        private static readonly PropertyInfo<string> PmDescProperty = RegisterProperty<string>(c => c.PmDesc);
        public string PmDesc
        {
            get { return GetProperty(PmDescProperty); }
            private set { LoadProperty(PmDescProperty, value); }
        }

        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(c => c.PmLength);
        public int PmLength
        {
            get { return GetProperty(PmLengthProperty); }
            private set { LoadProperty(PmLengthProperty, value); }
        }

        private static readonly PropertyInfo<string> PmPreviousProperty = RegisterProperty<string>(c => c.PmPrevious);
        public string PmPrevious
        {
            get { return GetProperty(PmPreviousProperty); }
            private set { LoadProperty(PmPreviousProperty, value); }
        }

        /// <summary>
        /// Held as the text the procedure returns; no Function.ToLocalTime step applies to it.
        /// </summary>
        private static readonly PropertyInfo<string> PmNextProperty = RegisterProperty<string>(c => c.PmNext);
        public string PmNext
        {
            get { return GetProperty(PmNextProperty); }
            private set { LoadProperty(PmNextProperty, value); }
        }

        private static readonly PropertyInfo<string> CycleDescProperty = RegisterProperty<string>(c => c.CycleDesc);
        public string CycleDesc
        {
            get { return GetProperty(CycleDescProperty); }
            private set { LoadProperty(CycleDescProperty, value); }
        }

        private static readonly PropertyInfo<string> CycleTypeProperty = RegisterProperty<string>(c => c.CycleType);
        public string CycleType
        {
            get { return GetProperty(CycleTypeProperty); }
            private set { LoadProperty(CycleTypeProperty, value); }
        }

        private static readonly PropertyInfo<string> CycleCodeProperty = RegisterProperty<string>(c => c.CycleCode);
        public string CycleCode
        {
            get { return GetProperty(CycleCodeProperty); }
            private set { LoadProperty(CycleCodeProperty, value); }
        }

    }
}

using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Data.SqlTypes;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Provides the methods for manipulating the AssetPmList Csla Business List Object.  AssetPmListFromTemplate is
    /// a part of an AssetFromTemplate.
    /// If it's a part of an AssetFromAsset, then it would be a part of the AssetPmList object.
    /// </summary>
    [Serializable()]
    public class AssetPmListFromTemplate : BusinessListBase<AssetPmListFromTemplate, AssetPmFromTemplate>
    {

        /// <summary>
        /// Adds an asset pm.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        public void AddPm(Int32 assetID)
        {
            // The new object comes from the data portal factory and has an ID of 0.
            AssetPmFromTemplate assetPm = AssetPmFromTemplate.NewAssetPm();

            // Every unsaved PM has ID 0, so a new one is added without the Contains check.
            if (assetPm.IsNew || !this.Contains(assetPm))
                this.Add(assetPm);
        }

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates list an empty.
        /// Called from Web UI.
        /// </summary>
        /// <returns></returns>
        internal static AssetPmListFromTemplate NewAssetPmList()
        {
            return new AssetPmListFromTemplate();
        }

        #endregion // Factory Methods

        #region Constructor Methods

        /// <summary>
        /// Creates a new instance of AssetPmListFromTemplate.
        /// </summary>
        private AssetPmListFromTemplate()
        { MarkAsChild(); }

        #endregion // Constructor Methods

        #region Data Access

        /// <summary>
        /// Fetch asset pm from a template
        /// </summary>
        internal AssetPmListFromTemplate Fetch(int assetFromTemplateID)
        {
            // Rows are appended to the list as it is, so calling this twice produces duplicates.
            // The method returns the same instance so it can be chained.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", assetFromTemplateID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Each row becomes an old child PM, and its cycle list is fetched as
                            // the row is read.
                            Add(new AssetPmFromTemplate(rdr));
                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Insert associat pm into the database
        /// </summary>
        internal void Insert(Int32 assetID, AssetMeterListFromTemplate meterList)
        {
            // List change events are switched off so that property changes made during the insert
            // do not notify bound UI item by item. They are not restored if Insert throws.
            RaiseListChangedEvents = false;

            // Update asset pm
            foreach (AssetPmFromTemplate pm in this)
            {
                // Only new PMs are inserted. Fetched rows were marked old and are skipped.
                if (pm.IsNew)
                {
                    pm.Insert(assetID, meterList);
                }
            }

            RaiseListChangedEvents = true;
        }

        #endregion // Data Access
    }
}

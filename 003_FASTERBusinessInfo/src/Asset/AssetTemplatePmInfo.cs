/*
 * Represents one PM record of an asset as a read-only CSLA object. GetInfo fetches it by AssetPmID
 * through the data portal from the faster.AssetPmGet procedure. The internal reader constructor
 * lets a list build items from rows it is already reading. Both paths end in Fetch, which loads
 * AssetPmID, AssetID and Pm.
 */
using System;
using System.Data;
using FASTER.Application.Common;
using Csla;
using FASTER.BusinessInfo.Asset;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplatePmInfo : ReadOnlyBase<AssetTemplatePmInfo>
    {
        #region Business Properties

        /// <summary>
        /// Gets the Asset Pm ID.
        /// </summary>
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
        }

        /// <summary>
        /// Gets the Asset ID.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// Gets the Pm.
        /// </summary>
        public string Pm
        {
            get { return GetProperty(PmProperty); }
        }

        #endregion

        #region Property Info

        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmInfo), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(typeof(AssetTemplatePmInfo), new PropertyInfo<string>("Pm", "Pm"));

        #endregion

        #region Factory Methods

        private AssetTemplatePmInfo() { }

        /// <summary>
        /// The caller must already have advanced the reader to a row; Fetch reads that row and does
        /// not move the reader.
        /// </summary>
        internal AssetTemplatePmInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// AssetPmID alone serves as the object's id.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetPmIDProperty);
        }

        /// <summary>
        /// Returns true, so the guard in GetInfo never throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetTemplatePmInfo GetInfo(int assetPmID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplatePmInfo"));

            return DataPortal.Fetch<AssetTemplatePmInfo>(assetPmID);
        }

        /// <summary>
        /// Reads only the first row, and extra rows are ignored. An empty result throws
        /// DataPortalException with the AssetTemplatePmInfoGet resource message rather than
        /// returning an object with default values.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetPmID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetTemplatePmInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Columns are read by name, and Pm is read with GetString rather than the nullable
        /// accessor.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetPmIDProperty, dr.GetInt32("AssetPmID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(PmProperty, dr.GetString("Pm"));
        }

        #endregion

    }
}

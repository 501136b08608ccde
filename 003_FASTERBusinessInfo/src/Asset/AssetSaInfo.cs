/*
 * Read-only asset SA record holding AssetSaID, AssetID, SaID and the Sa text. It is built two
 * ways: GetInfo checks the view permission and lets DataPortal run DataPortal_Fetch, which reads
 * the first row of faster.AssetSaGet for one AssetSaID. Alternatively, AssetSaInfoList passes each
 * row of its own query to the internal reader constructor, which calls Fetch. AssetSaID is the
 * identity in both cases.
 */
using System;
using Csla;
using Csla.Core;
using Csla.Serialization;
using Csla.Data;
using System.Data;
using System.Web;
using Csla.Validation;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetSaInfo : ReadOnlyBase<AssetSaInfo>
    {
        #region Properties

        public int AssetSaID
        {
            get { return this.GetProperty(AssetSaIDProperty); }
        }
        public int AssetID
        {
            get { return this.GetProperty(AssetIDProperty); }
        }
        public int SaID
        {
            get { return this.GetProperty(SaIDProperty); }
        }
        public string Sa
        {
            get { return this.GetProperty(SaProperty); }
        }
        #endregion

        #region Factory Methods

        private static readonly PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(
                    typeof(AssetSaInfo), new PropertyInfo<int>("AssetSaID", "Asset Sa ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(
                    typeof(AssetSaInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int> SaIDProperty = RegisterProperty<int>(
                    typeof(AssetSaInfo), new PropertyInfo<int>("SaID", "Sa ID"));
        private static readonly PropertyInfo<string> SaProperty = RegisterProperty<string>(
                    typeof(AssetSaInfo), new PropertyInfo<string>("Sa", "Sa"));
        /// <summary>
        /// Private so that objects come only from GetInfo through DataPortal or from the reader
        /// constructor.
        /// </summary>
        private AssetSaInfo() { }

        internal AssetSaInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Base Override Methods

        /// <summary>
        /// AssetSaID alone is the identity, so two objects with equal AssetSaID count as the same
        /// item.
        /// </summary>
        protected override object GetIdValue()
        {
            return this.ReadProperty(AssetSaIDProperty);
        }

        #endregion

        #region Individual Object Retrieval

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetView_200_30);
        }

        /// <summary>
        /// If the permission check fails, this throws before any data access. Otherwise DataPortal
        /// creates an instance through the private constructor and calls DataPortal_Fetch with
        /// assetSaID.
        /// </summary>
        public static AssetSaInfo GetInfo(int assetSaID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSaInfo"));

            return DataPortal.Fetch<AssetSaInfo>(assetSaID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetSaID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read and any further rows are ignored. When no row
                        // comes back, a DataPortalException carrying
                        // ExceptionResources.AssetSaInfoGet is thrown, so GetInfo does not hand
                        // back an unloaded object for an unknown ID.
                        if (dr.Read())
                        {
                            LoadProperty(AssetSaIDProperty, dr.GetInt32("AssetSaID"));
                            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
                            LoadProperty(SaIDProperty, dr.GetInt32("SaID"));
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetSaInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Called by the reader constructor, so rows passed here must carry AssetSaID, AssetID,
        /// SaID and Sa.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetSaIDProperty, dr.GetInt32("AssetSaID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(SaIDProperty, dr.GetInt32("SaID"));
            LoadProperty(SaProperty, dr.GetString("Sa"));
        }
        #endregion
    }
}

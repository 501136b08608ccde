using System;
using System.Data;
using System.Security;

using FASTER.Application.Common;

using Csla;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLAssetUsageInfo (read only object).<br/>
    /// This is a generated base class of <see cref="TLAssetUsageInfo"/> business object.
    /// </summary>
    [Serializable]
    public class TLAssetUsageInfo : ReadOnlyBase<TLAssetUsageInfo>
    {
        #region Business Properties and Methods
        #region Properties

        private static readonly PropertyInfo<int> AssetUsageIDProperty = 
            RegisterProperty<int>(typeof(TLAssetUsageInfo), new PropertyInfo<int>("AssetUsageID", "Asset Usage ID"));
        /// <summary>
        /// Gets the Asset Usage ID.
        /// </summary>
        /// <value>The Asset Usage ID.</value>
        public int AssetUsageID
        {
            get { return GetProperty(AssetUsageIDProperty); }
        }


        private static readonly PropertyInfo<string> AssetUsageProperty = 
            RegisterProperty<string>(typeof(TLAssetUsageInfo), new PropertyInfo<string>("AssetUsage", "Asset Usage"));
        /// <summary>
        /// Gets the Asset Usage.
        /// </summary>
        /// <value>The Asset Usage.</value>
        public string AssetUsage
        {
            get { return GetProperty(AssetUsageProperty); }
        }


        private static readonly PropertyInfo<string> AssetUsageDescProperty = 
            RegisterProperty<string>(typeof(TLAssetUsageInfo), new PropertyInfo<string>("AssetUsageDesc", "Asset Usage Description"));
        /// <summary>
        /// Gets the Asset Usage Description.
        /// </summary>
        /// <value>The Asset Usage Description.</value>
        public string AssetUsageDesc
        {
            get { return GetProperty(AssetUsageDescProperty); }
        }


        private static readonly PropertyInfo<bool> IsObsoleteProperty = 
            RegisterProperty<bool>(typeof(TLAssetUsageInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }


        private static readonly PropertyInfo<string> AssetUsageDescExProperty = 
            RegisterProperty<string>(typeof(TLAssetUsageInfo), new PropertyInfo<string>("AssetUsageDescEx", "Asset Usage Description Extended"));
        /// <summary>
        /// Gets the Asset Usage Description.
        /// </summary>
        /// <value>The Asset Usage Description.</value>
        public string AssetUsageDescEx
        {
            get { return GetProperty(AssetUsageDescExProperty); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Identity is the code, matching the editable object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetUsageProperty);
        }
        #endregion

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAssetUsageInfo"/> class.
        /// </summary>
        private TLAssetUsageInfo()
        { /* require use of factory method */ }
        /// <summary>
        /// Initializes a new instance of the <see cref="TLAssetUsageInfo"/> class.
        /// </summary>
        internal TLAssetUsageInfo(NullableDataReader dr)
        {
            // Built only from a reader already positioned on a row; the list calls this once per
            // row.
            Fetch(dr);
        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAssetUsageInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetUsage">The AssetUsage parameter of the TLAssetUsage to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLAssetUsageInfo"/> object.</returns>
        public static TLAssetUsageInfo GetInfo(string assetUsage)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetUsageInfo"));

            return DataPortal.Fetch<TLAssetUsageInfo>(assetUsage);
        }
        #endregion

        #region CSLA Framework Data Access

        /// <summary>
        /// Loads a <see cref="TLAssetUsageInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The AssetUsage of the TLAssetUsage to fetch.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageGet"))
                {
                    // Missing codes throw rather than return an empty object.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAssetUsageInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads the data from the database.
        /// </summary>
        /// <param name="dr">NullableDataReader that wraps an open data base connection.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetUsageIDProperty, dr.GetInt32("AssetUsageID"));
            LoadProperty(AssetUsageProperty, dr.GetString("AssetUsage"));
            LoadProperty(AssetUsageDescProperty, dr.GetString("AssetUsageDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Display text is the description followed by the code in brackets, e.g. a description
            // of Road and a code of RD give "Road [RD]"; it is set after both are loaded.
            LoadProperty(AssetUsageDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetUsageDescProperty), ReadProperty(AssetUsageProperty)));
        }

        #endregion
    }
}

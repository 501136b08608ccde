using System;
using System.Linq;
using System.Security;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
#if (!SILVERLIGHT)
    [Serializable]
#endif
    public class Sa_HistList : BusinessListBase<Sa_HistList, Sa_Hist>
    {
        public static bool CanGetObject()
        {
            // anyone can get a list
            return true;
        }
        #region constructor

        private Sa_HistList()
        {
        }

        #endregion

        #region Factory Methods

        internal static Sa_HistList NewSa_HistList()
        {
            return DataPortal.CreateChild<Sa_HistList>();
        }

        /// <summary>
        /// Returns the Sa_Hist records of an AssetSa.
        /// </summary>
        internal static Sa_HistList GetList(Int32 assetSaID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Sa_HistList"));
            return DataPortal.Fetch<Sa_HistList>(assetSaID);
        }

        #endregion

        #region Public Methods

        public Sa_HistList Save()
        {
            using (var scope = new System.Transactions.TransactionScope())
            {
                DataPortal.UpdateChild(this, this);
                scope.Complete();
            }
            return this;
        }

        #endregion

        #region Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        /// <summary>
        /// This method is called when an existing Sa_HistList business object is trying to populated with data from Database.
        /// </summary>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.Sa_HistGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetSaID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                        while (rdr.Read())
                            Add(new Sa_Hist(rdr, true));
                }
            }
        }

        #endregion
    }

}

/*
 * Loads every transmission of one asset as a list of child objects, and saves the list through
 * CSLA's child update.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetTemplateTransmissionList : BusinessListBase<AssetTemplateTransmissionList, AssetTemplateTransmission>
    {
        private AssetTemplateTransmissionList() { }

        public static AssetTemplateTransmissionList GetAssetTemplateTransmissionList(int assetID)
        {
            return DataPortal.Fetch<AssetTemplateTransmissionList>(assetID);
        }

        /// <summary>
        /// List-changed events are switched off during the load, so bound controls are not told
        /// about each row as it is added. They are switched back on at the end.
        /// </summary>
        protected void DataPortal_Fetch(int assetID)
        {
            this.RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnection.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionGetAllByAssetID"))
                {
                    cmd.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetID", assetID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(rdr);
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
            {
                // The true argument marks each item as a child, so the item is saved through this
                // list.
                this.Add(new AssetTemplateTransmission(rdr, true));
            }
        }

        /// <summary>
        /// Events are suppressed while Child_Update passes each child, deleted ones included, to
        /// the child data portal.
        /// </summary>
        protected override void DataPortal_Update()
        {
            this.RaiseListChangedEvents = false;
            Child_Update();
            this.RaiseListChangedEvents = true;
        }
    }
}

/*
 * Holds the meters of one incoming asset as a child list and loads them by asset ID. When the
 * parent saves, the list calls each meter's own Insert or Update with that asset ID.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using Csla;
using Csla.Data;
using System.Security.Permissions;
using Csla.Serialization;
using Csla.Security;

using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
namespace FASTER.Business.Asset
{
    [Serializable()]
    public class IncomingAssetMeterList : BusinessListBase<IncomingAssetMeterList, IncomingAssetMeter>
    {
        // #region Business Methods

        public void AddMeter(int assetID)
        {
            // This goes through the root create factory, not NewChildIncomingAssetMeter, and
            // assetID is not set on the new meter.
            IncomingAssetMeter assetMeter = IncomingAssetMeter.NewIncomingAssetMeter();
            // Contains compares by "AssetID:MeterTypeID", the same for every unsaved meter, so a
            // new meter is added without the Contains check.
            if (assetMeter.IsNew || !this.Contains(assetMeter))
                this.Add(assetMeter);
        }
        // #endregion

        // #region Constructors
        internal static IncomingAssetMeterList NewAssetMeterList()
        {
            // Returns an empty child list for a new asset.
            return new IncomingAssetMeterList();
        }

        //Factory methods must be used
        private IncomingAssetMeterList()
        {
            // Marked as a child so that it is saved only through its parent.
            MarkAsChild();
        }
        // #endregion

        // #region Data Access

        internal IncomingAssetMeterList Get(int incomingAssetID)
        {
            // Fills this instance, rather than a new list, with one meter per row returned for the
            // asset, and then returns it.
            using (ZennotiaConnectionManager conMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = conMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    cmd.Parameters.Add(conMgr.CreateParameter("@p_AssetID", incomingAssetID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                            this.Add(new IncomingAssetMeter(rdr));
                    }
                }
            }

            return this;
        }

        internal void Insert(int incomingAssetID)
        {
            // Change notifications are turned off while each new meter saves, and turned back on
            // afterwards.
            RaiseListChangedEvents = false;
            foreach (IncomingAssetMeter list in this)
            {
                if (list.IsNew)
                    list.Insert(incomingAssetID);
            }
            RaiseListChangedEvents = true;
        }

        internal void Update(int incomingAssetID)
        {
            RaiseListChangedEvents = false;
            foreach (IncomingAssetMeter list in this)
            {
                // Only meters with unsaved changes are written. Those loaded from the reader start
                // out clean.
                if (list.IsDirty)
                {
                    list.Update(incomingAssetID);
                }
            }
            RaiseListChangedEvents = true;
        }
        // #endregion

    }
}

using System;
using System.Data;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// IncomingAssetPmList (editable child list).
    /// </summary>
    /// <remarks>
    /// This class contains <see cref="IncomingAssetPm"/> business objects.
    /// </remarks>
    [Serializable]
    public class IncomingAssetPmList : Csla.BusinessListBase<IncomingAssetPmList, IncomingAssetPm>
    {
        #region New Methods

        /// <summary>
        /// New PMs all share ID 0 before they are saved, so a new PM is added without the Contains
        /// check. The assetID argument is not used.
        /// </summary>
        public void AddPm(int assetID)
        {
            IncomingAssetPm vAssetPm = IncomingAssetPm.NewAssetPm();

            if (vAssetPm.IsNew || !Contains(vAssetPm))
            {
                Add(vAssetPm);
            }
        }

        internal static IncomingAssetPmList NewAssetPmList()
        {
            return new IncomingAssetPmList();
        }

        #endregion

        #region Constructor

        private IncomingAssetPmList()
        {
            MarkAsChild();
        }

        #endregion

        #region Data Access
        /// <summary>
        /// Loads every PM for the asset by calling AssetPmGetAllByAssetID and appending one item
        /// per row read. It adds to whatever the list already holds and returns this same list. An
        /// empty result leaves the list as it was.
        /// </summary>
        internal IncomingAssetPmList Get(int incomingAssetID)
        {
            using (var vCm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (
                    var vCmd =
                        vCm.CreateCommand(
                            CommandType.StoredProcedure,
                            "faster.AssetPmGetAllByAssetID"))
                {
                    vCmd.Parameters.Add(vCm.CreateParameter("@p_AssetID", incomingAssetID));
                    
                    using (var vRdr = new NullableDataReader(vCmd.ExecuteReader()))
                    {
                        while (vRdr.Read())
                        {
                            Add(new IncomingAssetPm(vRdr));
                        }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Only items marked new are inserted. Each one gets the asset ID and the meter list so
        /// that its own insert can use them.
        /// </summary>
        internal void Insert(int incomingAssetID, IncomingAssetMeterList incomingAssetMeterList)
        {
            // update (thus insert) all child objects
            this.RaiseListChangedEvents = false;
            foreach (var vAssetPm in this)
            {
                if (vAssetPm.IsNew) vAssetPm.Insert(incomingAssetID, incomingAssetMeterList);
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Deletes the removed objects and inserts all objects in this IncomingAssetPmList collection
        /// </summary>
        /// <param name="incomingAssetID"></param>
        /// <param name="incomingAssetMeterList"></param>
        internal void Update(int incomingAssetID, IncomingAssetMeterList incomingAssetMeterList)
        {
            // Deleted items are removed from the database before any inserts run. Unlike Insert,
            // this then calls Insert on every remaining item, whether new or not.
            this.RaiseListChangedEvents = false;
            // delete all deleted objects
            foreach (var vAssetPm in DeletedList)
            {
                vAssetPm.Delete();
            }

            foreach (var vAssetPm in this)
            {
                // Insert all IncomingAssetPm objects
                vAssetPm.Insert(incomingAssetID, incomingAssetMeterList);
            }
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}

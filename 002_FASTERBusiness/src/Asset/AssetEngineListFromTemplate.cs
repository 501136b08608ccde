/*
 * Holds the engine children of an asset being built from a template and saves them once the parent
 * has the new asset's ID. AddEngine appends a freshly created engine. Insert writes only the
 * engines still marked new, passing each one the asset ID.
 */
using System;
using Csla;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetEngineListFromTemplate : BusinessListBase<AssetEngineListFromTemplate, AssetEngineFromTemplate>
    {
        #region Business Methods

        public void AddEngine(int assetID)
        {
            AssetEngineFromTemplate engine = AssetEngineFromTemplate.NewAssetEngine();
            // Every unsaved engine has ID 0, so a new one is added without the Contains check.
            if (engine.IsNew || !this.Contains(engine))
                this.Add(engine);
        }

        #endregion    //Business Methods

        #region Factory Methods

        internal static AssetEngineListFromTemplate NewAssetEngineList()
        {
            return new AssetEngineListFromTemplate();
        }

        /// <summary>
        /// The list marks itself as a child, so it is saved through its parent object.
        /// </summary>
        private AssetEngineListFromTemplate() {MarkAsChild(); }

        #endregion //Factory Methods

        #region Data Access

        #region Server-Side Methods

        internal void Insert(int assetFromTemplateID)
        {
            // List change events are switched off while each engine loads its new ID, then
            // switched back on after the loop.
            RaiseListChangedEvents = false;
            foreach(var i in this)
            {
                if(i.IsNew) i.Insert(assetFromTemplateID);
            }
            RaiseListChangedEvents = true;
        }
        #endregion //Server-Side Methods
        #endregion //Data Access
    }
}

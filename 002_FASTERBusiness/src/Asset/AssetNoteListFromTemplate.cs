using System;
using Csla;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child list of notes copied onto a new asset; only notes still marked new are written, by
    /// Insert.
    /// </summary>
    [Serializable()]
    public class AssetNoteListFromTemplate : BusinessListBase<AssetNoteListFromTemplate, AssetNoteFromTemplate>
    {
        public void AddNote(int assetID)
        {
            // create a new note and add to the list
            AssetNoteFromTemplate obj = AssetNoteFromTemplate.NewAssetNote();
            // Every unsaved note has ID 0, so a new one is added without the Contains check.
            if (obj.IsNew || !this.Contains(obj))
            {
                Add(obj);
            }
        }

        #region Factory Methods

        internal static AssetNoteListFromTemplate NewAssetNoteList()
        {
            return new AssetNoteListFromTemplate();
        }

        #endregion

        #region Constructors

        private AssetNoteListFromTemplate()
        { 
            // prevent direct create
            MarkAsChild();
        }
        #endregion
        /// <summary>
        /// RaiseListChangedEvents is restored only if no note insert throws; an exception leaves
        /// events switched off on this list.
        /// </summary>
        internal void Insert(int incomingAssetID)
        {
            RaiseListChangedEvents = false;
            foreach (AssetNoteFromTemplate obj in this)
            {
                if (obj.IsNew)
                {
                    obj.Insert(incomingAssetID);
                }
            }
            RaiseListChangedEvents = true;
        }
    }
}

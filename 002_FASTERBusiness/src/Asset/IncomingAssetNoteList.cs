using Csla;
using FASTER.Application.Common;

using System;
using System.Linq;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child collection of notes for an incoming asset; it only inserts new items and deletes
    /// nothing.
    /// </summary>
    [Serializable]
    public class IncomingAssetNoteList : BusinessListBase<IncomingAssetNoteList, IncomingAssetNote>
    {
        /// <summary>
        /// The assetID argument is not used. Unsaved notes all share ID 0, so a new note is added
        /// without the Contains check, and exactly one note is added per call.
        /// </summary>
        public void AddNote(int assetID)
        {
            var newNote = IncomingAssetNote.NewAssetNote();
            if (newNote.IsNew || !this.Contains(newNote))
            {
                this.Add(newNote);
            }
        }

        #region Factory Methods

        internal static IncomingAssetNoteList NewAssetNoteList()
        {
            return new IncomingAssetNoteList();
        }

        private IncomingAssetNoteList()
        {
            MarkAsChild();
        }

        #endregion

        #region Data Access

        internal void Insert(int incomingAssetID)
        {
            // List-changed events are suppressed during the save so bound UI is not refreshed once
            // for each inserted item.
            RaiseListChangedEvents = false;

            foreach (IncomingAssetNote item in this)
            {
                // Only new notes are written; notes that are already saved are left unchanged.
                if (item.IsNew)
                {
                    item.Insert(incomingAssetID);
                }
            }
            // If any insert throws, this line is skipped and the list stays with change events
            // turned off.
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}

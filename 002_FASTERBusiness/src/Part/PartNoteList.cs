/*
 * Loads all notes for one part into an editable CSLA list, building each item directly from a
 * reader row so that it is marked as existing. Saving the list goes through the base class child
 * update, which reaches each note's Child_Update.
 */
using System;
using System.Xml.XPath;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    [Serializable]
    public class PartNoteList : BusinessListBase<PartNoteList, PartNote>
    {
        #region Constructors

        private PartNoteList()
        { /* require use of factory methods */ }
        
        /// <summary>
        /// No authorization check is made here, unlike PartNote.Get.
        /// </summary>
        public static PartNoteList GetPartNoteList(int partID)
        {
            return DataPortal.Fetch<PartNoteList>(partID);
        }

        #endregion

        #region Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Delegates to BusinessListBase's Child_Update, which passes the deleted and changed
            // notes to the child data portal inside this transaction.
            Child_Update();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Fetch(int criteria)
        {
            // Turns off list-changed notifications while the rows are added, so that the whole
            // fetch does not raise one event per note. They are turned back on after the reader is
            // done.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cmgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartNoteGet"))
                {
                    // The same PartNoteGet procedure used for single notes is called here with
                    // @p_PartID instead of @p_PartNoteID, to return every note of the part.
                    cmd.Parameters.Add(cmgr.CreateParameter("@p_PartID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PartNote(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion

    }
}

/*
 * Loads a read-only list of item request notes from the inventory.ItemRequestNoteGet stored
 * procedure, filtered by a note ID and a part request ID. GetInfoList packs both IDs into a
 * Criteria object and hands it to the CSLA data portal. The data portal then calls
 * DataPortal_Fetch, which runs the procedure and adds one ItemRequestNoteInfo per returned row.
 * Exists runs the same procedure directly, outside the data portal, and reports only whether any
 * row comes back.
 */
using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Validation;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Parts
{
    [Serializable]
    public class ItemRequestNoteInfoList : ReadOnlyListBase<ItemRequestNoteInfoList, ItemRequestNoteInfo>
    {
        private ItemRequestNoteInfoList()
        {
        } 
 
        /// <summary>
        /// Returns true unconditionally, so the permission check in GetInfoList never throws as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
          return true;
        }
 
        public static ItemRequestNoteInfoList GetInfoList(int ItemRequestRequestNoteID, int PartRequestID)
        {
          if (!CanGetObject())
            throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ItemRequestNoteInfoList"));
          
          // Both int arguments widen to the nullable Criteria properties, so this path always
          // sends concrete values to the procedure.
          Criteria criteria = new Criteria(ItemRequestRequestNoteID, PartRequestID);
          return DataPortal.Fetch<ItemRequestNoteInfoList>(criteria);
        }

        private void DataPortal_Fetch(Criteria criteria)        
        {
          // Change events are muted and the read-only lock is lifted only while rows are added.
          // Both are restored at the end in reverse order, so callers only ever see a finished,
          // read-only list.
          RaiseListChangedEvents = false;   
          IsReadOnly = false;
          using (ZennotiaConnectionManager zennotiaDb = ZennotiaConnectionManager.GetMultiTennantManager())
          using (CommandWrapper cmdInfoList = zennotiaDb.CreateCommand(CommandType.StoredProcedure, "inventory.ItemRequestNoteGet"))
          {                        
            cmdInfoList.Parameters.Add(zennotiaDb.CreateParameter("@p_ItemRequestNoteID", criteria.ItemRequestNoteID));
            cmdInfoList.Parameters.Add(zennotiaDb.CreateParameter("@p_PartRequestID", criteria.PartRequestID));

            using (NullableDataReader dr = new NullableDataReader(cmdInfoList.ExecuteReader(/* use Reader cache */ true)))
            {
                while (dr.Read())
                {
                    // Each row becomes one child built from the reader's current row; zero rows
                    // leaves the list empty but still read-only.
                    this.Add(new ItemRequestNoteInfo(dr));
                }                
            }
          }          
          IsReadOnly = true;
          RaiseListChangedEvents = true;
        }

        [Serializable()]
        private class Criteria
        {
            #region Business Methods

            public int? ItemRequestNoteID
            {
                get;
                private set;
            }

            public int? PartRequestID
            {
                get;
                private set;
            }

            public Criteria(int? itemRequestNoteID, int? partRequestID)
            {
                this.ItemRequestNoteID = itemRequestNoteID;
                this.PartRequestID = partRequestID;
            }
            #endregion Business Methods
        }

        /// <summary>
        /// Unlike GetInfoList, this takes nullable IDs, skips the CanGetObject check and the data
        /// portal, and opens its own connection. It returns true on the first row read, and the
        /// using blocks dispose the reader and connection on either return path.
        /// </summary>
        public static bool Exists(int? itemRequestNoteID, int? partRequestID)
        {
            using (ZennotiaConnectionManager zennotiaDb = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmdInfoList = zennotiaDb.CreateCommand(CommandType.StoredProcedure, "inventory.ItemRequestNoteGet"))
            {
                cmdInfoList.Parameters.Add(zennotiaDb.CreateParameter("@p_ItemRequestNoteID", itemRequestNoteID));
                cmdInfoList.Parameters.Add(zennotiaDb.CreateParameter("@p_PartRequestID", partRequestID));

                using (IDataReader dr = cmdInfoList.ExecuteReader(/* use Reader cache */ true))
                {
                    if (dr.Read())
                    {
                        return true;
                    }
                }
            }

            return false;        
        }
    }   
}

/*
 * Holds the parts of one part list as a CSLA collection of PartListPart, loaded by a part list ID
 * and saved as a unit. A fetch calls the Inventory.PartListPartGet stored procedure once and adds
 * one item per returned row. A root update runs in a transaction and hands the items to CSLA's
 * child-update pass. Remove(int) lets callers drop an item by part ID instead of by reference.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartListPartList : BusinessListBase<PartListPartList, PartListPart>
    {
        /// <summary>
        /// Each of the four permission checks returns true unconditionally, so the
        /// SecurityException branches in the factory methods below are never taken.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates an empty list as a child, for use inside a parent object rather than as a root
        /// that saves itself.
        /// </summary>
        internal static PartListPartList NewChildPartListAssetList()
        {
            return DataPortal.CreateChild<PartListPartList>();
        }

        internal static PartListPart NewPartListPart()
        {
            if (!PartListPartList.CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartListPart"));
            }
            return DataPortal.CreateChild<PartListPart>();
        }

        public static PartListPartList NewPartListList()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListPartList"));
            }
            return DataPortal.Create<PartListPartList>();
        }

        /// <summary>
        /// 讀取
        /// </summary>
        /// <param name="partListID">part list ID</param>
        /// <returns>
        /// 零件清單
        /// </returns>
        public static PartListPartList GetPartListAssetList(int partListID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListPartList"));
            }
            return DataPortal.Fetch<PartListPartList>(partListID);
        }

        /// <summary>
        /// Behaves the same as GetPartListAssetList: both reach DataPortal_Fetch with the ID as
        /// criteria.
        /// </summary>
        public static PartListPartList GetPartListPartList(int partListID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListPartList"));
            }

            // retrieve data from database        
            return DataPortal.Fetch<PartListPartList>(partListID);
        }

        /// <summary>
        /// 更新
        /// </summary>
        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // RunLocal keeps the save on the calling side and the TransactionScope wraps it, so
            // the writes that Child_Update issues for the items commit or roll back together.
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are switched off while rows are added, so bound controls get no
            // notice for each row; they are switched back on once the reader is done.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ZennotiaConn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ZennotiaConn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartGet"))
                {
                    cmd.Parameters.Add(ZennotiaConn.CreateParameter("@p_PartListID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new PartListPart(rdr, true));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        public void Remove(int partID)
        {
            // Finds the first item whose PartID equals partID under object.Equals; when no item
            // matches, the list is left unchanged.
            PartListPart partListPart = this.FirstOrDefault(partList => Equals(partList.PartID, partID));
            if (partListPart != null)
            {
                Remove(partListPart);
            }
        }
    }
}

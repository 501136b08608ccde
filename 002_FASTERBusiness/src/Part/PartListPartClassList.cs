using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Part classes on one part list; Add returns a message instead of throwing when the class is
    /// already on a list.
    /// </summary>
    [Serializable()]
    public class PartListPartClassList : BusinessListBase<PartListPartClassList, PartListPartClass>
    {
        #region List Authorization
        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }
        #endregion //List Authorization

        #region Factory Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="PartListPartClassList"/> class.
        /// </summary>
        public PartListPartClassList()
        { }
        /// <summary>
        /// News the child part list part class list.
        /// </summary>
        /// <returns></returns>
        internal static PartListPartClassList NewChildPartListPartClassList()
        {
            // Creates an empty child list to be saved through a parent.
            return DataPortal.CreateChild<PartListPartClassList>();
        }
        /// <summary>
        /// Gets the part list part class list.
        /// </summary>
        /// <param name="partListID">The part list ID.</param>
        /// <returns></returns>
        public static PartListPartClassList GetPartListPartClassList(int partListID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListPartClassList"));
            return DataPortal.Fetch<PartListPartClassList>(partListID);
        }

        /// <summary>
        /// News the part list part class list.
        /// </summary>
        /// <returns></returns>
        public static PartListPartClassList NewPartListPartClassList()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListPartClassList"));
            return DataPortal.Create<PartListPartClassList>();
        }
        #endregion //Factory Methods

        /// <summary>
        /// Updates this instance.
        /// </summary>
        [RunLocal()]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Runs locally in one transaction scope and saves each child, so a failed child rolls
            // back the whole save.
            Child_Update();
        }

        #region Data Access
        /// <summary>
        /// Loads a  collection.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Change events stay off while rows load and are turned back on after the reader
            // closes.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Get the partclass.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartClassGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Rows come from the reader already marked old, so loading alone
                            // leaves nothing to insert.
                            Add(PartListPartClass.NewPartListPartClass(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Adds the specified part list ID.
        /// </summary>
        /// <param name="partListID">The part list ID.</param>
        /// <param name="classID">The class ID.</param>
        /// <param name="repairGroupComponentID">The repair group component ID.</param>
        /// <param name="associationTypeID">The association type ID.</param>
        /// <returns></returns>
        public string Add(int partListID, int classID,int repairGroupComponentID, int associationTypeID)
        {
            var message = string.Empty;

            var exist = false;
            var singleItemlistExist = false;
            // The four-value check runs first; when it finds a row the single-list check is
            // skipped.
            exist =CheckInsert(partListID, classID, repairGroupComponentID, associationTypeID);
            if (!exist)
            {
                singleItemlistExist = this.CheckInsert(partListID, classID) || this.Any(item => item.PartListID == partListID && item.ClassID == classID);
                // The class is only added when neither check finds a row; otherwise the list is
                // unchanged and a message says why.
                if(!singleItemlistExist)
                {
                    var instance = PartListPartClass.NewChildPartListPartClass();
                    instance.PartListID = partListID;
                    instance.ClassID = classID;
                    Add(instance);
                }
            }
            if (exist || singleItemlistExist)
            {
                // An empty string means the class was added; otherwise the message names which
                // kind of list already has it, with the first check taking priority.
                message = exist ? StringResources.RecordExistsOnMultipleItemList : StringResources.RecordExistsOnSingleItemList;
            }
            return message;
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="classID">The class ID.</param>
        public void Remove(int classID)
        {
            // Only the first entry with this class ID is removed; no match leaves the list
            // unchanged.
            var toRemove = this.FirstOrDefault(partPartClass => partPartClass.ClassID.Equals(classID));
            if (toRemove != null)
            {
                // Removing through the base list moves an old item to the deleted list, so the row
                // is deleted on the next save.
                base.Remove(toRemove);
            }
        }
        #endregion
        /// <summary>
        /// Checks the insert.
        /// </summary>
        /// <param name="partListID">The part list ID.</param>
        /// <param name="partClassID">The part class ID.</param>
        /// <param name="repairGroupComponentID">The repair group component ID.</param>
        /// <param name="associationTypeID">The association type ID.</param>
        private bool CheckInsert(Int32 partListID, Int32 partClassID, Int32 repairGroupComponentID, Int32 associationTypeID)
        {
            Boolean exits = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListClassIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", partListID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentID", repairGroupComponentID));
                    cmd.Parameters.Add(ctx.CreateParameter("@P_AssociationTypeID", associationTypeID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", partClassID));
                    // Any non-null first column counts as existing; no row and a null first column
                    // both count as not found.
                    exits = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            return exits;
        }

        /// <summary>
        /// Checks the insert.
        /// </summary>
        /// <param name="partListID">The part list ID.</param>
        /// <param name="partClassID">The part class ID.</param>
        private bool CheckInsert(Int32 partListID, Int32 partClassID)
        {
            Boolean exits = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Same procedure the list fetch uses, here with a class ID as well; a non-null
                // first column means the pair is already stored.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartClassGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", partListID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", partClassID));
                    exits = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            return exits;
        }
    }
}

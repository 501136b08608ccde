/*
 * Holds one usage code of a part as a child item of the usage list, together with the part ID, a
 * description and a merge target, and writes its own row through stored procedures. Items come
 * from three factories: one reads a database row and marks the item as existing, and two build
 * items in memory that stay new. The owning list decides which call runs: Insert for new items,
 * Update for kept items after a merge, and Delete with key values the list passes in.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    #region PartUsage

    /// <summary>
    /// PartUsage (base class)<br/>
    /// This is a generated <see cref="PartUsage"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="PartUsageList"/> collection.
    /// </remarks>
    [Serializable()]
    public class PartUsage : Csla.BusinessBase<PartUsage>
    {

        #region Business Methods

        /// <summary>
        /// Null until the item is loaded from the database, built by UpdatePartUsage or inserted;
        /// items made by NewPartUsage get one only when inserted.
        /// </summary>
        private static readonly Csla.PropertyInfo<int?> PartIDProperty = RegisterProperty<int?>(new Csla.PropertyInfo<int?>("PartID", "PartID"));
        public int? PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> PartUsageCodeProperty = RegisterProperty<string>(new Csla.PropertyInfo<string>("Part Usage Code", "Part Usage Code"));
        public string PartUsageCode
        {
            get { return GetProperty<string>(PartUsageCodeProperty); }
            set { SetProperty<string>(PartUsageCodeProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> PartUsageDescProperty = RegisterProperty<string>(new Csla.PropertyInfo<string>("PartUsageDesc", "Part Usage Description"));
        public string PartUsageDesc
        {
            get { return GetProperty(PartUsageDescProperty); }
            set { SetProperty(PartUsageDescProperty, value); }
        }

        static readonly Csla.PropertyInfo<int?> MergedIntoPartIDProperty = RegisterProperty<int?>(c => c.MergedIntoPartID);
        public int? MergedIntoPartID
        {
            get { return GetProperty(MergedIntoPartIDProperty); }
            set { SetProperty(MergedIntoPartIDProperty, value); }
        }

        /// <summary>
        /// Joins the part ID and the code with a colon: part 12 with code "A" gives "12:A", and an
        /// item with no part ID yet gives ":A".
        /// </summary>
        protected override object GetIdValue()
        {
             return String.Format("{0}:{1}", ReadProperty(PartIDProperty), ReadProperty(PartUsageCodeProperty));
        }

        #endregion

        /// <summary>
        /// Each of these four permission checks returns true without looking at the user.
        /// </summary>
        public static bool CanAddObject()
        { return true; }

        public static bool CanGetObject()
        { return true; }

        public static bool CanDeleteObject()
        { return true; }

        public static bool CanEditObject()
        { return true; }

        #region Factory Methods
        /// <summary>
        /// Every constructor marks the item as a child, so it is saved through its parent list and
        /// not on its own.
        /// </summary>
        private PartUsage()
        {
            /* require use of factory methods */
            MarkAsChild();
        }

        private PartUsage(string partUsage)
        {
            MarkAsChild();
            LoadProperty<string>(PartUsageCodeProperty, partUsage);
        }

        /// <summary>
        /// Reads the PartID, PartUsage and PartUsageDesc columns of the row the caller's Read has
        /// already moved to; MarkOld then flags the item as existing, so a list save does not
        /// insert it.
        /// </summary>
        internal PartUsage(NullableDataReader dr)
        {
            MarkAsChild();
            LoadProperty(PartIDProperty, dr.GetNullableInt32("PartID"));
            LoadProperty<string>(PartUsageCodeProperty, dr.GetNullableString("PartUsage"));
            LoadProperty(PartUsageDescProperty, dr.GetNullableString("PartUsageDesc"));
            MarkOld();
        }

        /// <summary>
        /// Unlike the reader constructor, this one does not call MarkOld, so the item stays new and
        /// a list save still inserts it, even though it already carries a part ID.
        /// </summary>
        private PartUsage(int partID, string partUsage)
        {
            MarkAsChild();
            LoadProperty<Int32?>(PartIDProperty, partID);
            LoadProperty<string>(PartUsageCodeProperty, partUsage);
        }

        internal static PartUsage NewPartUsage(string partUsage)
        {
            return new PartUsage(partUsage);
        }

        internal static PartUsage GetPartUsage(NullableDataReader dr)
        {
            return new PartUsage(dr);
        }

        internal static PartUsage UpdatePartUsage(int partID, string partUsage)
        {
            return new PartUsage(partID, partUsage);
        }
        #endregion
       

        /// <summary>
        /// The row is inserted under the part ID passed in by the list, not the stored PartID; the
        /// affected-row count goes to Function.CheckRowsAffected with the PartUsageNew message
        /// before the item is changed in memory.
        /// </summary>
        internal void Insert(int partID)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.PartUsageInsert"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", partID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartUsage", ReadProperty(PartUsageCodeProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartUsageNew, this);
                    // Saved under its part, so the next list save does not insert it again and a
                    // removal deletes its own row.
                    LoadProperty<Int32?>(PartIDProperty, partID);
                    MarkOld();
                }
            }
        }


        /// <summary>
        /// Sends the stored part ID, code and merge target, plus the current user's name as
        /// context; the row count is checked in the same way as in Insert.
        /// </summary>
        internal void Update()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.PartUsageUpdate"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartUsage", ReadProperty(PartUsageCodeProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_MergedIntoPartID", ReadProperty(MergedIntoPartIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartUsageUpdate, this);
                }
            }
        }

        /// <summary>
        /// Child data portal entry point; it runs the same Update that UpdateAfterMerging calls
        /// directly.
        /// </summary>
        private void Child_Update()
        {
            Update();
        }

        internal void DeleteSelf(int partID, string partUsage)
        {
            Delete(partID, partUsage);
        }

        /// <summary>
        /// The key comes from the arguments, not from the item's properties, so the caller chooses
        /// the row; the list passes the stored PartID and code.
        /// </summary>
        internal void Delete(int partID, string partUsage)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.PartUsageDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", partID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartUsage", partUsage));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartUsageDelete, this);
                }
            }
        }
    }

    #endregion
}

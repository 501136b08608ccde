/*
 * Loads and saves the editable set of class exception rows for one class ID. Fetching runs a
 * stored procedure with the class ID, and each result row becomes a child item marked as existing.
 * Saving runs the items' own insert, update and delete methods inside one transaction scope.
 */
using System;
using Csla;
using Csla.Core;
using Csla.Serialization;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLClassExceptionList (Business List).<br />
    /// This is a generated <see cref="TLClassExceptionList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a root collection.
    /// </remarks>
    [Serializable]
    public class TLClassExceptionList : BusinessListBase<TLClassExceptionList, TLClassException>
    {
        #region Factory Methods

        /// <summary>
        /// Factory method.
        /// </summary>
        private TLClassExceptionList() { /* require use of factory method */ }

        /// <summary>
        /// Factory method.
        /// </summary>
        /// <returns></returns>
        public static TLClassExceptionList NewExceptionList()
        {
            // CreateChild marks the new list as a child, so it is saved through its parent rather
            // than on its own.
            return DataPortal.CreateChild<TLClassExceptionList>();
        }

        /// <summary>
        /// Factory method.
        /// </summary>
        public static TLClassExceptionList GetExceptionList(int classID)
        {
            return Csla.DataPortal.Fetch<TLClassExceptionList>(classID);
        }

        /// <summary>
        /// The transaction scope spans every item's save, so one failing item rolls back the rest.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Stops a ListChanged event for each added row; re-enabled once loading finishes.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassExceptionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", criteria));                    
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // The reader constructor marks each item old, so a later save updates it
                        // rather than inserting it.
                        while (dr.Read())
                            this.Add(new TLClassException(dr));
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}

using System;
using System.Data;
using System.Linq;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    #region IssueWarrantyList

    /// <summary>
    /// IssueWarrantyList Business object (editable list).
    /// This is a generated <see cref="IssueWarrantyList"/> business object.
    /// based on Maint.IssueWarrantyGet stored procedure.
    /// </summary>
    [Serializable()]    
    public class IssueWarrantyList : BusinessListBase<IssueWarrantyList, IssueWarranty>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IssueWarrantyList"/> class.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory method instead.
        /// </remarks>
        private IssueWarrantyList()
        { /* require use of factory methods */ }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="IssueWarrantyList"/> collection from the database, based on given criteria.
        /// </summary>
        /// <param name="partID"></param>
        public static IssueWarrantyList GetIssueWarrantyList(int partID)
        {
            return DataPortal.Fetch<IssueWarrantyList>(partID);
        }

        /// <summary>
        /// Updates the children.
        /// </summary>
        [RunLocal()]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The save pushes each child through its Child_Insert, Child_Update or
            // Child_DeleteSelf inside a single transaction scope.
            base.Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List change events are suppressed while rows are added one by one, then turned back
            // on, so bound views refresh only once. An exception thrown partway through leaves the
            // events switched off.
            this.RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IssueWarrantyGet"))
                {
                    // The same Get procedure is called here with a part ID in place of a warranty
                    // ID. Each returned row becomes an existing, non-new child.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new IssueWarranty(dr));
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        #endregion
    }

    #endregion
}

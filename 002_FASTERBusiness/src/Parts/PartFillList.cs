/*
 * Loads PartFill children from Maint.PartFillGet using two nullable filters, a part id and a part
 * request id, and saves changed children inside one transaction scope. Each row becomes a child
 * PartFill. Saving hands the list's EnableDeadlockRetry to each child through the base
 * Child_Update, which reaches PartFill.Child_Update and Child_DeleteSelf.
 */
using System;
using Csla;
using Csla.Data;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.Business.Parts
{
    [Serializable()]
    public class PartFillList : BusinessListBase<PartFillList, PartFill>
    {
        /// <summary>
        /// Whether or not to retry on MsSql deadlock
        /// </summary>
        public bool EnableDeadlockRetry { get; set; } = true;

        #region Criteria

        [Serializable()]
        private class Criteria
        {
            private readonly System.Nullable<int> _partRequestID;
            private readonly System.Nullable<int> _partID;
            public System.Nullable<int> PartRequestID { get { return _partRequestID; } }
            public System.Nullable<int> PartID { get { return _partID; } }

            /// <summary>
            /// The parameters are ordered partID then partRequestID, matching GetPartFillList. Both
            /// are int?, so swapped arguments at a call site would swap the filters without a
            /// compile error.
            /// </summary>
            public Criteria
            (
                System.Nullable<int> partID,
                System.Nullable<int> partRequestID
            )
            {
                _partRequestID = partRequestID;
                _partID = partID;
            }
        }

        #endregion

        #region Factory Methods
        private PartFillList() { /* require use of factory method */ }


        /// <summary>
        /// Factory method. Loads a <see cref="PartFillList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PartFillList"/> collection.</returns>
        public static PartFillList GetPartFillList(Nullable<int> partID, Nullable<int> partRequestID)
        {
            return DataPortal.Fetch<PartFillList>(new Criteria(partID, partRequestID));
        }

        #endregion

        #region Data Access
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The base Child_Update passes the flag as the argument of each child's data portal
            // call, all inside the one transaction scope.
            Child_Update(this.EnableDeadlockRetry);
        }
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Change events are suppressed during the load so consumers are not notified once per
            // added row.
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartFillGet"))
            {
                // The nullable ids are passed as they are, and how a missing one filters is left
                // to Maint.PartFillGet.
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria.PartID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", criteria.PartRequestID));
                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        // Rows become child PartFill objects already marked old, so editing one
                        // and saving the list sends an update through PartFill.Child_Update.
                        this.Add(new PartFill(dr, true));
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}

/*
 * Holds an editable list of Pm_Hist items, loaded from the "Asset.Pm_HistGet" stored procedure
 * either by document, sequence and pm filters or by a single asset pm id. Each GetList factory
 * calls CanGetObject and then DataPortal.Fetch. The type of the argument passed to Fetch selects
 * which private DataPortal_Fetch overload runs. Both overloads add one Pm_Hist per returned row.
 * Save pushes changes through DataPortal.UpdateChild inside a transaction and hands back the same
 * instance.
 */
using Csla;
using Csla.Data;
using System;
using System.Data;
using System.Data.Common;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class Pm_HistList : BusinessListBase<Pm_HistList, Pm_Hist>
    {
        /// <summary>
        /// Immutable bundle of the four filter values for the multi-parameter fetch; it is the
        /// argument type that routes Fetch to DataPortal_Fetch(Criteria).
        /// </summary>
        [Serializable]
        #region Criteria
        private class Criteria
        {
            private readonly int _documentID;
            private readonly int? _seqNo;
            private readonly string _pm;
            private readonly string _pm2;

            public int DocumentID { get { return _documentID; } }

            public int? SeqNo { get { return _seqNo; } }

            public string Pm { get { return _pm; } }
            public string Pm2 { get { return _pm2; } }
            public Criteria(int documentID, int? seqNo, string pm, string pm2)
            {
                _documentID = documentID;
                _seqNo = seqNo;
                _pm = pm;
                _pm2 = pm2;
            }
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branches in both GetList methods
        /// are never taken as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        private Pm_HistList()
        { /* require use of factory methods */ }
        internal static Pm_HistList NewPm_HistList()
        {
            return DataPortal.CreateChild<Pm_HistList>();
        }

        internal static Pm_HistList GetList(int documentID, int? seqNo, string pm, string pm2)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Pm_HistList"));
            return DataPortal.Fetch<Pm_HistList>(new Criteria(documentID, seqNo, pm, pm2));
        }

        /// <summary>
        /// Passing a plain int to Fetch routes to the DataPortal_Fetch(int) overload rather than
        /// the Criteria one.
        /// </summary>
        internal static Pm_HistList GetList(int assetPmID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Pm_HistList"));

            return DataPortal.Fetch<Pm_HistList>(assetPmID);
        }

        public Pm_HistList Save()
        {
            // scope.Complete is only reached if UpdateChild returns normally; an exception skips
            // it, so disposing the scope rolls the work back.
            using (var scope = new System.Transactions.TransactionScope())
            {
                DataPortal.UpdateChild(this);
                scope.Complete();
            }
            // Returns this same list rather than a fresh object from the portal.
            return this;
        }

        #endregion

        #region Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // All update work is delegated to the base list's Child_Update.
            Child_Update();
        }

        private void DataPortal_Fetch(Criteria criteria)
        {

            // Suppresses a ListChanged notification for every Add during the load; it is
            // re-enabled after reading finishes.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager mngr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = mngr.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistGet"))
                {
                    cmd.Parameters.Add(mngr.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_Pm", criteria.Pm));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_Pm2", criteria.Pm2));
                    // When SeqNo is null the @p_SeqNo parameter is left out of the call entirely
                    // instead of being sent as a null value.
                    if (criteria.SeqNo != null)
                        cmd.Parameters.Add(mngr.CreateParameter("@p_SeqNo", criteria.SeqNo));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new Pm_Hist(dr, true));
                        }


                    }

                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion

        private void DataPortal_Fetch(int criteria)
        {

            // Sends only @p_AssetPmID to the same procedure. Unlike the Criteria overload, it
            // leaves RaiseListChangedEvents on while adding rows.
            using (ZennotiaConnectionManager mngr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = mngr.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistGet"))
                {
                    cmd.Parameters.Add(mngr.CreateParameter("@p_AssetPmID", criteria));


                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new Pm_Hist(dr, true));
                        }


                    }

                }
            }
        }
    }
}

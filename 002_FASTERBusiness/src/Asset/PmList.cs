/*
 * Loads the preventive-maintenance (Pm) items for one asset into a Csla child list by running the
 * stored procedure faster.AssetPmGet. The public and internal factories check the WOLab asset
 * permission and then call the data portal, which routes to one of two fetch handlers. A plain int
 * fetches every row for the asset, while a Criteria object adds optional filters for a pm pair, a
 * document or an asset meter. Each row read becomes a Pm through Pm.NewChildPm and is added to the
 * list. The Update*Cycle methods forward new cycle values to every item with a matching PmID, and
 * Save passes the list to DataPortal.UpdateChild.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;


namespace FASTER.Business.Asset
{
    [Serializable]
    public class PmList : BusinessListBase<PmList, Pm>
    {
        #region Authorization Rules

        /// <summary>
        /// Every factory except the internal GetList called with checkPermission set to false calls
        /// this first and throws SecurityException when it returns false.
        /// </summary>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.WOLab);
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Private, so instances come only from the factory methods through the data portal.
        /// </summary>
        private PmList()
        { /* require use of factory methods */
        }
        #endregion

        #region Factory Methods

        internal static PmList NewPmList()
        {
            return DataPortal.CreateChild<PmList>();
        }

        internal static PmList GetList(int assetID, bool checkPermission = true)
        {
            if (!CanGetObject() && checkPermission)
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PmList).Name));

            return DataPortal.Fetch<PmList>(assetID);
        }

        public static PmList GetList(int assetID, int assetMeterID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PmList).Name));

            return DataPortal.Fetch<PmList>(new Criteria(assetID, assetMeterID));
        }

        internal static PmList GetList(int assetID, string pm, string pm2)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PmList).Name));

            return DataPortal.Fetch<PmList>(new Criteria(assetID, pm, pm2));
        }

        /// <summary>
        /// Sets both DocumentID and the pm pair. The pm pair is still sent only when pm is
        /// non-empty.
        /// </summary>
        internal static PmList GetList(int assetID, int documentID, string pm, string pm2)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PmList).Name));

            return DataPortal.Fetch<PmList>(new Criteria(assetID, documentID, pm, pm2));
        }

        /// <summary>
        /// UpdateChild works on this instance, so the caller gets the same list back rather than a
        /// new object.
        /// </summary>
        public PmList Save()
        {
            DataPortal.UpdateChild(this);
            return this;
        }
        #endregion
        #region Data Access Portal
        // called to load data from the database

        private void DataPortal_Fetch(int criteria)
        {
            // Suppresses a ListChanged notification for each Add during the bulk load. It is
            // turned back on after the reader is consumed.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            var item = Pm.NewChildPm(dr);
                            Add(item);
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", criteria.AssetID));
                    // Pm and Pm2 travel as a pair keyed on Pm alone. Criteria(5, "", "B") sends
                    // neither, while Criteria(5, "A", null) sends both, with Pm2 as null.
                    if (!string.IsNullOrEmpty(criteria.Pm))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_Pm", criteria.Pm));
                        cmd.Parameters.Add(cm.CreateParameter("@p_Pm2", criteria.Pm2));
                    }
                    // DocumentID is non-null only when the four-argument constructor was used.
                    if (criteria.DocumentID != null)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    }
                    // AssetMeterID is non-null only when the (assetID, assetMeterID) constructor
                    // was used, so it never combines with the document or pm filters.
                    if (criteria.AssetMeterID != null)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetMeterID", criteria.AssetMeterID));
                    }
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            var item = Pm.NewChildPm(dr);
                            Add(item);
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion

        public void UpdateDateCycle(int pmID, int dateCycleID, DateTime previousDue, DateTime nextDue, int cycleLength)
        {
            // Scans the whole list without stopping, so every item sharing the PmID is updated. An
            // unknown pmID changes nothing and raises no error.
            foreach (var pm in this)
            {
                if (pmID.Equals(pm.PmID))
                {
                    pm.UpdateDateCycle(dateCycleID, previousDue, nextDue, cycleLength);
                }
            }
        }

        public void UpdateFuelCycle(int pmID, string fuel, int previousDue, int nextDue, int cycleLength)
        {
            // Uses the same matching rule as UpdateDateCycle, with fuel-based values instead of
            // dates.
            foreach (var pm in this)
            {
                if (pmID.Equals(pm.PmID))
                {
                    pm.UpdateFuelCycle(fuel, previousDue, nextDue, cycleLength);
                }
            }
        }

        public void UpdateMeterCycle(int pmID, int assetMeterID, int previousDue, int nextDue, int cycleLength)
        {
            // Uses the same matching rule, passing the meter ID through to each matching item.
            foreach (var pm in this)
            {
                if (pmID.Equals(pm.PmID))
                {
                    pm.UpdateMeterCycle(assetMeterID, previousDue, nextDue, cycleLength);
                }
            }
        }

        #region private Crideria
        /// <summary>
        /// Serializable because it is passed through the data portal as fetch criteria. Each
        /// constructor sets only its own fields, and the rest stay null, which the fetch reads as
        /// "no filter".
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _assetID;
            private readonly int? _documentID;
            private readonly string _pm;
            private readonly string _pm2;
            private readonly int? _assetMeterID;

            public int AssetID { get { return _assetID; } }
            public int? DocumentID { get { return _documentID; } }
            public string Pm { get { return _pm; } }
            public string Pm2 { get { return _pm2; } }
            public int? AssetMeterID { get { return _assetMeterID; } }

            public Criteria(int assetID, int documentID, string pm, string pm2)
            {
                _assetID = assetID;
                _documentID = documentID;
                _pm = pm;
                _pm2 = pm2;
            }

            public Criteria(int assetID, string pm, string pm2)
            {
                _assetID = assetID;
                _pm = pm;
                _pm2 = pm2;
            }

            public Criteria(int assetID, int assetMeterID)
            {
                _assetID = assetID;
                _assetMeterID = assetMeterID;
            }

        }
        #endregion
    }
}

/*
 * Loads a read-only collection of technician infos, each built straight from a row of an open data
 * reader. Every public factory checks CanGetObject and calls DataPortal.Fetch, and the criteria
 * type picks the loader: none for all rows, a bool for the obsolete filter, a Criteria for shop,
 * shift and obsolete filters, and a string for a name search. Each loader suspends change events
 * and unlocks the list, adds one child per row, then locks it again and resumes events. The name
 * search uses a different procedure and the two-argument child constructor, so those children
 * carry only the ID and obsolete flag.
 */
using System;
using System.Data;
using System.Security;
using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// A collection of read-only <see cref="TLTechnicianInfo"/> objects.
    /// </summary>
    [Serializable()]
    public class TLTechnicianInfoList : ReadOnlyListBase<TLTechnicianInfoList, TLTechnicianInfo>
    {
        private TLTechnicianInfoList()
        { /* require use of factory methods */ }

        #region Authorization Rules

        /// <summary>
        /// Checks that the user has permissions to get the <see cref="TLTechnicianInfo">object</see>.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so the security check in each factory passes as
            // written.
            return true;
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Retrieves a list of <see cref="TLTechnicianInfo">objects</see>.
        /// </summary>
        public static TLTechnicianInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianInfoList"));

            // No criteria routes to the parameterless DataPortal_Fetch, which sends no filter
            // parameters to the procedure.
            return DataPortal.Fetch<TLTechnicianInfoList>();
        }

        /// <summary>
        /// Returns a list of <see cref="TLTechnicianInfo"/> objects.
        /// </summary>
        /// <param name="isObsolete">Whether to include obsolete Technicians (false) or to fetch only non-obsolete Technicians (true).</param>
        public static TLTechnicianInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianInfoList"));

            // A bare bool routes to DataPortal_Fetch(bool), which passes it on as @p_IsObsolete.
            return DataPortal.Fetch<TLTechnicianInfoList>(isObsolete);
        }

        /// <summary>
        /// Returns a list of <see cref="TLTechnicianInfo"/> objects.
        /// </summary>
        /// <param name="isObsolete">Whether to include obsolete Technicians (false) or to fetch only non-obsolete Technicians (true).</param>
        public static TLTechnicianInfoList GetInfoList(int? maintShopID, int? laborShiftID, bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianInfoList"));

            // The three filters are bundled into Criteria because DataPortal.Fetch takes a single
            // criteria object; null shop or shift IDs are passed on as they are.
            return DataPortal.Fetch<TLTechnicianInfoList>(new Criteria(maintShopID, laborShiftID, isObsolete));
        }

        public static TLTechnicianInfoList GetInfoListForWebService(string technicianName)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianInfoList"));
            // A string routes to the name-search loader. Children built there hold only
            // TechnicianID and IsObsolete, so properties such as PersonFullName stay unloaded.
            return DataPortal.Fetch<TLTechnicianInfoList>(technicianName);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLTechnicianInfo"/> collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are turned off so that adding rows does not raise a ListChanged event per
            // item. IsReadOnly is cleared because a read-only list rejects Add. Both are restored
            // only after the reader is done, so consumers see the list complete and locked.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Zero rows leave an empty list; unlike the single-object fetch, no
                        // exception is thrown.
                        while (dr.Read())
                            this.Add(new TLTechnicianInfo(dr));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianGet"))
                {
                    // Same procedure as the unfiltered load, with the obsolete flag as its only
                    // parameter.
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new TLTechnicianInfo(dr));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianGet"))
                {
                    // All three filters are always sent, including null IDs.
                    cmd.Parameters.Add(manager.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_LaborShiftID", criteria.LaborShiftID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new TLTechnicianInfo(dr));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // A separate procedure searched by name. Its rows go through the two-argument
                // constructor, which loads only TechnicianID and IsObsolete.
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianByNameGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_PersonName", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new TLTechnicianInfo(dr, true));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
        /// <summary>
        /// Immutable holder for the three filters; its type is what makes DataPortal pick
        /// DataPortal_Fetch(Criteria).
        /// </summary>
        private class Criteria
        {
            private readonly int? _maintShopID;
            private readonly int? _laborShiftID;
            private readonly bool _isObsolete;

            public int? MaintShopID
            {
                get { return _maintShopID; }
            }

            public int? LaborShiftID
            {
                get { return _laborShiftID; }
            }

            public bool IsObsolete
            {
                get { return _isObsolete; }
            }

            public Criteria(int? maintShopID, int? laborShiftID, bool isObsolete)
                : base()
            {
                _maintShopID = maintShopID;
                _laborShiftID = laborShiftID;
                _isObsolete = isObsolete;
            }
        }


    }
}

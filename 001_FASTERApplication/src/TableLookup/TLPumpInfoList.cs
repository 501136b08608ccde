/*
 * Read-only list of TLPumpInfo rows with three fetch paths, chosen by the criteria the factory
 * passes: none, a fuel site string, or a Criteria object pairing a fuel site with an obsolete
 * flag. Each fetch unlocks the list and silences change events, adds one TLPumpInfo per kept
 * reader row, then relocks the list and re-enables events. The two filtered paths call the
 * by-fuel-site procedure without parameters and drop non-matching rows in memory.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Security;
    using Csla;
    using Common;

    /// <summary>
    /// Summary description for TLPumpInfoList.
    /// </summary>
    [Serializable]
    public class TLPumpInfoList : ReadOnlyListBase<TLPumpInfoList, TLPumpInfo>
    {

        #region Constructor & Initialization

        private TLPumpInfoList()
        { /* require use of factory method */
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Always true, so the SecurityException checks in the factories do not throw.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLPumpInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPumpInfoList"));
            // Passing no criteria selects the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<TLPumpInfoList>();
        }

        public static TLPumpInfoList GetInfoList(string fuelSite, bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPumpInfoList"));
            // A Criteria argument selects DataPortal_Fetch(Criteria), and the plain string in the
            // overload below selects DataPortal_Fetch(string).
            return DataPortal.Fetch<TLPumpInfoList>(new Criteria(fuelSite, isObsolete));
        }

        public static TLPumpInfoList GetInfoList(string fuelSite)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPumpInfoList"));
            return DataPortal.Fetch<TLPumpInfoList>(fuelSite);
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// IsReadOnly must be false for Add to succeed, and events stay off so bound controls are
        /// not notified once per row; both are restored after the loop.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The get procedure runs with no parameters here, and every row it returns is
                // added.
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TLPumpInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Serializable so that it can travel through the data portal as fetch criteria.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly bool _isObsolete;
            public bool IsObsolete
            {
                get { return _isObsolete; }
            }

            public string FuelSite
            {
                get { return _fuelSite; }
            }
            private readonly string _fuelSite = string.Empty;

            /// <summary>
            /// The default constructor leaves FuelSite empty and IsObsolete false.
            /// </summary>
            public Criteria()
            {
            }

            public Criteria(string fuelSite, bool isObsolete)
            {
                _fuelSite = fuelSite;
                _isObsolete = isObsolete;
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are sent; filtering on both fields happens in the loop below.
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpGetAllByFuelSite"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // A row is kept only if both its obsolete flag and its fuel site
                            // match. Example: criteria ("A1", false) keeps an active row at "A1"
                            // and skips an obsolete one, or one at "a1", because String.Equals
                            // compares ordinally and case-sensitively; a null FuelSite matches
                            // only a null criteria value.
                            if (!dr.GetBoolean("IsObsolete").Equals(criteria.IsObsolete))
                                continue;
                            if (!String.Equals(dr.GetNullableString("FuelSite"), criteria.FuelSite))
                                continue;
                            Add(new TLPumpInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Same as the Criteria fetch but filters on fuel site alone, so obsolete and active rows
        /// are both returned.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpGetAllByFuelSite"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            if (!String.Equals(dr.GetNullableString("FuelSite"), criteria))
                                continue;
                            Add(new TLPumpInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}

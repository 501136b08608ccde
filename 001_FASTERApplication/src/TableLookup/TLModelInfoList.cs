using System;
using System.Data;

using FASTER.Application.Common;

using Csla;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLModelInfoList (read only list).<br/>
    /// This is a generated <see cref="TLModelInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a collection of <see cref="TLModelInfo"/> items.
    /// </remarks>
    [Serializable]
    public class TLModelInfoList : ReadOnlyListBase<TLModelInfoList, TLModelInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can retrieve the object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLModelInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLModelInfoList"/> collection.</returns>
        public static TLModelInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectViewNotAllowed, "TLModelInfoList"));

            return DataPortal.Fetch<TLModelInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLModelInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLModelInfoList"/> collection.</returns>
        public static TLModelInfoList GetInfoList(bool isObsolete, int makeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectViewNotAllowed, "TLModelInfoList"));

            // The obsolete filter is on, so only models whose IsObsolete equals the argument are
            // kept.
            return DataPortal.Fetch<TLModelInfoList>(new Criteria (isObsolete, makeID, true));
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLModelInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLModelInfoList"/> collection.</returns>
        public static TLModelInfoList GetInfoList(int makeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format (ExceptionResources.ObjectViewNotAllowed, "TLModelInfoList"));

            // The filter flag is false, so the false passed for isObsolete is ignored and all
            // models of the make are returned, obsolete or not.
            return DataPortal.Fetch<TLModelInfoList>(new Criteria (false, makeID, false));
        }

        private TLModelInfoList()
        { /* Require use of factory methods */ }

        #endregion // Factory Methods

        #region Data Access

        [Serializable]
        private class Criteria
        {
            private readonly bool _isObsolete;
            /// <summary>
            /// When false, IsObsolete is not consulted at all.
            /// </summary>
            private readonly bool _isObsoleteCheck;
            private readonly int _makeID;

            public Criteria()
            { }

            public Criteria(bool isObsolete, int makeID, bool isObsoleteCheck)
            {
                _isObsoleteCheck = isObsoleteCheck;
                _isObsolete = isObsolete;
                _makeID = makeID;
            }
            public bool IsObsolete
            {
                get { return _isObsolete; }
            }

            public bool IsObsoleteCheck
            {
                get { return _isObsoleteCheck; }
            }

            public int MakeID
            {
                get { return _makeID; }
            }

        }
        /// <summary>
        /// Loads all <see cref="TLModelInfoList"/> collection items from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are off and the list is writable only while loading, so binding sees
            // one complete list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TLModelInfo(dr));
                        }
                    }
                }
            }

            // Read-only is restored after loading, so callers cannot add or remove items.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads all <see cref="TLModelInfoList"/> collection items from the database with given criteria.
        /// </summary>
        /// <param name="criteria">A reference to the Criteria object.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLModelGet"))
                {
                    // Only the make goes to the database. Obsolete filtering happens row by row
                    // below.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", criteria.MakeID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // With the check off, every row for the make is added. With it on, a
                            // row is added only when its IsObsolete equals the requested value.
                            if (criteria.IsObsoleteCheck)
                            {
                                if (dr.GetBoolean("IsObsolete").Equals(criteria.IsObsolete))
                                {
                                    Add(new TLModelInfo(dr));
                                }
                            }
                            else
                            {
                                Add(new TLModelInfo(dr));
                            }
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }


        #endregion // Data Access
    }
}

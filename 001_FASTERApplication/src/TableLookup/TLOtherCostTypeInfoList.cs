/*
 * Read-only list of other cost types loaded from one stored procedure with no filter, an
 * IsObsolete filter, or IsObsolete plus IsChargeAutomatically. The data portal picks the fetch
 * overload from the argument the factory passes: none, a bool, or the private Criteria.
 * CanGetObject returns true, so as written the factories never throw their SecurityException. Each
 * overload unlocks the list, adds one TLOtherCostTypeInfo per row read through a
 * NullableDataReader, then locks it again.
 */
using System;
using System.Security;
using System.Data;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLOtherCostTypeInfoList : ReadOnlyListBase<TLOtherCostTypeInfoList, TLOtherCostTypeInfo>
    {
        #region Constructor

        private TLOtherCostTypeInfoList()
        {
            /* Require use of factory methods */
        }

        #endregion

        #region Permission

        /// <summary>
        /// Returns a constant true. Every factory calls it first, so changing it gates all three.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory

        public static TLOtherCostTypeInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherCostTypeInfoList"));
            }

            // With no argument, the data portal calls the parameterless fetch.
            return DataPortal.Fetch<TLOtherCostTypeInfoList>();
        }

        public static TLOtherCostTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherCostTypeInfoList"));
            }

            // The bool is passed as the criteria itself, which routes to the bool overload.
            return DataPortal.Fetch<TLOtherCostTypeInfoList>(isObsolete);
        }

        public static TLOtherCostTypeInfoList GetInfoList(bool isObsolete, bool isChargeAutomatically)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherCostTypeInfoList"));
            }

            // Two filters go in one Criteria object because the data portal passes a single
            // criteria argument.
            return DataPortal.Fetch<TLOtherCostTypeInfoList>(new Criteria(isObsolete, isChargeAutomatically));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Calls the procedure without any parameters.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            base.Add(new TLOtherCostTypeInfo(dr));
                        }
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

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            base.Add(new TLOtherCostTypeInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends both flags from the Criteria object as separate parameters.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsChargeAutomatically", criteria.IsChargeAutomatically));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            base.Add(new TLOtherCostTypeInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
        #region Criteria

        /// <summary>
        /// Private and read-only after construction. Serializable so it can cross the data portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly bool _isObsolete;
            private readonly bool _isChargeAutomatically;

            public Criteria(bool isObsolete,  bool isChargeAutomatically)
            {
                this._isObsolete = isObsolete;
                this._isChargeAutomatically = isChargeAutomatically;
            }

            public bool IsObsolete
            {
                get
                {
                    return _isObsolete;
                }
            }

            public bool IsChargeAutomatically
            {
                get
                {
                    return _isChargeAutomatically;
                }
            }
        }

        #endregion
    }
}

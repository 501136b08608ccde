/*
 * Read-only list of priority rows loaded through faster.TLPriorityGet, holding one TLPriorityInfo
 * per returned row. The three factory methods differ only in criteria. With no criteria the
 * procedure runs without parameters, a bool is sent as @p_IsObsolete, and the nested Criteria
 * carries a bool sent as @p_OrderByPriorityDesc. Each DataPortal_Fetch overload unlocks the list,
 * adds rows while change events are off, then locks it again.
 */
using System;
using System.Security;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLPriorityInfoList : ReadOnlyListBase<TLPriorityInfoList, TLPriorityInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException branches below are not
            // reached as the code stands.
            return true;
        }

        /// <summary>
        /// Gets the priority list.
        /// </summary>
        /// <returns></returns>
        public static TLPriorityInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLPriorityInfoList).Name));

            return DataPortal.Fetch<TLPriorityInfoList>();
        }

        /// <summary>
        /// Gets the TLPriority.
        /// </summary>
        /// <param name="isObsolete">if set to <c>true</c> [is obsolete].</param>
        /// <returns></returns>
        public static TLPriorityInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLPriorityInfoList).Name));

            return DataPortal.Fetch<TLPriorityInfoList>(isObsolete);
        }

        /// <summary>
        /// Gets the TLPriority.
        /// </summary>
        /// <param name="orderByPriority">if set to <c>true</c> [order by TLPriorityDesc].</param>
        /// <returns></returns>
        public static TLPriorityInfoList GetInfoListByOrderByPriority(bool orderByPriority)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLPriorityInfoList).Name));

            // The flag is wrapped in Criteria because DataPortal picks the fetch overload by
            // criteria type; a bare bool would reach the @p_IsObsolete overload instead.
            return DataPortal.Fetch<TLPriorityInfoList>(new Criteria(orderByPriority));
        }


        #endregion

        #region Data Access

        private TLPriorityInfoList()
        { }

        private void DataPortal_Fetch()
        {
            // Change events are suppressed and IsReadOnly lifted because a read-only list rejects
            // Add. Both are restored after the reader is drained. A result with no rows leaves an
            // empty list without an error, unlike the single-item fetch.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            this.Add(new TLPriorityInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {
                    // This parameter is the only one sent, and it is the only difference from the
                    // parameterless fetch.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            this.Add(new TLPriorityInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {
                    // Sends the ordering flag, which the factory method names orderByPriority and
                    // which is called OrderByPriorityDesc here.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderByPriorityDesc", criteria.OrderByPriorityDesc));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            this.Add(new TLPriorityInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion

        #region Nested Class

        /// <summary>
        /// Serializable so it can travel through the data portal as fetch criteria. It carries only
        /// the ordering flag, which cannot change after construction.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly bool _orderByPriorityDesc;
            public bool OrderByPriorityDesc { get { return _orderByPriorityDesc; } }

            public Criteria(bool orderByPriorityDesc)
            {
                _orderByPriorityDesc = orderByPriorityDesc;
            }
        }

        #endregion
    }
}

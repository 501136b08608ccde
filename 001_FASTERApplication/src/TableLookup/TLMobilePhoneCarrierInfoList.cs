/*
 * Loads read-only lists of mobile phone carrier rows through the CSLA data portal. Each public
 * factory calls DataPortal.Fetch, which runs the private DataPortal_Fetch overload that matches
 * its argument. Both overloads call the same stored procedure: one with no parameters, the other
 * passing the obsolete flag. Every row read becomes a TLMobilePhoneCarrierInfo through its reader
 * constructor.
 */
using Csla;
using Csla.Data;
using System;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// List information for <see cref="TLMobilePhoneCarrier"/>.
    /// </summary>
    [Serializable()]
    public class TLMobilePhoneCarrierInfoList : ReadOnlyListBase<TLMobilePhoneCarrierInfoList, TLMobilePhoneCarrierInfo>
    {
        #region Constructor

        private TLMobilePhoneCarrierInfoList()
        { }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Gets the information list.
        /// </summary>
        /// <returns></returns>
        public static TLMobilePhoneCarrierInfoList GetInfoList()
        {
            // With no criteria, the data portal routes this call to the parameterless
            // DataPortal_Fetch overload.
            return DataPortal.Fetch<TLMobilePhoneCarrierInfoList>();
        }

        /// <summary>
        /// Gets the information list.
        /// </summary>
        /// <param name="isObsolete">if set to <c>true</c> [is obsolete].</param>
        /// <returns></returns>
        public static TLMobilePhoneCarrierInfoList GetInfoList(bool isObsolete)
        {
            // The bool argument routes this call to DataPortal_Fetch(bool).
            return DataPortal.Fetch<TLMobilePhoneCarrierInfoList>(isObsolete);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads all <see cref="TLMobilePhoneCarrierInfo"/> objects.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            // ReadOnlyListBase rejects Add while IsReadOnly is true, so the flag is lifted only
            // for the load.
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierGet"))
                {
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each new item copies the current row's four columns; an empty result
                            // leaves the list empty.
                            Add(new TLMobilePhoneCarrierInfo(dr));
                        }
                    }
                }
            }
            // The list is locked again before events resume, so callers can never add or remove
            // items.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads all <see cref="TLMobilePhoneCarrierInfo"/> objects matching the given obsolete flag.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMobilePhoneCarrierGet"))
                {
                    // This is the only parameter sent here; the parameterless overload sends none.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TLMobilePhoneCarrierInfo(dr));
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

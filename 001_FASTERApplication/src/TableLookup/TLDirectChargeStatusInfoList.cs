/*
 * Fetches direct charge statuses as a read-only list of TLDirectChargeStatusInfo items. Each
 * GetInfoList factory checks CanGetObject and hands off to the matching DataPortal_Fetch. That
 * fetch runs faster.TLDirectChargeStatusGet, builds one item per row and unlocks the list only for
 * the length of the load.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLDirectChargeStatusInfoList : ReadOnlyListBase<TLDirectChargeStatusInfoList, TLDirectChargeStatusInfo>
    {
        #region Constructor

        private TLDirectChargeStatusInfoList() { }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static TLDirectChargeStatusInfoList GetInfoList()
        {
            if (!TLDirectChargeStatusInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDirectChargeStatusInfoList"));
            
            return DataPortal.Fetch<TLDirectChargeStatusInfoList>();
        }

        /// <summary>
        /// Unlike the department list, the flag here is not nullable, so this overload always sends
        /// a filter; the parameterless overload is the way to request all rows.
        /// </summary>
        public static TLDirectChargeStatusInfoList GetInfoList(bool isObsolete)
        {
            if (!TLDirectChargeStatusInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDirectChargeStatusInfoList"));

            return DataPortal.Fetch<TLDirectChargeStatusInfoList>(isObsolete);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // Notifications stay off while rows are added so that no ListChanged event fires per
            // row.
            RaiseListChangedEvents = false;

            // IsReadOnly is cleared so Add is allowed, then set again once the reader is finished.
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLDirectChargeStatusInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;

            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusGet"))
                {
                    // Always sent, unlike the parameterless fetch, which passes no filter at all.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLDirectChargeStatusInfo(dr));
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

/*
 * Loads all meter type records, or only those matching an obsolete flag, into a read-only list.
 * The static factories ask the CSLA data portal for the list, and the portal calls the matching
 * DataPortal_Fetch. That method runs the meter type get procedure and builds one item per row
 * through the item's internal reader constructor.
 */
using Csla;
using System;
using System.Data;
using System.Security;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLMeterTypeInfoList : ReadOnlyListBase<TLMeterTypeInfoList, TLMeterTypeInfo>
    {
        #region Data Access

        private TLMeterTypeInfoList() { }

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLMeterTypeInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMeterTypeInfoList"));
            }

            return DataPortal.Fetch<TLMeterTypeInfoList>();
        }

        public static TLMeterTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMeterTypeInfoList"));
            }

            return DataPortal.Fetch<TLMeterTypeInfoList>(isObsolete);
        }

        void DataPortal_Fetch()
        {
            // Change events are turned off while items are added, and the read-only flag is lifted
            // because Add would otherwise be refused; both are set back once the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes one item; an empty result gives an empty list rather
                        // than an exception, unlike the single-item fetches.
                        while (dr.Read())
                        {
                            var item = new TLMeterTypeInfo(dr);
                            Add(item);
                        }
                    }
                }
            }
            // Restored in the reverse order of the changes at the start.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeGet"))
                {
                    // The flag is always sent here, whichever value it has, unlike the single-item
                    // criteria fetch that omits a missing flag.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            var item = new TLMeterTypeInfo(dr);
                            Add(item);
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

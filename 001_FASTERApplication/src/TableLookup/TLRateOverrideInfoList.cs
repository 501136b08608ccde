/*
 * Read-only list of rate override infos, built by running the lookup procedure with no parameters
 * and wrapping each returned row. One overload keeps every row. The other keeps only rows whose
 * obsolete flag equals its argument, filtering in code after the database returns them all.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLRateOverrideInfoList : ReadOnlyListBase<TLRateOverrideInfoList, TLRateOverrideInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Always returns true, so the permission checks in both GetInfoList overloads never throw.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        private TLRateOverrideInfoList()
        {
        }

        public static TLRateOverrideInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRateOverrideInfoList"));
            // With no argument, the data portal calls the parameterless DataPortal_Fetch, which
            // keeps every row.
            return DataPortal.Fetch<TLRateOverrideInfoList>();
        }

        public static TLRateOverrideInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRateOverrideInfoList"));
            return DataPortal.Fetch<TLRateOverrideInfoList>(isObsolete);
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // Change notifications are turned off and the list is made writable while rows are
            // added. Both settings are restored afterwards, so callers receive a finished,
            // read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideGet"))
                {
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLRateOverrideInfo(dr));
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
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideGet"))
                {
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The flag is read from the reader before the row is wrapped. For
                            // example, GetInfoList(false) keeps only rows not marked obsolete.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                this.Add(new TLRateOverrideInfo(dr));
                            }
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

using System;
using System.Data;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLEngineInfoList : ReadOnlyListBase<TLEngineInfoList, TLEngineInfo>
    {
        #region Constructor

        private TLEngineInfoList()
        { /* require use of factory methods */ }

        #endregion
        #region Factory Methods


        /// <summary>
        /// Determines whether the specified <see cref="TLEngineInfoList"/> can be retrieved.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get the <see cref="TLEngineInfoList"/>; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }


        /// <summary>
        /// Factory method. Loads a <see cref="TLEngineInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLEngineInfoList"/> collection.</returns>
        public static TLEngineInfoList GetInfoList()
        {
            if (!TLEngineInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLEngineInfoList"));

            return DataPortal.Fetch<TLEngineInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLEngineInfoList"/> collection.
        /// </summary>
        /// <param name="isObsolete">The isObsolete parameter of the TLEngine to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLEngineInfoList"/> collection.</returns>
        public static TLEngineInfoList GetInfoList(bool isObsolete)
        {
            if (!TLEngineInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLEngineInfoList"));

            return DataPortal.Fetch<TLEngineInfoList>(isObsolete);
        }

        #endregion
        #region Data Access

        #region Fetch

        private void DataPortal_Fetch()
        {
            // List-changed events stay off and the list stays writable only while loading; both
            // are restored afterwards so callers see a read-only list that raised no event for
            // each row.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // With no rows the result is an empty list, not an error.
                        while (dr.Read())
                        {
                            this.Add(new TLEngineInfo(dr));
                        }
                    }
                }
            }

            // If the reader throws, these lines are skipped and the list is left writable with
            // events off.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Every row is read and filtered here in memory, so each call still reads the whole table
        /// whatever the flag is.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Only entries whose obsolete flag equals the argument are kept; with
                            // no match the list comes back empty rather than throwing.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                this.Add(new TLEngineInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
        #endregion
    }
}

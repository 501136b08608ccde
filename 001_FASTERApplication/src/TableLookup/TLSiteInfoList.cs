using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only object LookupTableList
    /// </summary>
    [Serializable]
    public class TLSiteInfoList : ReadOnlyListBase<TLSiteInfoList, TLSiteInfo>
    {
        #region Factory Methods

        /// <summary>
        /// constructor
        /// </summary>
        private TLSiteInfoList() { }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Factory method. Loads a <see cref="FASTER.Application.TableLookup.TLSiteInfoList"/> object from the database.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="FASTER.Application.TableLookup.TLSiteInfoList"/> object list.</returns>
        public static TLSiteInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLSiteInfoList"));

           // This returns every site, obsolete or not. No rows gives an empty list, not an error.
           return DataPortal.Fetch<TLSiteInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="FASTER.Application.TableLookup.TLSiteInfoList"/> object from the database.
        /// </summary>
        /// <param name="isObsolete">Is obsolete site to be fetched</param>
        /// <returns>A reference to the fetched <see cref="FASTER.Application.TableLookup.TLSiteInfoList"/> object list.</returns>
        public static TLSiteInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLSiteInfoList"));

            // The flag selects sites whose IsObsolete equals it. Passing false lists only active
            // sites, and passing true lists only obsolete ones.
            return DataPortal.Fetch<TLSiteInfoList>(isObsolete);
        }

        /// <summary>
        /// Load all <see cref="TLSiteInfo"/> objects in the list.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // List-changed events are muted and the list is opened for writing only while it is
            // filled. Both are restored at the end, so consumers see one finished, read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // With no parameters, the procedure call is used to return all sites.
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteGet"))
                    {
                        // dr.Dispose will be called in Close for here
                        using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            while (dr.Read())
                            {
                                Add(new TLSiteInfo(dr));
                            }
                        }
                    }
                }

            // If the fetch throws, these lines are not reached. The failure propagates, and no
            // partial list is returned to the caller.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Load specific <see cref="TLSiteInfo"/> objects in the list.
        /// </summary>
        /// <param name="criteria">Obsolete?</param>
        private void DataPortal_Fetch(bool criteria)
        {
            // Filled the same way as the unfiltered fetch. The only difference is the filter
            // applied per row below.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteGet"))
                {
                    // dr.Dispose will be called in Close for here
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Every site is read, and filtering happens here in memory. A flag value
                        // that no site matches yields an empty list.
                        while (dr.Read())
                        {
                            // Retrieve only Sites whose obsolete flag matches the criteria.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLSiteInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}

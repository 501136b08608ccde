using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOLinkStatusInfoList (read only list).<br/>
    /// This is a generated <see cref="IXLATOLinkStatusInfoList"/> business object.
    /// </summary>
    [Serializable()]
    public class IXLATOLinkStatusInfoList : ReadOnlyListBase<IXLATOLinkStatusInfoList, IXLATOLinkStatusInfo>
    {

        private IXLATOLinkStatusInfoList()
        {
        }

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {

            return true;

        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOLinkStatusInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOLinkStatusInfoList"/> collection.</returns>
        public static IXLATOLinkStatusInfoList GetInfoList()
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOLinkStatusInfoList"));

            // The list is served through DataPortalCache, so repeated calls may return the same
            // cached instance; changes to the link status table are only seen once that cache
            // entry is refreshed.
            return DataPortalCache.DataPortalFetch<IXLATOLinkStatusInfoList>();
        }
        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOLinkStatusInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {

            // List change events and the read-only flag are switched off so Add can be called
            // while loading; both are restored at the end so consumers see a finished, read-only
            // list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                // The procedure is called with no parameters, which is expected to return every
                // link status; an empty result gives an empty list, not an error.
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOLinkStatusGet"))
                {

                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {

                            this.Add(new IXLATOLinkStatusInfo(dr));

                        }

                    }

                }

            }

            // These two restores run only when the load succeeds; if the fetch throws, the
            // half-built list is discarded by the data portal anyway.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

    }
}

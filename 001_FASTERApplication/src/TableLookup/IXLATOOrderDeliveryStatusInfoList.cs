using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOOrderDeliveryStatusInfoList (read only list).<br/>
    /// This is a generated <see cref="IXLATOOrderDeliveryStatusInfoList"/> business object.
    /// </summary>
    [Serializable()]
    public class IXLATOOrderDeliveryStatusInfoList : ReadOnlyListBase<IXLATOOrderDeliveryStatusInfoList, IXLATOOrderDeliveryStatusInfo>
    {

        private IXLATOOrderDeliveryStatusInfoList()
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
        /// Factory method. Loads a <see cref="IXLATOOrderDeliveryStatusInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOOrderDeliveryStatusInfoList"/> collection.</returns>
        public static IXLATOOrderDeliveryStatusInfoList GetInfoList()
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOOrderDeliveryStatusInfoList"));

            // Served through DataPortalCache, so repeated calls may return one shared instance;
            // changes to the table are seen only after the cache is refreshed.
            return DataPortalCache.DataPortalFetch<IXLATOOrderDeliveryStatusInfoList>();
        }
        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOOrderDeliveryStatusInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {

            // Events and the read-only flag are switched off so Add works during the load, then
            // restored so consumers get a finished read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                // No parameters are sent, so the procedure returns every delivery status; an empty
                // result gives an empty list.
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOOrderDeliveryStatusGet"))
                {

                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {

                            IXLATOOrderDeliveryStatusInfo orderDeliveryStatusInfo = new IXLATOOrderDeliveryStatusInfo(dr);
                            this.Add(orderDeliveryStatusInfo);

                        }

                    }

                }

            }

            // Restored only after a successful load; on failure the data portal discards the
            // partly filled list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

    }
}

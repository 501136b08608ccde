using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Parts.PartDetail
{
    /// <summary>
    /// PartOtherChargeInfoList.<br/>
    /// This class contains a list of PartOtherChargeInfo objects.
    /// </summary>
    [Serializable()]
    public class PartOtherChargeInfoList : ReadOnlyListBase<PartOtherChargeInfoList, PartOtherChargeInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PartOtherChargeInfoList"/> class.
        /// </summary>
        private PartOtherChargeInfoList()
        {
            /* force use of factory methods */
        }

        /// <summary>Gets the Information List object.</summary>
        /// <param name="partID">The Part ID.</param>
        public static PartOtherChargeInfoList GetInfoList(int partID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Part Other Charge Info List"));
            }

            return DataPortal.Fetch<PartOtherChargeInfoList>(partID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Gets the data from the DataSource.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // This is the same procedure as the single-item fetch, but filtered by part only,
                // so every charge for the part is returned.
                using (CommandWrapper cm = zennotia.CreateCommand(CommandType.StoredProcedure, "Inventory.PartOtherChargeGet"))
                {
                    cm.Parameters.Add(zennotia.CreateParameter("@p_PartID", criteria));
                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // Each row becomes one item through the internal reader constructor. A
                        // part with no charges gives an empty list, not an exception.
                        while (rdr.Read())
                        {
                            var item = new PartOtherChargeInfo(rdr);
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

using System;
using System.Linq;
using System.Xml.Serialization;
using System.Security;
using System.Data;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.BusinessInfo;
using Csla;
using Csla.Data;
using Csla.Validation;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// <see cref="AssetTemplateTransmissionInfoList"/> read-only business object.
    /// </summary>
    [Serializable]
    public class AssetTemplateTransmissionInfoList : ReadOnlyListBase<AssetTemplateTransmissionInfoList, AssetTemplateTransmissionInfo>
    {
        #region Constructors
        /// <summary>
        /// Creation is only allowed through GetInfoList and the data portal.
        /// </summary>
        private AssetTemplateTransmissionInfoList()
        {
            /* Use factory methods and do not use direct creation. */
        }
        #endregion
        #region Authorization Rules
        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>A value indicating whether the user can get the object
        /// <c>true</c> if the user can get the object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="AssetTemplateTransmissionInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AssetTemplateTransmissionInfoList"/> collection.</returns>
        public static AssetTemplateTransmissionInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateTransmissionInfoList"));

            return DataPortal.Fetch<AssetTemplateTransmissionInfoList>(new object[] { assetID });
        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="AssetTemplateTransmissionInfoList"/> collection from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Asset ID.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // Change events are switched off and the list is unlocked only while the rows are
            // added.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetTransmissionGetAllByAssetID"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // One AssetTemplateTransmissionInfo is added per row; when no rows come
                        // back, the list is empty.
                        while (dr.Read())
                        {
                            this.Add(new AssetTemplateTransmissionInfo(dr));
                        }
                    }
                }
            }
            // The list is locked again and events are restored before it is returned.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}

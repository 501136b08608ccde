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
    /// <see cref="AssetTemplateTireInfoList"/> read-only business object.
    /// </summary>
    [Serializable]
    public class AssetTemplateTireInfoList : ReadOnlyListBase<AssetTemplateTireInfoList, AssetTemplateTireInfo>
    {
        #region Constructors
        /// <summary>
        /// Instances are created only by the data portal through GetInfoList.
        /// </summary>
        private AssetTemplateTireInfoList()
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
        /// Factory method. Loads a <see cref="AssetTemplateTireInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AssetTemplateTireInfoList"/> collection.</returns>
        public static AssetTemplateTireInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateTireInfoList"));

            return DataPortal.Fetch<AssetTemplateTireInfoList>(new object[] { assetID });
        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="AssetTemplateTireInfoList"/> collection from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Asset ID.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // Change events stay off and the list stays writable only during loading; both are
            // reset after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetTireGetAllByAssetID"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Each row becomes one AssetTemplateTireInfo. When no rows come back, the
                        // list is empty.
                        while (dr.Read())
                        {
                            this.Add(new AssetTemplateTireInfo(dr));
                        }
                    }
                }
            }
            // The list is read-only again before the caller gets it, so callers cannot add or
            // remove items.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}

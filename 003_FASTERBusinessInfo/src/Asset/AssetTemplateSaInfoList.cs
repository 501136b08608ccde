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
    /// <see cref="AssetTemplateSaInfoList"/> read-only business object.
    /// </summary>
    [Serializable]
    public class AssetTemplateSaInfoList : ReadOnlyListBase<AssetTemplateSaInfoList, AssetTemplateSaInfo>
    {
        #region Constructors
        /// <summary>
        /// Creation goes through GetInfoList so that the list is always loaded through the data
        /// portal.
        /// </summary>
        private AssetTemplateSaInfoList()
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
        /// Factory method. Loads a <see cref="AssetTemplateSaInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AssetTemplateSaInfoList"/> collection.</returns>
        public static AssetTemplateSaInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateSaInfoList"));

            return DataPortal.Fetch<AssetTemplateSaInfoList>(new object[] { assetID });
        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="AssetTemplateSaInfoList"/> collection from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Asset ID.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // Change events are switched off while the rows are added, so bound controls are not
            // told about each single add.
            RaiseListChangedEvents = false;
            // The read-only flag must be cleared first, because Add on a read-only CSLA list
            // throws.
            IsReadOnly = false;
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetSaGetAllByAssetID"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // An asset with no rows gives an empty list, not an exception.
                        while (dr.Read())
                        {
                            this.Add(new AssetTemplateSaInfo(dr));
                        }
                    }
                }
            }
            // These are restored in the reverse order they were set. If a database error is
            // thrown, this line is never reached, but the exception still reaches the caller.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}

using System;
using System.Linq;
using System.Text;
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
    /// <see cref="AssetTemplateSaInfo"/> read-only business object.
    /// </summary>
    [Serializable]
    public class AssetTemplateSaInfo : ReadOnlyBase<AssetTemplateSaInfo>
    {
        #region BusinessStatePropertyDefinitions
        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the AssetSaID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetSaIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateSaInfo), new PropertyInfo<Int32>("AssetSaID", "Asset Sa ID"));
        /// <summary>
        /// Gets the Asset Sa ID.
        /// </summary>
        /// <value>The Asset Sa ID.</value>
        public Int32 AssetSaID
        {
            get
            {
                return GetProperty<Int32>(AssetSaIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the AssetID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateSaInfo), new PropertyInfo<Int32>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public Int32 AssetID
        {
            get
            {
                return GetProperty<Int32>(AssetIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the SaID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> SaIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateSaInfo), new PropertyInfo<Int32>("SaID", "Sa ID"));
        /// <summary>
        /// Gets the Sa ID.
        /// </summary>
        /// <value>The Sa ID.</value>
        public Int32 SaID
        {
            get
            {
                return GetProperty<Int32>(SaIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the Sa property.
        /// </summary>
        private static readonly PropertyInfo<string> SaProperty = RegisterProperty<string>(typeof(AssetTemplateSaInfo), new PropertyInfo<string>("Sa", "Sa"));
        /// <summary>
        /// Gets the Sa.
        /// </summary>
        /// <value>The Sa.</value>
        public string Sa
        {
            get
            {
                return GetProperty<string>(SaProperty);
            }
        }
        #endregion
        #region Create Methods
        /// <summary>
        /// The private constructor lets CSLA's data portal create the object for a fetch while
        /// keeping callers on the GetInfo factory.
        /// </summary>
        private AssetTemplateSaInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// Used by AssetTemplateSaInfoList to build one item per row of a reader that the list has
        /// already advanced, so no extra database call is made per item.
        /// </summary>
        internal AssetTemplateSaInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns the value that identifies this object.
        /// </summary>
        /// <returns>The objects unique ID value.</returns>
        protected override object GetIdValue()
        {
            // CSLA uses this value for equality and for lookups in lists, so two objects with the
            // same AssetSaID count as the same item.
            return ReadProperty<Int32>(AssetSaIDProperty);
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
            // This always returns true, so the SecurityException in GetInfo can never be thrown
            // while this stays as it is.
            return true;
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Factory method. Loads a <see cref="AssetTemplateSaInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetSaID">The AssetSaID parameter of the AssetTemplateSaInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="AssetTemplateSaInfo"/> object.</returns>
        public static AssetTemplateSaInfo GetInfo(Int32 assetSaID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateSaInfo"));
            // The ID is wrapped in an object array, and the data portal matches that criteria to
            // the Int32 DataPortal_Fetch overload below.
            return DataPortal.Fetch<AssetTemplateSaInfo>(new object[] { assetSaID });
        }
        #endregion
        #region Data Access
        /// <summary>
        /// Loads a <see cref="AssetTemplateSaInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Asset Sa ID.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // The multi-tenant manager picks the tenant's database, so the same ID can give
            // different rows for different tenants.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetSaGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetSaID", criteria));
                    // The reader is disposed by the using block; the true argument is passed
                    // through to ExecuteReader unchanged.
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);

                        }
                        else
                        {
                            // An ID with no matching row fails with a DataPortalException rather
                            // than returning an empty object.
                            throw new DataPortalException(ExceptionResources.AssetTemplateSaInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads a <see cref="AssetTemplateSaInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader dr)
        {
            // The column names must match what the stored procedures return, because a missing
            // column throws when it is read here. Sa is read with GetString, not the nullable
            // form, unlike the optional text columns in the other classes.
            LoadProperty<Int32>(AssetSaIDProperty, dr.GetInt32("AssetSaID"));
            LoadProperty<Int32>(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty<string>(SaProperty, dr.GetString("Sa"));
            LoadProperty<Int32>(SaIDProperty, dr.GetInt32("SaID"));
        }
        #endregion
    }
}

using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLCustomRateTypeInfoList (ReadOnly list).<br/>
    /// This is a generated base class of <see cref="TLCustomRateTypeInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a root collection.
    /// </remarks>
    [Serializable]
    public class TLCustomRateTypeInfoList : ReadOnlyListBase<TLCustomRateTypeInfoList, TLCustomRateTypeInfo>
    {
        #region Constructors

        /// <summary>
        /// Private so that instances come only from the GetInfoList factories through the data
        /// portal.
        /// </summary>
        private TLCustomRateTypeInfoList()
        {
            // Use factory methods and do not use direct creation.
        }

        #endregion

        #region Object Authorization

        /// <summary>
        /// Determines whether the current user can retrieve the requested object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Returns a read only list object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLCustomRateTypeInfoList"/> collection.</returns>
        public static TLCustomRateTypeInfoList GetInfoList()
        {
            // CanGetObject always returns true, so this check never throws as it stands.
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetShopInfoList"));
            }
            return DataPortal.Fetch<TLCustomRateTypeInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a read only list object, based on given parameters.
        /// </summary>
        /// <param name="isObsolete">The IsObsolete parameter of the TLCustomRateTypeInfoList to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLCustomRateTypeInfoList"/> collection.</returns>
        public static TLCustomRateTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetShopInfoList"));
            }
            return DataPortal.Fetch<TLCustomRateTypeInfoList>(isObsolete);
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// Loads a <see cref="TLCustomRateTypeInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Listeners stay silent while the list is filled, and the read-only flag is lifted so
            // Add is allowed during the load.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeGet"))
                {
                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // An empty result set leaves the list empty; it is not an error.
                        while (reader.Read())
                        {
                            this.Add(new TLCustomRateTypeInfo(reader));
                        }
                    }
                }
            }
            // These two lines must stay after the using blocks. An exception thrown earlier skips
            // them, and the partly filled list is not returned to the caller anyway.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLCustomRateTypeInfoList"/> collection from the database, based on given parameters.
        /// </summary>
        /// <param name="criteria">The Fetch criteria.</param>
        private void DataPortal_Fetch(bool criteria)
        {
            // Same load pattern as the parameterless fetch. The stored procedure gets no parameter
            // here, so every row comes back and the filter runs on the client.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeGet"))
                {
                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            // Only rows whose IsObsolete flag matches the criteria are kept. For
                            // example, criteria false keeps the active rate types and drops the
                            // obsolete ones.
                            if (reader.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                this.Add(new TLCustomRateTypeInfo(reader));
                            }
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}

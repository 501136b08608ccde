using System;
using System.Data;
using System.Security;

using FASTER.Application.Common;

using Csla;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLAssetUsageInfoList (read only list).<br/>
    /// This is a generated base class of <see cref="TLAssetUsageInfoList"/> business object.
    /// </summary>
    [Serializable]
    public class TLAssetUsageInfoList : ReadOnlyListBase<TLAssetUsageInfoList, TLAssetUsageInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAssetUsageInfoList"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private TLAssetUsageInfoList()
        { /* require use of factory method */ }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }


        /// <summary>
        /// Factory method. Retrieves a read only list object (without filter).
        /// </summary>
        public static TLAssetUsageInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetUsageInfoList"));

            return DataPortal.Fetch<TLAssetUsageInfoList>();
        }


        /// <summary>
        /// Factory method. Retrieves a read only list object (with filters).
        /// </summary>
        public static TLAssetUsageInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetUsageInfoList"));

            return DataPortal.Fetch<TLAssetUsageInfoList>(isObsolete);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads all <see cref="TLAssetUsageInfoList"/> read only list object (without filter).
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Same load pattern as the status list: unlock, add, relock; the flags stay changed if
            // the read throws.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        { Add(new TLAssetUsageInfo(dr)); }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        /// <summary>
        /// Loads all <see cref="TLAssetUsageInfoList"/> read only list object (with filters).
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The procedure is called without a code, so every row returns and filtering
                // happens in memory.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Keeps only rows whose IsObsolete equals the flag; false lists the
                            // usable codes.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            { Add(new TLAssetUsageInfo(dr)); }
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

using System;
using System.Data;
using System.Security.Permissions;
using Csla;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLTaxCodeInfoList (read only list).<br/>
    /// This is a generated <see cref="TLTaxCodeInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// The data source is the Stored Procedures
    /// </remarks>
    [Serializable()]
    public partial class TLTaxCodeInfoList : ReadOnlyListBase<TLTaxCodeInfoList, TLTaxCodeInfo>
    {
        #region " Factory Methods "

        private TLTaxCodeInfoList() { /* Require use of factory methods */ }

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

        /// <summary>
        /// Returns a <see cref="TLTaxCodeInfoList"/> collection..
        /// </summary>
        public static TLTaxCodeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTaxCodeInfoList"));
            
            return DataPortal.Fetch<TLTaxCodeInfoList>();
        }

        /// <summary>
        /// Returns a <see cref="TLTaxCodeInfoList"/> collection based on isObsolete..
        /// </summary>
        public static TLTaxCodeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTaxCodeInfoList"));

            return DataPortal.Fetch<TLTaxCodeInfoList>(isObsolete);
        }

        /// <summary>
        /// With no criteria, the procedure is called with no parameters and every returned row is
        /// added. An empty result gives an empty list, not an error.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are turned off and the list is unlocked only while it is being filled.
            // Both are restored at the end, so the caller gets a read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLTaxCodeInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Every row is fetched and filtered in memory; only rows whose IsObsolete equals the flag
        /// are kept. For example, false keeps only the active codes.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The flag is read from the reader before the row is handed to
                            // TLTaxCodeInfo, which reads the same row again.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                this.Add(new TLTaxCodeInfo(dr));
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

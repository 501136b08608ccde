/*
 * Loads one tax code row as a read-only CSLA object, either by numeric ID or by code string, both
 * through the faster.TLTaxCodeGet procedure. GetInfo and GetInfoByTaxCode first check
 * CanGetObject, then the data portal calls the DataPortal_Fetch overload whose parameter type
 * matches the criteria. The ID path fills every property through Fetch, which TLTaxCodeInfoList
 * also reaches through the internal reader constructor. The code path fills only the ID and
 * obsolete flag through FetchWebApiService. Properties have getters only, so values enter solely
 * through LoadProperty during a fetch.
 */
using System;
using System.Data;
using System.Security.Permissions;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLTaxCodeInfo (read only object).<br/>
    /// This is a generated <see cref="TLTaxCodeInfo"/> business object.
    /// This class is a root object.
    /// </summary>
    /// <remarks>
    /// The data source is the Stored Procedures
    /// </remarks>
    [Serializable()]
    public partial class TLTaxCodeInfo : ReadOnlyBase<TLTaxCodeInfo>
    {
        #region " Properties "
        private static PropertyInfo<int> TaxCodeIDProperty = RegisterProperty<int>(typeof(TLTaxCodeInfo), new PropertyInfo<int>("TaxCodeID", "Tax Code ID"));
        /// <summary>
        /// TaxCode ID
        /// </summary>
        /// <value>The TaxCode ID.</value>
        public int TaxCodeID
        {
            get { return GetProperty<int>(TaxCodeIDProperty); }
        }

        private static PropertyInfo<string> TaxCodeProperty = RegisterProperty<string>(typeof(TLTaxCodeInfo), new PropertyInfo<string>("TaxCode", "Tax Code"));
        /// <summary>
        /// Tax Code
        /// </summary>
        /// <value>The Tax Code</value>
        public string TaxCode
        {
            get { return GetProperty<string>(TaxCodeProperty); }
        }

        private static PropertyInfo<string> TaxCodeDescProperty = RegisterProperty<string>(typeof(TLTaxCodeInfo), new PropertyInfo<string>("TaxCodeDesc", "Tax Code Description"));
        /// <summary>
        /// TaxCode Description
        /// </summary>
        /// <value>The TaxCode Description.</value>
        public string TaxCodeDesc
        {
            get { return GetProperty<string>(TaxCodeDescProperty); }
        }

        private static PropertyInfo<decimal> TaxRateProperty = RegisterProperty<decimal>(typeof(TLTaxCodeInfo), new PropertyInfo<decimal>("TaxRate", "Tax Rate"));
        /// <summary>
		/// Tax Rate
		/// </summary>
		/// <value>The Tax Rate</value>
		public decimal TaxRate
        {
            get { return GetProperty<decimal>(TaxRateProperty); }
        }

        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLTaxCodeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Obsoleted status
        /// </summary>
        /// <value>The status</value>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }

        /// <summary>
        /// This is not a column: Fetch builds it as the ID followed by the code in brackets, so ID
        /// 7 with code "SR" gives "7 [SR]". Objects loaded by FetchWebApiService leave it unset.
        /// </summary>
        private static PropertyInfo<string> TaxCodeExProperty = RegisterProperty<string>(typeof(TLTaxCodeInfo), new PropertyInfo<string>("TaxCodeEx", "Tax Code Extended"));
        /// <summary>
        /// Tax code ID followed by the tax code
        /// </summary>
        public string TaxCodeEx
        {
            get { return GetProperty<string>(TaxCodeExProperty); }
        }

        #endregion
        
        #region " Factory Methods "

        /// <summary>
        /// The data portal needs a parameterless instance to run DataPortal_Fetch on, so callers go
        /// through GetInfo or GetInfoByTaxCode instead.
        /// </summary>
        private TLTaxCodeInfo() { /* Require use of factory methods */ }

        /// <summary>
        /// Builds an item from a reader that is already positioned on a row, with no further
        /// database call. The caller must have called Read and got true before passing the reader.
        /// </summary>
        internal TLTaxCodeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// The object's identity comes from the loaded ID, which is read with ReadProperty so no
        /// read authorization is involved.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(TaxCodeIDProperty);
        }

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
        /// Returns a <see cref="TLTaxCodeInfo"/> object by Id value.
        /// </summary>
        /// <param name="taxCodeID">By ID criteria.</param>
        /// <returns>A <see cref="TLTaxCodeInfo"/> object.</returns>
        public static TLTaxCodeInfo GetInfo(int taxCodeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTaxCodeInfo"));

            return DataPortal.Fetch<TLTaxCodeInfo>(new object[] { taxCodeID });
        }

        /// <summary>
        /// isLegacy travels as the second criteria value. When true, a missing code throws; when
        /// false, the caller gets an object whose properties keep their defaults, such as ID 0 and
        /// IsObsolete false.
        /// </summary>
        public static TLTaxCodeInfo GetInfoByTaxCode(string taxCode, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTaxCodeInfo"));
           
            return DataPortal.Fetch<TLTaxCodeInfo>(new DoubleCriteria<string, bool>(taxCode, isLegacy));
        }


        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCodeID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLTaxCodeInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(DoubleCriteria<string, bool> criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxCodeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCode", criteria.Value1));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // Only the ID and obsolete flag are loaded on this path, so TaxCode,
                            // TaxCodeDesc, TaxRate and TaxCodeEx stay at their defaults.
                            FetchWebApiService(dr);

                        }
                        else
                        {
                            // With the flag false, a missing code is not treated as an error, and
                            // the object is returned with default values.
                            if(criteria.Value2)
                                throw new DataPortalException(ExceptionResources.TLTaxCodeInfoGet, this);
                        }

                    }
                }
            }
        }

        private void FetchWebApiService(NullableDataReader dr)
        {
            LoadProperty(TaxCodeIDProperty, dr.GetInt32("TaxCodeID"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }
        /// <summary>
        /// Column names must match the procedure's result set. TaxCodeEx is loaded last because it
        /// reads the ID and code loaded above it; moving it earlier would format default values
        /// instead.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TaxCodeIDProperty, dr.GetInt32("TaxCodeID"));
            LoadProperty(TaxCodeProperty, dr.GetString("TaxCode"));
            LoadProperty(TaxCodeDescProperty, dr.GetString("TaxCodeDesc"));
            LoadProperty(TaxRateProperty, dr.GetDecimal("TaxRate"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(TaxCodeExProperty, string.Format("{0} [{1}]",ReadProperty(TaxCodeIDProperty), ReadProperty(TaxCodeProperty)));
        }

        #endregion
    }
}

/*
 * Read-only copy of one rate override row for display and lists. It is filled from the same stored
 * procedure, either by code through GetInfo or from a reader that the list already has open.
 * Besides the stored columns, it builds a display text joining the description and the rate.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLRateOverrideInfo : ReadOnlyBase<TLRateOverrideInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> RateOverrideIDProperty = RegisterProperty<int>(typeof(TLRateOverrideInfo), new PropertyInfo<int>("RateOverrideID", "Rate Override ID"));

        private static readonly PropertyInfo<string> RateOverrideProperty =
            RegisterProperty<string>(typeof(TLRateOverrideInfo), new PropertyInfo<string>("RateOverride", "Rate Override"));

        private static readonly PropertyInfo<decimal> RateOverrideRateProperty =
            RegisterProperty<decimal>(typeof(TLRateOverrideInfo), new PropertyInfo<decimal>("RateOverrideRate", "Rate Override Rate"));

        private static readonly PropertyInfo<decimal> RateOverrideIndirectRateProperty =
            RegisterProperty<decimal>(typeof(TLRateOverrideInfo), new PropertyInfo<decimal>("RateOverrideIndirectRate", "Rate Override Indirect Rate"));

        private static readonly PropertyInfo<string> RateOverrideDescProperty =
            RegisterProperty<string>(typeof(TLRateOverrideInfo), new PropertyInfo<string>("RateOverrideDesc", "Rate Override Description"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLRateOverrideInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Declared nullable here, unlike in the editable class. Fetch loads it with
        /// SafeDataReader.GetDecimal, which returns 0 for a null column, so it is never null as
        /// loaded.
        /// </summary>
        private static readonly PropertyInfo<decimal?> OvertimeMultiplierProperty =
            RegisterProperty<decimal?>(typeof(TLRateOverrideInfo), new PropertyInfo<decimal?>("OvertimeMultiplier", "Overtime Multiplier"));

        /// <summary>
        /// Derived in Fetch rather than read from a column; nothing else sets it.
        /// </summary>
        private static readonly PropertyInfo<string> RateOverrideDescExProperty =
            RegisterProperty<string>(typeof(TLRateOverrideInfo), new PropertyInfo<string>("RateOverrideDescEx", "Rate Override Description Extended"));

        public int RateOverrideID
        {
            get { return GetProperty(RateOverrideIDProperty); }
        }

        public string RateOverride
        {
            get { return GetProperty(RateOverrideProperty); }
        }

        public decimal RateOverrideRate
        {
            get { return GetProperty(RateOverrideRateProperty); }
        }

        public decimal RateOverrideIndirectRate
        {
            get { return GetProperty(RateOverrideIndirectRateProperty); }
        }

        public string RateOverrideDesc
        {
            get { return GetProperty(RateOverrideDescProperty); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        public decimal? OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
        }

        public string RateOverrideDescEx
        {
            get { return GetProperty(RateOverrideDescExProperty); }
        }

        /// <summary>
        /// Identity is the code, matching the editable class.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(RateOverrideProperty);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Always returns true, so GetInfo never throws its security exception as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        private TLRateOverrideInfo()
        {
        }

        /// <summary>
        /// Used by TLRateOverrideInfoList for each row it reads. The reader must already be
        /// positioned on a row, since Fetch reads columns without calling Read.
        /// </summary>
        internal TLRateOverrideInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        public static TLRateOverrideInfo GetInfo(string rateOverride)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRateOverrideInfo"));

            return DataPortal.Fetch<TLRateOverrideInfo>(rateOverride);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Takes only the first row for the code. When no row comes back, a DataPortalException is
        /// thrown rather than an empty object returned.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverride", criteria));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLRateOverrideInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader dr)
        {
            LoadProperty(RateOverrideIDProperty, dr.GetInt32("RateOverrideID"));
            LoadProperty(RateOverrideProperty, dr.GetString("RateOverride"));
            LoadProperty(RateOverrideRateProperty, dr.GetDecimal("RateOverrideRate"));
            LoadProperty(RateOverrideIndirectRateProperty, dr.GetDecimal("RateOverrideIndirectRate"));
            LoadProperty(RateOverrideDescProperty, dr.GetString("RateOverrideDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(OvertimeMultiplierProperty, dr.GetDecimal("OvertimeMultiplier"));
            // The description and rate are read back from the loaded fields, so the text matches
            // the stored values. For description "Weekend" and rate 45.50 it reads "Weekend
            // [$45.50]", with the rate in the decimal's own format under the current culture.
            LoadProperty(RateOverrideDescExProperty, string.Format("{0} [${1}]",
                ReadProperty(RateOverrideDescProperty), ReadProperty(RateOverrideRateProperty)));
        }
        #endregion
    }
}

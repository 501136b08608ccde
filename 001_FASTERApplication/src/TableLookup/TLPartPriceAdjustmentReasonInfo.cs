/*
 * Read-only view of one part price adjustment reason, fetched through the CSLA data portal either
 * by ID or by reason text. Both fetch overloads query the same Get stored procedure and pass the
 * first row to Fetch, which copies the four columns. No code here writes back to the database.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Security;
    using Csla;
    using Csla.Core;
    using Csla.Serialization;
    using Csla.Rules;
    using Csla.Rules.CommonRules;
    using Csla.Data;
    using FASTER.Application.Common;

    [Serializable()]
    public class TLPartPriceAdjustmentReasonInfo : ReadOnlyBase<TLPartPriceAdjustmentReasonInfo>
    {
        private TLPartPriceAdjustmentReasonInfo() { /* Require use of factory methods */ }

        /// <summary>
        /// Lets a list build an item directly from an open reader without a data portal call, so
        /// the reader must already be positioned on a row.
        /// </summary>
        internal TLPartPriceAdjustmentReasonInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The int routes to DataPortal_Fetch(int), which throws when no row has this ID.
        /// </summary>
        public static TLPartPriceAdjustmentReasonInfo GetInfo(int PartPriceAdjustmentReasonID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartPriceAdjustmentReasonInfo"));

            return DataPortal.Fetch<TLPartPriceAdjustmentReasonInfo>(PartPriceAdjustmentReasonID);
        }

        /// <summary>
        /// The string routes to DataPortal_Fetch(string), which does not throw when no row matches.
        /// </summary>
        public static TLPartPriceAdjustmentReasonInfo GetInfo(string partPriceAdjustmentReason)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartPriceAdjustmentReasonInfo"));

            return DataPortal.Fetch<TLPartPriceAdjustmentReasonInfo>(partPriceAdjustmentReason);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(contextManager.CreateParameter("@p_PartPriceAdjustmentReasonID", criteria));

                    using (NullableDataReader result = new NullableDataReader(cmd.ExecuteReader(true)))
                    {

                        if (result.Read())
                            Fetch(result);
                        else
                            throw new DataPortalException(ExceptionResources.TLPartPriceAdjustmentReasonInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the ID overload, a missing row is not an error here. The object comes back with
        /// default values such as an ID of zero, so a caller can spot a miss by that ID.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(contextManager.CreateParameter("@p_PartPriceAdjustmentReason", criteria));

                    using (NullableDataReader result = new NullableDataReader(cmd.ExecuteReader(true)))
                    {

                        if (result.Read())
                            Fetch(result);
                    }
                }
            }
        }

        /// <summary>
        /// The column names must match those returned by the Get procedure. Unlike the editable
        /// class, it keeps no checksum or original-text snapshot, since this object is never saved.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartPriceAdjustmentReasonIDProperty, rdr.GetInt32("PartPriceAdjustmentReasonID"));
            LoadProperty(PartPriceAdjustmentReasonProperty, rdr.GetString("PartPriceAdjustmentReason"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
        }

        #endregion
        #region Properties

        /// <summary>
        /// None of the properties has a setter, so their values come only from Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> PartPriceAdjustmentReasonIDProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentReasonID);
        public int PartPriceAdjustmentReasonID
        {
            get { return GetProperty(PartPriceAdjustmentReasonIDProperty); }
        }

        private static readonly PropertyInfo<string> PartPriceAdjustmentReasonProperty = RegisterProperty<string>(c => c.PartPriceAdjustmentReason);
        public string PartPriceAdjustmentReason
        {
            get { return GetProperty(PartPriceAdjustmentReasonProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        public static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(c => c.IsDefault);
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
        }

        #endregion
    }
}

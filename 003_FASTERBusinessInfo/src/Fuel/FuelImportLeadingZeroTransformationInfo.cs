/*
 * Holds one leading-zero transformation setting, read from
 * faster.FuelImportLeadingZeroTransformationGet: a behavior, an integer value and audit fields.
 * Get checks FuelManage and goes through the data portal to DataPortal_Fetch, which reads one row
 * by id and passes it to Fetch. The internal constructor runs the same Fetch on a row the caller
 * already holds. FuelImportLayoutTransformationInfo calls Get while loading each of its rows, so a
 * failure here surfaces as a failure of that load.
 */
namespace FASTER.BusinessInfo.Fuel
{
    using System;
    using System.Data;
    using System.Linq.Expressions;
    using System.Security;
    using Csla;
    using Csla.Data;
    using FASTER.Application.Common;
    using FASTER.Application.Security;

    [Serializable]
    public class FuelImportLeadingZeroTransformationInfo : ReadOnlyBase<FuelImportLeadingZeroTransformationInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> FuelImportLeadingZeroTransformationIDProperty =
            RegisterProperty<int>((Expression<Func<FuelImportLeadingZeroTransformationInfo, object>>)(c => c.FuelImportLeadingZeroTransformationID));
        public int FuelImportLeadingZeroTransformationID
        {
            get { return GetProperty(FuelImportLeadingZeroTransformationIDProperty); }
        }

        /// <summary>
        /// The property holds the enum, but the value comes from an int column. The cast in Fetch
        /// accepts any integer, so a value with no named enum member still loads.
        /// </summary>
        private static readonly PropertyInfo<LeadingZeroTransformationBehavior> BehaviorProperty =
            RegisterProperty<LeadingZeroTransformationBehavior>((Expression<Func<FuelImportLeadingZeroTransformationInfo, object>>)(c => c.Behavior));
        public LeadingZeroTransformationBehavior Behavior
        {
            get { return GetProperty(BehaviorProperty); }
        }
        
        /// <summary>
        /// Loaded as-is from the Value column; nothing in this class checks its range.
        /// </summary>
        private static readonly PropertyInfo<int> ValueProperty =
            RegisterProperty<int>((Expression<Func<FuelImportLeadingZeroTransformationInfo, object>>)(c => c.Value));
        public int Value
        {
            get { return GetProperty(ValueProperty); }
        }

        /// <summary>
        /// The date is stored exactly as read. Each get passes it through Function.ToLocalTime, so
        /// the conversion repeats on every access and the public getter never returns the stored
        /// value directly.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>((Expression<Func<FuelImportLeadingZeroTransformationInfo, object>>)(c => c.CreatedDate));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>((Expression<Func<FuelImportLeadingZeroTransformationInfo, object>>)(c => c.ModifiedDate));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>((Expression<Func<FuelImportLeadingZeroTransformationInfo, object>>)(c => c.CreatedUserID));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>((Expression<Func<FuelImportLeadingZeroTransformationInfo, object>>)(c => c.ModifiedUserID));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Private so that instances come only from the data portal or from a reader row.
        /// </summary>
        private FuelImportLeadingZeroTransformationInfo()
        { }
        /// <summary>
        /// Builds the object from the reader's current row; no permission check runs on this path.
        /// </summary>
        internal FuelImportLeadingZeroTransformationInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion Constructors

        #region Object Authorization

        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.FuelManage);
        }

        #endregion Object Authorization

        #region Factory Methods

        /// <summary>
        /// The id goes to the data portal as a bare int, which selects the DataPortal_Fetch(int)
        /// overload.
        /// </summary>
        public static FuelImportLeadingZeroTransformationInfo Get(int fuelImportLeadingZeroTransformationID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLeadingZeroTransformation"));
            }
            return DataPortal.Fetch<FuelImportLeadingZeroTransformationInfo>(fuelImportLeadingZeroTransformationID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLeadingZeroTransformationGet"))
                {
                    // The id is the only parameter; this procedure call has no optional DBNull
                    // filters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLeadingZeroTransformationID", criteria));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used. If no row comes back, a DataPortalException
                        // is thrown with the FuelImportConfigurationGet message. The layout
                        // transformation fetch uses that same message, so the text alone does not
                        // show which fetch failed.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.FuelImportConfigurationGet, this);
                    }
                }
            }
        }

        #endregion Factory Methods

        #region Data Access

        private void Fetch(SafeDataReader dr)
        {
            LoadProperty(FuelImportLeadingZeroTransformationIDProperty, dr.GetInt32("FuelImportLeadingZeroTransformationID"));
            // SafeDataReader yields 0 for a null Behavior column, so a null loads as the enum's
            // zero value.
            LoadProperty(BehaviorProperty, (LeadingZeroTransformationBehavior)dr.GetInt32("Behavior"));
            LoadProperty(ValueProperty, dr.GetInt32("Value"));

            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
        }

        #endregion Data Access
    }
}

/*
 * Loads one fuel import layout transformation as a read-only CSLA object from the
 * faster.FuelImportLayoutTransformationGet stored procedure. Get checks the FuelManage permission
 * and then goes through the data portal, which calls DataPortal_Fetch. The list class takes a
 * different route and hands its open reader to the internal constructor. Both routes end in Fetch,
 * which copies the row's columns into properties. For each row, Fetch also runs a second fetch of
 * a FuelImportLeadingZeroTransformationInfo, keyed by the row's TransformationTypeID. So loading
 * one transformation makes two procedure calls, and each call checks FuelManage on its own.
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
    public class FuelImportLayoutTransformationInfo : ReadOnlyBase<FuelImportLayoutTransformationInfo>
    {
        #region Properties

        /// <summary>
        /// The property is registered through a lambda so CSLA takes its name from the expression.
        /// The value lives in CSLA's field manager and is set only by LoadProperty in Fetch,
        /// because the type exposes no setters.
        /// </summary>
        private static readonly PropertyInfo<int> FuelImportLayoutTransformationIDProperty = RegisterProperty<int>((Expression<Func<FuelImportLayoutTransformationInfo, object>>)(c => c.FuelImportLayoutTransformationID));
        public int FuelImportLayoutTransformationID
        {
            get { return GetProperty(FuelImportLayoutTransformationIDProperty); }
        }

        private static readonly PropertyInfo<int> FuelImportLayoutIDProperty = RegisterProperty<int>((Expression<Func<FuelImportLayoutTransformationInfo, object>>)(c => c.FuelImportLayoutID));
        public int FuelImportLayoutID
        {
            get { return GetProperty(FuelImportLayoutIDProperty); }
        }

        private static readonly PropertyInfo<int> TransformationTypeIDProperty = RegisterProperty<int>((Expression<Func<FuelImportLayoutTransformationInfo, object>>)(c => c.TransformationTypeID));
        public int TransformationTypeID
        {
            get { return GetProperty(TransformationTypeIDProperty); }
        }

        /// <summary>
        /// This child object does not come from a column of the row; Fetch fills it from a separate
        /// fetch. If no leading-zero row exists, Fetch throws, so a loaded instance never keeps
        /// this property empty.
        /// </summary>
        private static readonly PropertyInfo<FuelImportLeadingZeroTransformationInfo> FuelImportLeadingZeroTransformationInfoProperty = RegisterProperty<FuelImportLeadingZeroTransformationInfo>((Expression<Func<FuelImportLayoutTransformationInfo, object>>)(c => c.FuelImportLeadingZeroTransformationInfo));
        public FuelImportLeadingZeroTransformationInfo FuelImportLeadingZeroTransformationInfo
        {
            get { return GetProperty(FuelImportLeadingZeroTransformationInfoProperty); }
        }
        
        private static readonly PropertyInfo<int> FieldIDProperty = RegisterProperty<int>((Expression<Func<FuelImportLayoutTransformationInfo, object>>)(c => c.FieldID));
        public int FieldID
        {
            get { return GetProperty(FieldIDProperty); }
        }

        private static readonly PropertyInfo<string> FieldDescProperty = RegisterProperty<string>((Expression<Func<FuelImportLayoutTransformationInfo, object>>)(c => c.FieldDesc));
        public string FieldDesc
        {
            get { return GetProperty(FieldDescProperty); }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Private so that instances come only from the data portal or from a reader row.
        /// </summary>
        private FuelImportLayoutTransformationInfo()
        { }
        /// <summary>
        /// Used when the caller already has a reader positioned on a row, as the list does for each
        /// row it reads. No permission check runs on this path.
        /// </summary>
        internal FuelImportLayoutTransformationInfo(SafeDataReader rdr)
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
        /// Only the middle criteria argument is set. DataPortal_Fetch turns each null argument into
        /// DBNull before calling the procedure.
        /// </summary>
        public static FuelImportLayoutTransformationInfo Get(int fuelImportTransformationLayoutID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLayoutTransformationInfo"));
            }
            return DataPortal.Fetch<FuelImportLayoutTransformationInfo>(new FuelImportTransformationCriteria(null, fuelImportTransformationLayoutID, null));
        }

        private void DataPortal_Fetch(FuelImportTransformationCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutTransformationGet"))
                {
                    // Each nullable criterion becomes either its value or DBNull, so the procedure
                    // receives all four parameters on every call. The transformation type
                    // parameter is always DBNull on this path.
                    if (criteria.FuelImportConfigurationID.HasValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria.FuelImportConfigurationID));
                    else
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", DBNull.Value));

                    if (criteria.FuelImportLayoutTransformationID.HasValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", criteria.FuelImportLayoutTransformationID));
                    else
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutTransformationID", DBNull.Value));

                    if (criteria.FuelImportLayoutID.HasValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", criteria.FuelImportLayoutID));
                    else
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportLayoutID", DBNull.Value));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransformationTypeID", DBNull.Value));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used, even if the filters match several rows. If
                        // no row comes back, a DataPortalException with the
                        // FuelImportConfigurationGet message is thrown instead of returning an
                        // empty object.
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
            // SafeDataReader yields 0 for a null int column and an empty string for a null string
            // column, so null values load as defaults rather than failing.
            LoadProperty(FuelImportLayoutTransformationIDProperty, dr.GetInt32("FuelImportLayoutTransformationID"));
            LoadProperty(FuelImportLayoutIDProperty, dr.GetInt32("FuelImportLayoutID"));
            LoadProperty(TransformationTypeIDProperty, dr.GetInt32("TransformationTypeID"));

            // This line must come after TransformationTypeID is loaded, because ReadProperty reads
            // that value back and passes it as the id to
            // FuelImportLeadingZeroTransformationInfo.Get. That call opens its own connection,
            // checks FuelManage, and throws if no leading-zero row has that id. One such row
            // therefore fails the whole fetch.
            LoadProperty(FuelImportLeadingZeroTransformationInfoProperty, FuelImportLeadingZeroTransformationInfo.Get(ReadProperty(TransformationTypeIDProperty)));

            LoadProperty(FieldIDProperty, dr.GetInt32("FieldID"));
            LoadProperty(FieldDescProperty, dr.GetString("FieldDesc"));
        }

        #endregion Data Access
    }
}

/*
 * Holds one fuel import record validation rule read from faster.FuelImportRecordValidationGet. The
 * rule has a starting position, a length, a value string, an operator id and description, an
 * ignore flag and audit fields. GetInfo sends the id through the data portal to DataPortal_Fetch,
 * which reads the first row and passes it to Fetch. FuelImportRecordValidationInfoList instead
 * builds each item from its own open reader through the internal constructor. This class reads
 * through NullableDataReader rather than SafeDataReader, and neither path runs a permission check.
 */
namespace FASTER.BusinessInfo.Fuel
{
    using System;
    using System.Data;
    using System.Linq.Expressions;
    using Csla;
    using FASTER.Application.Common;
    using FASTER.Application.Security;

    [Serializable]
    public class FuelImportRecordValidationInfo : ReadOnlyBase<FuelImportRecordValidationInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> FuelImportRecordValidationIDProperty = RegisterProperty<int>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.FuelImportRecordValidationID));
        public int FuelImportRecordValidationID
        {
            get { return GetProperty(FuelImportRecordValidationIDProperty); }
        }

        private static readonly PropertyInfo<int> FuelImportOperatorIDProperty = RegisterProperty<int>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.FuelImportOperatorID));
        public int FuelImportOperatorID
        {
            get { return GetProperty(FuelImportOperatorIDProperty); }
        }

        /// <summary>
        /// Loaded from the OperatorDesc column of the same row, next to the numeric
        /// FuelImportOperatorID.
        /// </summary>
        private static readonly PropertyInfo<string> OperatorDescProperty = 
            RegisterProperty<string>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.OperatorDesc));
        public string OperatorDesc
        {
            get { return GetProperty(OperatorDescProperty); }
        }

        private static readonly PropertyInfo<int> FuelImportConfigurationIDProperty = RegisterProperty<int>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.FuelImportConfigurationID));
        public int FuelImportConfigurationID
        {
            get { return GetProperty(FuelImportConfigurationIDProperty); }
        }

        /// <summary>
        /// StartingPosition and Length are loaded as plain integers. Nothing in this class checks
        /// that they are non-negative or fit within any record.
        /// </summary>
        private static readonly PropertyInfo<int> StartingPositionProperty = RegisterProperty<int>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.StartingPosition));
        public int StartingPosition
        {
            get { return GetProperty(StartingPositionProperty); }
        }

        private static readonly PropertyInfo<int> LengthProperty = RegisterProperty<int>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.Length));
        public int Length
        {
            get { return GetProperty(LengthProperty); }
        }

        private static readonly PropertyInfo<string> ValueProperty = RegisterProperty<string>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.Value));
        public string Value
        {
            get { return GetProperty(ValueProperty); }
        }

        /// <summary>
        /// Read with GetBoolean from the Ignore column. This class only exposes the flag and does
        /// not act on it.
        /// </summary>
        private static readonly PropertyInfo<bool> IgnoreProperty = RegisterProperty<bool>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.Ignore));
        public bool Ignore
        {
            get { return GetProperty(IgnoreProperty); }
        }

        /// <summary>
        /// The date is stored exactly as read. The getter applies Function.ToLocalTime on every
        /// access, as ModifiedDate does.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.CreatedDate));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.CreatedUserID));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.ModifiedDate));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>((Expression<Func<FuelImportRecordValidationInfo, object>>)(c => c.ModifiedUserID));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Private so that the data portal can create the instance before calling DataPortal_Fetch.
        /// </summary>
        private FuelImportRecordValidationInfo()
        { }
        private FuelImportRecordValidationInfo(int fieldImportRecordValidationID) 
        { }
        /// <summary>
        /// Builds the object from the reader's current row, as the list does for each row it reads.
        /// </summary>
        internal FuelImportRecordValidationInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion Constructors

        #region Factory Methods

        /// <summary>
        /// The id is passed as a bare int, which selects the DataPortal_Fetch(int) overload. This
        /// class has no permission method.
        /// </summary>
        public static FuelImportRecordValidationInfo GetInfo(int fieldImportRecordValidationID)
        {
            return DataPortal.Fetch<FuelImportRecordValidationInfo>(fieldImportRecordValidationID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportRecordValidationGet"))
                {
                    // This single-item path filters by validation id. The list calls the same
                    // procedure with the configuration id parameter instead.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportRecordValidationID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used. If no row comes back, a DataPortalException
                        // is thrown with the FuelImportValidationInfoGet message.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.FuelImportValidationInfoGet, this);
                    }
                }
            }
        }

        #endregion Factory Methods

        #region Data Access

        /// <summary>
        /// Each value is copied by column name, so renaming a column in the procedure's result set
        /// breaks this mapping.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(FuelImportRecordValidationIDProperty, dr.GetInt32("FuelImportRecordValidationID"));
            LoadProperty(FuelImportOperatorIDProperty, dr.GetInt32("FuelImportOperatorID"));
            LoadProperty(FuelImportConfigurationIDProperty, dr.GetInt32("FuelImportConfigurationID"));

            LoadProperty(StartingPositionProperty, dr.GetInt32("StartingPosition"));
            LoadProperty(LengthProperty, dr.GetInt32("Length"));
            LoadProperty(ValueProperty, dr.GetString("Value"));
            LoadProperty(OperatorDescProperty, dr.GetString("OperatorDesc"));
            LoadProperty(IgnoreProperty, dr.GetBoolean("Ignore"));

            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
        }

        #endregion Data Access
    }
}

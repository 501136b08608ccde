/*
 * Loads one fuel import validation record from the database as a read-only CSLA object. GetInfo
 * checks CanGetObject and then calls DataPortal.Fetch with the record ID. The data portal then
 * runs DataPortal_Fetch(int), which executes the stored procedure and passes the first row to
 * Fetch. Fetch copies each column into a registered property with LoadProperty.
 * FuelImportValidationInfoList fills its items through the internal reader constructor, which goes
 * straight to Fetch and does no query of its own.
 */
using System;
using System.Data;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// Every public property has only a getter, so values can be set only by LoadProperty inside
    /// Fetch. After loading, the object cannot be changed.
    /// </summary>
    [Serializable]
    public class FuelImportValidationInfo : ReadOnlyBase<FuelImportValidationInfo>
    {

        #region DataProperties

        /// <summary>
        /// Each property pairs a static PropertyInfo registration with a getter-only accessor. The
        /// first string is the field name CSLA keys the value under, and the second is its friendly
        /// display name.
        /// </summary>
        private static PropertyInfo<int> FuelImportValidationIDProperty = RegisterProperty<int>(typeof(FuelImportValidationInfo), new PropertyInfo<int>("FuelImportValidationID", "Fuel Import Validation ID"));
        public int FuelImportValidationID
        {
            get { return GetProperty<int>(FuelImportValidationIDProperty); }
        }

        private static PropertyInfo<int> FuelImportConfigurationIDProperty = RegisterProperty<int>(typeof(FuelImportValidationInfo), new PropertyInfo<int>("FuelImportConfigurationID", "Fuel Import Configuration ID"));
        public int FuelImportConfigurationID
        {
            get { return GetProperty<int>(FuelImportConfigurationIDProperty); }
        }
        private static PropertyInfo<int> FieldIDProperty = RegisterProperty<int>(typeof(FuelImportValidationInfo), new PropertyInfo<int>("FieldID", "Field ID"));
        public int FieldID
        {
            get { return GetProperty<int>(FieldIDProperty); }
        }

        private static PropertyInfo<string> ToValueProperty = RegisterProperty<string>(typeof(FuelImportValidationInfo), new PropertyInfo<string>("ToValue", "To Value"));
        public string ToValue
        {
            get { return GetProperty<string>(ToValueProperty); }
        }
        private static PropertyInfo<string> FromValueProperty = RegisterProperty<string>(typeof(FuelImportValidationInfo), new PropertyInfo<string>("FromValue", "From Value"));
        public string FromValue
        {
            get { return GetProperty<string>(FromValueProperty); }
        }
        private static PropertyInfo<bool> IsAcceptedProperty = RegisterProperty<bool>(typeof(FuelImportValidationInfo), new PropertyInfo<bool>("IsAccepted", "Is Accepted"));
        public bool IsAccepted
        {
            get { return GetProperty<bool>(IsAcceptedProperty); }
        }
        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(FuelImportValidationInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }
        /// <summary>
        /// These two are registered through a lambda, so CSLA takes the field name from the
        /// property itself rather than from a string literal.
        /// </summary>
        private static readonly PropertyInfo<int> FuelImportOperatorIDProperty = RegisterProperty<int>(c => c.FuelImportOperatorID);
        public int FuelImportOperatorID
        {
            get { return GetProperty<int>(FuelImportOperatorIDProperty); }
        }
        /// <summary>
        /// Filled from the result column "OperatorDesc", not from a column named after this
        /// property. Renaming either side requires the matching change in Fetch.
        /// </summary>
        private static readonly PropertyInfo<string> FuelImportOperatorDescProperty = RegisterProperty<string>(c => c.FuelImportOperatorDesc);
        public string FuelImportOperatorDesc
        {
            get { return GetProperty<string>(FuelImportOperatorDescProperty); }
        }
        /// <summary>
        /// The field keeps the value exactly as read from the CreatedDate column. The getter passes
        /// it through Function.ToLocalTime on every read, so callers never see the raw stored
        /// value.
        /// </summary>
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(FuelImportValidationInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// Read the same way as CreatedDate: the raw value is stored and Function.ToLocalTime is
        /// applied in the getter.
        /// </summary>
        private static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(FuelImportValidationInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(FuelImportValidationInfo), new PropertyInfo<int>("CreatedUserID", "Creatred By User ID"));
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }
        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(FuelImportValidationInfo), new PropertyInfo<int>("ModifiedUserID", "Modified By User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }
        #endregion
        #region Factory Methods


        /// <summary>
        /// Private so that callers must use GetInfo. The CSLA data portal creates the instance
        /// itself before it calls DataPortal_Fetch.
        /// </summary>
        private FuelImportValidationInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// Builds one item from the reader's current row for FuelImportValidationInfoList. It does
        /// not call Read, so the caller must already have positioned the reader on a row.
        /// </summary>
        internal FuelImportValidationInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Authorization hook consulted by GetInfo before any database work. As written, it returns
        /// true for every caller.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// If CanGetObject returns false, this throws SecurityException with the
        /// ObjectViewNotAllowed message formatted with the type name. Otherwise the data portal
        /// routes the int criteria to DataPortal_Fetch(int), because that is the overload whose
        /// parameter type matches.
        /// </summary>
        public static FuelImportValidationInfo GetInfo(int fuelImportValidationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(FuelImportValidationInfo).Name));

            return DataPortal.Fetch<FuelImportValidationInfo>(fuelImportValidationID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// The connection manager, command and reader are nested in using blocks. They are
        /// therefore disposed even when the not-found exception below is thrown.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationGet"))
                {
                    // Only the validation ID is sent. FuelImportValidationInfoList calls the same
                    // procedure with different parameters to get many rows.
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_FuelImportValidationID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used, and any further rows are ignored. If no row
                        // comes back, a DataPortalException is thrown instead of returning an
                        // empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.FuelImportValidationInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// The column names here must match the procedure's result set. LoadProperty writes each
        /// field directly, which is the only way to fill these getter-only properties.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(FuelImportValidationIDProperty, dr.GetInt32("FuelImportValidationID"));
            LoadProperty(FuelImportConfigurationIDProperty, dr.GetInt32("FuelImportConfigurationID"));
            LoadProperty(FieldIDProperty, dr.GetInt32("FieldID"));
            LoadProperty(FromValueProperty, dr.GetString("FromValue"));
            LoadProperty(ToValueProperty, dr.GetString("ToValue"));
            LoadProperty(IsAcceptedProperty, dr.GetBoolean("IsAccepted"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(FuelImportOperatorIDProperty, dr.GetInt32("FuelImportOperatorID"));
            LoadProperty(FuelImportOperatorDescProperty, dr.GetString("OperatorDesc"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
        }
        #endregion
    }
}

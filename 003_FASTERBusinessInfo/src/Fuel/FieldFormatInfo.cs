using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Security;
using System.Linq;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// Read-only description of one field in a fuel import format: where the field starts, how long
    /// it is, and what data type it holds. Loaded either singly through GetInfo or as rows of
    /// FieldFormatInfoList, which share the same Fetch column mapping.
    /// </summary>
    [Serializable]
    public class FieldFormatInfo : ReadOnlyBase<FieldFormatInfo>
    {
        #region Property

        #region FieldID

        /// <summary>
        /// Property information for the FieldID field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<int> FieldIDProperty = RegisterProperty<int>(typeof(FieldFormatInfo), new PropertyInfo<int>("FieldID", "Field ID"));

        /// <summary>
        /// Gets holds the FieldID for the FieldFormatInfo.
        /// </summary>
        /// <value>The FieldID.</value>
        public int FieldID
        {
            // Values are set only through LoadProperty in Fetch, so the getters have no setter
            // counterpart and the object cannot change after loading.
            get { return GetProperty<int>(FieldIDProperty); }
        }

        #endregion

        #region FieldDesc

        /// <summary>
        /// Property information for the FieldDesc field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<string> FieldDescProperty = RegisterProperty<string>(typeof(FieldFormatInfo), new PropertyInfo<string>("FieldDesc", "Field Description"));

        /// <summary>
        /// Gets holds the FieldDesc for the FieldFormatInfo.
        /// </summary>
        /// <value>The FieldDesc.</value>
        public string FieldDesc
        {
            get { return GetProperty<string>(FieldDescProperty); }
        }

        #endregion

        #region FieldFormat

        /// <summary>
        /// Property information for the FieldFormat field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<string> FieldFormatProperty = RegisterProperty<string>(typeof(FieldFormatInfo), new PropertyInfo<string>("FieldFormat", "Field Format"));

        /// <summary>
        /// Gets holds the FieldFormat for the FieldFormatInfo.
        /// </summary>
        /// <value>The FieldFormat.</value>
        public string FieldFormat
        {
            get { return GetProperty<string>(FieldFormatProperty); }
        }

        #endregion

        #region StartValue

        /// <summary>
        /// Property information for the StartValue field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<int> StartValueProperty = RegisterProperty<int>(typeof(FieldFormatInfo), new PropertyInfo<int>("StartValue", "Start Value"));

        /// <summary>
        /// Gets holds the StartValue for the FieldFormatInfo.
        /// </summary>
        /// <value>The StartValue.</value>
        public int StartValue
        {
            get { return GetProperty<int>(StartValueProperty); }
        }

        #endregion

        #region LengthValue

        /// <summary>
        /// Property information for the LengthValue field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<int?> LengthValueProperty = RegisterProperty<int?>(typeof(FieldFormatInfo), new PropertyInfo<int?>("LengthValue", "Length Value"));

        /// <summary>
        /// Gets holds the LengthValue for the FieldFormatInfo.
        /// </summary>
        /// <value>The LengthValue.</value>
        public int? LengthValue
        {
            // Nullable because Fetch reads LengthValue with GetNullableInt32; a null here means
            // the row carried no length, so callers must handle the missing case rather than
            // assume zero.
            get { return GetProperty<int?>(LengthValueProperty); }
        }

        #endregion

        #region FuelImportDataTypeID

        /// <summary>
        /// Property information for the FuelImportDataTypeID field. It contains property name and description information.
        /// </summary>
        private static readonly PropertyInfo<int> FuelImportDataTypeIDProperty = RegisterProperty<int>(c => c.FuelImportDataTypeID);

        /// <summary>
        /// Gets holds the FuelImportDataTypeID for the FieldFormatInfo.
        /// </summary>
        /// <value>The FuelImportDataTypeID.</value>
        public int FuelImportDataTypeID
        {
            get { return GetProperty<int>(FuelImportDataTypeIDProperty); }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldFormatInfo"/> class.
        /// </summary>
        private FieldFormatInfo()
        {
        }

        #endregion

        #region Internal Constructor

        /// <summary>
        /// Loads a <see cref="FieldFormatInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal FieldFormatInfo(NullableDataReader dr)
        {
            // Used by FieldFormatInfoList to build each child from the current reader row; the
            // reader must already be positioned on a row before this is called.
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Return true is data portal can create an existing object, otherwise returns false.
        /// </summary>
        /// <returns>true if it is object</returns>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException branches in the factory methods are never
            // taken as the code stands.
            return true;
        }

        /// <summary>
        /// Returns a <see cref="FieldFormatInfo"/> object, based on the given criteria.
        /// </summary>
        /// <returns>A <see cref="FieldFormatInfo"/> object filled with the data.</returns>
        public static FieldFormatInfo GetInfo(int configurationID, string fieldDesc)
        {
            // The check stays ahead of the portal call so that a future permission rule in
            // CanGetObject stops the fetch before any database work.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldFormatInfo"));

            // The criteria object routes the call to the private DataPortal_Fetch(Criteria)
            // overload; passing a different type would select a different fetch method or fail.
            return DataPortal.Fetch<FieldFormatInfo>(new Criteria(configurationID, fieldDesc));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="FieldFormatInfo"/> object, based on the given criteria.
        /// </summary>
        /// <param name="criteria">The criteria to use.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // The connection manager, command and reader are each disposed by their using blocks,
            // so an exception while reading still releases the connection.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldFormatGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationID", criteria.ConfigurationID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldDesc", criteria.FieldDesc));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is loaded; any further rows returned for the same
                        // configuration and description are ignored.
                        if (dr.Read())
                        {
                            // When no row matches, a DataPortalException is thrown instead of
                            // returning an empty object, so callers that may get no match should
                            // call FieldFormatExists first.
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.FieldFormatGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="FieldFormatInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Column names must match what Faster.FieldFormatGet returns; a renamed or missing
            // column makes the reader throw when this object is loaded.
            LoadProperty(FieldIDProperty, dr.GetInt32("FieldID"));
            LoadProperty(FieldDescProperty, dr.GetString("FieldDesc"));
            // FieldFormat is read as nullable, so FieldFormat can be null even though FieldDesc
            // cannot.
            LoadProperty(FieldFormatProperty, dr.GetNullableString("FieldFormat"));
            LoadProperty(StartValueProperty, dr.GetInt32("StartValue"));
            LoadProperty(LengthValueProperty, dr.GetNullableInt32("LengthValue"));
            LoadProperty(FuelImportDataTypeIDProperty, dr.GetInt32("FuelImportDataTypeID"));
        }

        #endregion
        #region WhetherFieldFormatExist

        /// <summary>
        /// Determines whether [field format exists] [the specified configuration ID].
        /// </summary>
        /// <param name="configurationID">The configuration ID.</param>
        /// <param name="fieldDesc">The field desc.</param>
        /// <returns>
        ///     <c>true</c> if [field format exists] [the specified configuration ID]; otherwise, <c>false</c>.
        /// </returns>
        public static bool FieldFormatExists(int configurationID, String fieldDesc)
        {
            // Runs the same stored procedure as GetInfo, but reads only a scalar, so it reports a
            // match without throwing when no row is found.
            return DataPortal.Execute<FieldFormatExistsCommand>(new FieldFormatExistsCommand(configurationID, fieldDesc)).IsExists;
        }


        #endregion

        #region criteria

        // Criteria class is private to ensure that we're limiting data portal calls to utilize the static Get factory methods
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// The configurationID for this <see cref="FieldFormatInfo"/> object.
            /// </summary>
            private readonly int _configurationID;
            /// <summary>
            /// Gets the configurationID.
            /// </summary>
            /// <value>The configurationID.</value>
            public int ConfigurationID
            {
                get
                {
                    return _configurationID;
                }
            }

            /// <summary>
            /// The field name for this <see cref="FieldFormatInfo"/> object.
            /// </summary>
            private readonly string _fieldDesc = string.Empty;
            /// <summary>
            /// Gets the field name.
            /// </summary>
            /// <value>The field name.</value>
            public string FieldDesc
            {
                get
                {
                    return _fieldDesc;
                }
            }

            /// <summary>
            /// No check is made on fieldDesc, so a null value is passed straight on to the stored
            /// procedure parameter.
            /// </summary>
            public Criteria(int configurationID, string fieldDesc)
            {
                _configurationID = configurationID;
                _fieldDesc = fieldDesc;
            }
        }
        #endregion

        /// <summary>
        /// <para>
        /// Represents a command that checks whether a field format exists for a configuration.
        /// Use the <see cref="DataPortal.Execute&lt;T&gt;"/> method from factory method to do execution.
        /// </para>
        /// </summary>
        [Serializable]
        private class FieldFormatExistsCommand : CommandBase<FieldFormatExistsCommand>
        {
            /// <summary>
            /// The ConfigurationID for this <see cref="FieldFormatInfo"/> object.
            /// </summary>
            private readonly int _configurationID;

            /// <summary>
            /// The FieldDesc for this <see cref="FieldFormatInfo"/> object.
            /// </summary>
            private readonly string _fieldDesc;

            /// <summary>
            /// Is the exist for this <see cref="FieldFormatInfo"/> object.
            /// </summary>
            /// <value>The IsExists.</value>
            private bool _isExists;

            /// <summary>
            /// Gets a value indicating whether the field format exists.
            /// </summary>
            /// <value><c>true</c> if the field format exists; otherwise, <c>false</c>.</value>
            public bool IsExists
            {
                get { return _isExists; }
            }

            public FieldFormatExistsCommand(int configurationID, string fieldDesc)
            {
                _configurationID = configurationID;
                _fieldDesc = fieldDesc;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldFormatGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationID", _configurationID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FieldDesc", _fieldDesc));

                        // ExecuteScalar returns null when the result set has no rows, so any
                        // returned row, even one whose first column holds DBNull, counts as
                        // existing.
                        _isExists = !Object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }
    }
}

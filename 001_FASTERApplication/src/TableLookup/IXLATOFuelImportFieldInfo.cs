using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOFuelImportField (read only object).<br />
    /// This is a generated base class of <see cref="IXLATOFuelImportFieldInfo"/> business object.
    /// </summary>
    [Serializable]
    public class IXLATOFuelImportFieldInfo : ReadOnlyBase<IXLATOFuelImportFieldInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="FieldID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> FieldIDProperty = RegisterProperty<int>(typeof(IXLATOFuelImportFieldInfo), new PropertyInfo<int>("FieldID", "Field ID"));
        /// <summary>
        /// Gets the Field ID.
        /// </summary>
        /// <value>The Field ID.</value>
        public int FieldID
        {
            // Read through CSLA's property machinery; the value is set only by Fetch.
            get { return GetProperty(FieldIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FieldDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> FieldDescProperty = RegisterProperty<string>(typeof(IXLATOFuelImportFieldInfo), new PropertyInfo<string>("FieldDesc", "Field Description"));
        /// <summary>
        /// Gets the Field Description.
        /// </summary>
        /// <value>The Field Description.</value>
        public string FieldDesc
        {
            // The description is also a lookup key, through the GetInfo(string) overload.
            get { return GetProperty(FieldDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(IXLATOFuelImportFieldInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            // Fetch does not load this property, so it keeps the default of false for every object
            // built here.
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsValidationApplicable"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsValidationApplicableProperty = RegisterProperty<bool>(c => c.IsValidationApplicable);
        /// <summary>
        /// Gets the Is validation applicable.
        /// </summary>
        /// <value><c>true</c> if is validation is applicable; otherwise, <c>false</c>.</value>
        public bool IsValidationApplicable
        {
            // Loaded from the IsValidationApplicable column with a non-nullable getter, so that
            // column must not be null.
            get { return GetProperty(IsValidationApplicableProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelImportDataTypeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> FuelImportDataTypeIDProperty = RegisterProperty<int>(c => c.FuelImportDataTypeID);
        /// <summary>
        /// Gets the Fuel Import Datatype ID.
        /// </summary>
        /// <value>The Fuel Import Datatype ID.</value>
        public int FuelImportDataTypeID
        {
            // The data type ID and its description are both taken from the same row as the field.
            get { return GetProperty(FuelImportDataTypeIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelImportDataTypeDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> FuelImportDataTypeDescProperty = RegisterProperty<string>(c => c.FuelImportDataTypeDesc);

        /// <summary>
        /// Gets the Fuel Import Datatype Description.
        /// </summary>
        /// <value>The Fuel Import Datatype Description.</value>
        public string FuelImportDataTypeDesc
        {
            // Filled from the DataTypeDesc column, not from a column with this property's name.
            get { return GetProperty(FuelImportDataTypeDescProperty); }
        }

        #endregion

        #region  Business Methods

        /// <summary>
        /// Returns the primary key for this object
        /// </summary>
        /// <returns>Value of the Id property.</returns>
        protected override object GetIdValue()
        {
            // Identity is the field ID, even when the object was fetched by description.
            return ReadProperty(FieldIDProperty);
        }

        #endregion

        #region ObjectAuthorizationRules

        /// <summary>
        /// Checks if the current user can get this object.
        /// </summary>
        /// <returns><c>true</c> if the user can get this object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always true, so neither GetInfo overload ever throws SecurityException while this
            // stays as it is.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Gets a single <see cref="IXLATOFuelImportFieldInfo"/>.
        /// </summary>
        /// <param name="fieldID">The Field ID.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOFuelImportFieldInfo"/>.</returns>
        public static IXLATOFuelImportFieldInfo GetInfo(int fieldID)
        {
            // The check runs before any database work, so a denied caller never opens a
            // connection.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOFuelImportFieldInfo"));

            // An int argument selects DataPortal_Fetch(int); no caching is applied to single
            // fetches.
            return DataPortal.Fetch<IXLATOFuelImportFieldInfo>(fieldID);
        }

        /// <summary>
        /// Factory method. Gets a single <see cref="IXLATOFuelImportFieldInfo"/>.
        /// </summary>
        /// <param name="fieldDesc">The Field Description.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOFuelImportFieldInfo"/>.</returns>
        public static IXLATOFuelImportFieldInfo GetInfo(string fieldDesc)
        {
            // Same check as the ID overload, so both lookups are allowed or denied together.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOFuelImportFieldInfo"));

            // A string argument selects DataPortal_Fetch(string), which filters by description
            // instead of ID.
            return DataPortal.Fetch<IXLATOFuelImportFieldInfo>(fieldDesc);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATOFuelImportFieldInfo"/> class.
        /// </summary>
        private IXLATOFuelImportFieldInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATOFuelImportFieldInfo"/> class from a data reader.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        internal IXLATOFuelImportFieldInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOFuelImportFieldInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The Field ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Connection and command are both disposed when the block ends, including when the
            // reader throws.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportFieldGet"))
            {
                // Only the ID parameter is sent; the description parameter is left for the
                // procedure's own default.
                cmd.Parameters.Add(cm.CreateParameter("@p_FieldID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is used; no matching row raises the FuelImportFieldGet
                    // message, which both lookups share.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.FuelImportFieldGet, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOFuelImportFieldInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The Field Description.</param>
        private void DataPortal_Fetch(string criteria)
        {
            // Same procedure as the ID lookup, told apart only by which parameter is supplied.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportFieldGet"))
            {
                // Only the description parameter is sent; how it is matched is decided by the
                // database.
                cmd.Parameters.Add(cm.CreateParameter("@p_FieldDesc", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // If several rows share the description, only the first returned is used; none
                    // is an error.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.FuelImportFieldGet, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOFuelImportFieldInfo"/> object from the data source.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        private void Fetch(NullableDataReader dr)
        {
            // The procedure must return FieldID, FieldDesc, IsValidationApplicable,
            // FuelImportDataTypeID and DataTypeDesc, all non-null, or the getter for the missing
            // one fails.
            LoadProperty(FieldIDProperty, dr.GetInt32("FieldID"));
            LoadProperty(FieldDescProperty, dr.GetString("FieldDesc"));
            LoadProperty(IsValidationApplicableProperty, dr.GetBoolean("IsValidationApplicable"));
            LoadProperty(FuelImportDataTypeIDProperty, dr.GetInt32("FuelImportDataTypeID"));
            // The column name DataTypeDesc differs from the property name; renaming either side
            // breaks the load.
            LoadProperty(FuelImportDataTypeDescProperty, dr.GetString("DataTypeDesc"));
        }
        #endregion
    }
}

using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Field
{
    /// <summary>
    /// Read only object that represents information about a field data type.
    /// </summary>
    [Serializable]
    public class FieldDataTypeInfo : ReadOnlyBase<FieldDataTypeInfo>
    {
        #region Business Methods

        /// <summary>
        /// The only property, so an item is identified by its DataType text alone.
        /// </summary>
        private static readonly PropertyInfo<string> DataTypeProperty = RegisterProperty<string>(typeof(FieldDataTypeInfo), new PropertyInfo<string>("DataType", "DataType"));
        /// <summary>
        /// Gets the DataType.
        /// </summary>
        public string DataType
        {
            get { return GetProperty(DataTypeProperty); }
        }

        #endregion

        #region Pseudo-Factory Methods

        #endregion

        #region Authorization Methods

        private static void AddObjectAuthorizationRules()
        {

        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so that instances come only from the reader constructor used by the list.
        /// </summary>
        private FieldDataTypeInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Builds the item from the reader's current row; there is no single-item fetch for this
        /// type.
        /// </summary>
        internal FieldDataTypeInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion


        /// <summary>
        /// Loads a <see cref="FieldDataTypeInfo"/> object from an existing 
        /// NullableDataReader
        /// </summary>
        /// <param name="rdr">The NullableDataReader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Expects a DataType column in the current row; its absence throws.
            LoadProperty(DataTypeProperty, rdr.GetString("DataType"));
        }

        #region IModel
        #endregion
    }
}

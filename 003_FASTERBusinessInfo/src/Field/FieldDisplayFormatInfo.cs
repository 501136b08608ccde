using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Field
{
    /// <summary>
    /// Read only object that represents information about a field display format.
    /// </summary>
    [Serializable]
    public class FieldDisplayFormatInfo : ReadOnlyBase<FieldDisplayFormatInfo>
    {
        #region Business Methods

        /// <summary>
        /// The only property, so an item is identified by its DisplayFormat text alone.
        /// </summary>
        private static readonly PropertyInfo<string> DisplayFormatProperty = RegisterProperty<string>(typeof(FieldDisplayFormatInfo), new PropertyInfo<string>("DisplayFormat", "DisplayFormat"));
        /// <summary>
        /// Gets the DisplayFormat.
        /// </summary>
        public string DisplayFormat
        {
            get { return GetProperty(DisplayFormatProperty); }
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
        private FieldDisplayFormatInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Builds the item from the reader's current row; there is no single-item fetch for this
        /// type.
        /// </summary>
        internal FieldDisplayFormatInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion


        /// <summary>
        /// Loads a <see cref="FieldDisplayFormatInfo"/> object from an existing 
        /// NullableDataReader
        /// </summary>
        /// <param name="rdr">The NullableDataReader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Expects a DisplayFormat column in the current row; its absence throws.
            LoadProperty(DisplayFormatProperty, rdr.GetString("DisplayFormat"));
        }

        #region IModel
        #endregion
    }
}

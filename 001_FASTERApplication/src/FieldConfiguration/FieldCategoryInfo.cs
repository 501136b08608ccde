/*
 * Read-only wrapper around one field category name, built from the current row of a data reader by
 * FieldCategoryInfoList.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Data;
using Csla.Data;

namespace FASTER.Application.FieldConfiguration
{
    [Serializable]
    public class FieldCategoryInfo : ReadOnlyBase<FieldCategoryInfo>
    {
        #region Properties
        /// <summary>
        /// Registered with the display name Field Category alongside the property name.
        /// </summary>
        private static readonly PropertyInfo<string> FieldCategoryProperty = RegisterProperty<string>(typeof(FieldCategoryInfo), new PropertyInfo<string>("FieldCategory", "Field Category"));
        public string FieldCategory
        {
            get
            {
                return GetProperty<string>(FieldCategoryProperty);
            }
        }
        #endregion

        #region Factory Methods
        private FieldCategoryInfo() { }
        #endregion

        #region Data Access
        /// <summary>
        /// Reads only the FieldCategory column of the reader's current row; the caller is
        /// responsible for positioning the reader.
        /// </summary>
        internal FieldCategoryInfo(NullableDataReader dr)
        {
            LoadProperty<string>(FieldCategoryProperty, dr.GetString("FieldCategory"));
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The category name serves as the object's id value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<string>(FieldCategoryProperty);
        }
        #endregion
    }
}

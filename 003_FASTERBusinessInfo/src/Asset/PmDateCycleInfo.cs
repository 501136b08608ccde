/*
 * Read-only item describing a preventive-maintenance date cycle for an asset, built only from a
 * NullableDataReader row by code in the same assembly. The internal constructor picks one of two
 * loads. The calendar load reads only the next date, PM code and description. The full load reads
 * those same three through FetchCommonFields, then the IDs, length, dates, asset number and
 * combined organization and department labels. Date getters return values through
 * Function.ToLocalTime rather than as stored.
 */
using System;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// PmDateCycleInfo BO
    /// </summary>
    [Serializable()]
    public class PmDateCycleInfo : ReadOnlyBase<PmDateCycleInfo>
    {
        #region Business Methods

        /// <summary>
        /// Also returned as the object's ID by GetIdValue; it stays 0 after a calendar load.
        /// </summary>
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(c => c.AssetPmID);
        public int AssetPmID { get { return GetProperty(AssetPmIDProperty); } }

        private static readonly PropertyInfo<int> DateCycleIDProperty = RegisterProperty<int>(c => c.DateCycleID);
        public int DateCycleID { get { return GetProperty(DateCycleIDProperty); } }

        private static readonly PropertyInfo<int> PmDateLengthProperty = RegisterProperty<int>(c => c.PmDateLength);
        public int PmDateLength { get { return GetProperty(PmDateLengthProperty); } }

        private static readonly PropertyInfo<DateTime?> PmDatePreviousDateProperty = RegisterProperty<DateTime?>(c => c.PmDatePreviousDate);
        /// <summary>
        /// Read with GetNullableDateTime and only in the full load, so the stored value can be
        /// null.
        /// </summary>
        public DateTime? PmDatePreviousDate { get { return Function.ToLocalTime(GetProperty(PmDatePreviousDateProperty)); } }

        private static readonly PropertyInfo<DateTime?> PmDateNextDateProperty = RegisterProperty<DateTime?>(c => c.PmDateNextDate);
        public DateTime? PmDateNextDate { get { return Function.ToLocalTime(GetProperty(PmDateNextDateProperty)); } }

        private static readonly PropertyInfo<DateTime > CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Non-nullable: after a calendar load it stays at DateTime's default, and that value is
        /// still passed through Function.ToLocalTime.
        /// </summary>
        public DateTime  CreatedDate { get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); } }

        private static readonly PropertyInfo<DateTime > ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime  ModifiedDate { get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); } }

        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(c => c.Pm);
        public string Pm
        {
            get { return GetProperty(PmProperty); }
        }

        private static readonly PropertyInfo<string> PmDescProperty = RegisterProperty<string>(c => c.PmDesc);
        public string PmDesc
        {
            get { return GetProperty(PmDescProperty); }
        }
        
        private static readonly PropertyInfo<string > DateCycleDescProperty = RegisterProperty<string>(c => c.DateCycleDesc);
        public string DateCycleDesc
        {
            get { return GetProperty(DateCycleDescProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// Not a column: Fetch builds it as the organization description followed by its code in
        /// square brackets.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentExProperty = RegisterProperty<string>(c => c.DepartmentEx);
        public string DepartmentEx
        {
            get { return GetProperty(DepartmentExProperty); }
        }

        private PmDateCycleInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// isCalendar true loads only the three common fields, leaving every other property at its
        /// default (0, null or DateTime's default); false runs the full Fetch.
        /// </summary>
        internal PmDateCycleInfo(NullableDataReader dr , bool isCalendar )
        {
            if (isCalendar)
            {
                FetchCommonFields(dr);
            }
            else
            {
                Fetch(dr);
            }
        }

        /// <summary>
        /// Returns AssetPmID as the object's ID value; after a calendar load every item returns 0.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetPmIDProperty);
        }

        #endregion

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return (true);
        }

        #region Data Access

        /// <summary>
        /// Fetch
        /// </summary>
        /// <param name="dr">reader</param>
        private void Fetch(NullableDataReader dr)
        {
            // The common fields are loaded first, so both load paths read the next date, Pm and
            // PmDesc from the same columns.
            FetchCommonFields(dr);

            LoadProperty(AssetPmIDProperty, dr.GetInt32("AssetPmID"));
            LoadProperty(DateCycleIDProperty, dr.GetInt32("DateCycleID"));
            LoadProperty(PmDateLengthProperty, dr.GetInt32("PmDateLength"));
            // Read with GetNullableDateTime, so a missing previous date stays null, while
            // CreatedDate and ModifiedDate use GetDateTime.
            LoadProperty(PmDatePreviousDateProperty, dr.GetNullableDateTime("PmDatePreviousDate"));

            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate")); 
            
            LoadProperty(DateCycleDescProperty, dr.GetString("DateCycleDesc"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            // Display label in the form "description [code]". For example, DepartmentDesc "Fleet"
            // and Department "F01" give "Fleet [F01]".
            LoadProperty(DepartmentExProperty, string.Format("{0} [{1}]", dr.GetString("DepartmentDesc"), dr.GetString("Department")));
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", dr.GetString("OrganizationDesc"), dr.GetString("Organization")));

        }

        private void FetchCommonFields(NullableDataReader dr)
        {
            LoadProperty(PmDateNextDateProperty, dr.GetNullableDateTime("PmDateNextDate"));
            LoadProperty(PmProperty, dr.GetString("Pm"));
            LoadProperty(PmDescProperty, dr.GetString("PmDesc"));
        }

        #endregion
    }
}

/*
 * Holds one value row of a repair relation as a read-only CSLA object, covering asset, make/model
 * and class columns. It can be loaded in two ways. The single-argument constructor reads every
 * column. The two-argument constructor reads only the columns that belong to the RelationBy kind
 * given by relationByID. RepairRelationValueInfoList picks the constructor according to which
 * factory overload was called. Properties that a load does not set keep their registered defaults.
 * OrganizationDescEx is built from the organization description and the asset organization code,
 * not read as a single column.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairRelationValue.
    /// </summary>
    [Serializable()]
    public class RepairRelationValueInfo : ReadOnlyBase<RepairRelationValueInfo>
    {
        #region Business Methods
        /// <summary>
        /// Most getters here use ReadProperty, which skips CSLA's authorization check.
        /// AssetOrganization and OrganizationDescEx use GetProperty, which performs that check.
        /// </summary>
        private static readonly PropertyInfo<int> RepairRelationValueIDProperty = RegisterProperty<int>(c => c.RepairRelationValueID);
        public int RepairRelationValueID
        {
            get { return ReadProperty(RepairRelationValueIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairRelationIDProperty = RegisterProperty<int>(c => c.RepairRelationID);
        public int RepairRelationID
        {
            get { return ReadProperty(RepairRelationIDProperty); }
        }

        /// <summary>
        /// The asset, year, make and model IDs are nullable, so a row without one can be stored as
        /// null instead of zero.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
        public int? AssetID
        {
            get { return ReadProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return ReadProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        /// <summary>
        /// OrganizationDescEx has no column of its own. Both Fetch overloads build it with the
        /// format "{0} [{1}]".
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationDescExProperty = RegisterProperty<string>(c => c.OrganizationDescEx);
        public string OrganizationDescEx
        {
            get { return GetProperty(OrganizationDescExProperty); }
        }

        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
        public string Class
        {
            get { return ReadProperty(ClassProperty); }
        }

        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(c => c.ClassDesc);
        public string ClassDesc
        {
            get { return ReadProperty(ClassDescProperty); }
        }

        private static readonly PropertyInfo<short?> YearProperty = RegisterProperty<short?>(c => c.Year);
        public short? Year
        {
            get { return ReadProperty(YearProperty); }
        }

        private static readonly PropertyInfo<int?> MakeIDProperty = RegisterProperty<int?>(c => c.MakeID);
        public int? MakeID
        {
            get { return ReadProperty(MakeIDProperty); }
        }

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        public string Make
        {
            get { return ReadProperty(MakeProperty); }
        }

        private static readonly PropertyInfo<int?> ModelIDProperty = RegisterProperty<int?>(c => c.ModelID);
        public int? ModelID
        {
            get { return ReadProperty(ModelIDProperty); }
        }

        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
        public string Model
        {
            get { return ReadProperty(ModelProperty); }
        }

        #endregion Business Methods

        #region Constructor

        private RepairRelationValueInfo() { /* Request use of factory method. */ }

        /// <summary>
        /// The single-argument constructor reads every column, for lists fetched without a relation
        /// kind.
        /// </summary>
        internal RepairRelationValueInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// relationByID decides which column group is read. The caller must pass the same value
        /// that was sent to the stored procedure.
        /// </summary>
        internal RepairRelationValueInfo(NullableDataReader dr, int relationByID)
        {
            Fetch(dr, relationByID);
        }

        #endregion

        #region Overrides

        protected override object GetIdValue()
        {
            // The identity is the value ID alone, returned as a boxed int.
            return ReadProperty(RepairRelationValueIDProperty);
        }

        #endregion

        #region Data Access
        /// <summary>
        /// Both IDs are read for every row. Only the columns of the chosen kind are read after
        /// them, so a result set may leave out the columns of the other kinds.
        /// </summary>
        private void Fetch(NullableDataReader dr, int relationByID)
        {
            LoadProperty(RepairRelationValueIDProperty, dr.GetInt32("RepairRelationValueID"));
            LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));

            // Enum.Parse on a numeric string gives the enum value with that number even if the
            // number is not defined. For such a number no case matches, and only the two IDs are
            // loaded.
            switch ((RelationBy)Enum.Parse(typeof(RelationBy), relationByID.ToString()))
            {
                case RelationBy.Asset:
                    LoadProperty(AssetIDProperty, dr.GetNullableInt32("AssetID"));
                    LoadProperty(AssetNumberProperty, dr.GetNullableString("AssetNumber"));
                    LoadProperty(AssetOrganizationProperty, dr.GetNullableString("AssetOrganization"));
                    // The description and the code are joined as "desc [code]", so "North Depot"
                    // and "ND01" give "North Depot [ND01]". In this overload the join always
                    // happens, and string.Format writes null arguments as empty text.
                    LoadProperty(OrganizationDescExProperty, string.Format("{0} [{1}]", dr.GetNullableString("OrganizationDesc"), dr.GetNullableString("AssetOrganization")));
                    LoadProperty(ClassProperty, dr.GetNullableString("Class"));
                    LoadProperty(YearProperty, dr.GetNullableInt16("Year"));
                    LoadProperty(MakeProperty, dr.GetNullableString("Make"));
                    LoadProperty(ModelProperty, dr.GetNullableString("Model"));
                    break;

                // The make/model kind loads the year together with both make and model IDs and
                // names. The asset kind loads only the names.
                case RelationBy.MakeModel:
                    LoadProperty(YearProperty, dr.GetNullableInt16("Year"));
                    LoadProperty(MakeIDProperty, dr.GetNullableInt32("MakeID"));
                    LoadProperty(MakeProperty, dr.GetNullableString("Make"));
                    LoadProperty(ModelIDProperty, dr.GetNullableInt32("ModelID"));
                    LoadProperty(ModelProperty, dr.GetNullableString("Model"));
                    break;

                // The class kind loads only the class code and its description.
                case RelationBy.Class:
                    LoadProperty(ClassProperty, dr.GetNullableString("Class"));
                    LoadProperty(ClassDescProperty, dr.GetNullableString("ClassDesc"));
                    break;

            }

        }

        /// <summary>
        /// Reads the full column set, so the result must contain every column named here.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(RepairRelationValueIDProperty, dr.GetInt32("RepairRelationValueID"));
            LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
            LoadProperty(AssetIDProperty, dr.GetNullableInt32("AssetID"));
            LoadProperty(AssetNumberProperty, dr.GetNullableString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, dr.GetNullableString("AssetOrganization"));
            // Here OrganizationDescEx is built only when the asset organization is non-empty.
            // Otherwise it keeps its default instead of becoming " []".
            if (!string.IsNullOrEmpty(ReadProperty(AssetOrganizationProperty)))
            {
                LoadProperty(OrganizationDescExProperty, string.Format("{0} [{1}]", dr.GetNullableString("OrganizationDesc"), ReadProperty(AssetOrganizationProperty)));
            }
            LoadProperty(ClassProperty, dr.GetNullableString("Class"));
            LoadProperty(ClassDescProperty, dr.GetNullableString("ClassDesc"));
            LoadProperty(YearProperty, dr.GetNullableInt16("Year"));
            LoadProperty(MakeIDProperty, dr.GetNullableInt32("MakeID"));
            LoadProperty(MakeProperty, dr.GetNullableString("Make"));
            LoadProperty(ModelIDProperty, dr.GetNullableInt32("ModelID"));
            LoadProperty(ModelProperty, dr.GetNullableString("Model"));
        }

        #endregion Data Access
    }
}

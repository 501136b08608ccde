/*
 * Holds one read-only row describing something a part list is associated with: an asset, a class,
 * or a year, make and model. Instances are built only from a data reader row through the internal
 * constructors. The one-argument path reads every column of a full relation row. The path taking a
 * RelationBy reads only the columns belonging to that relation kind. A few display strings are
 * derived while loading, in "text [text]" form, and nothing changes after construction.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using Csla.Validation;
using FASTER.Application.Common;



namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// PartListRelationInfo class.
    /// </summary>
    [Serializable()]
    public class PartListRelationInfo : ReadOnlyBase<PartListRelationInfo>
    {
        #region Business Methods

        /// <summary>
        /// Non-nullable and read with GetInt32 in the full-row fetch; the RelationBy fetch never
        /// loads it, so those items keep the int default of 0.
        /// </summary>
        private static readonly PropertyInfo<int> PartListIDProperty = RegisterProperty<int>(c => c.PartListID);
        /// <summary>
        /// Gets the PartListID.
        /// </summary>
        /// <value>The PartListID.</value>
        public int PartListID
        {
            get { return GetProperty(PartListIDProperty); }
        }

        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
        /// <summary>
        /// Gets the AssetID.
        /// </summary>
        /// <value>The AssetID.</value>
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<int?> PartListAssetDetailIDProperty = RegisterProperty<int?>(c => c.PartListAssetDetailID);
        /// <summary>
        /// Gets the PartListAssetDetailID.
        /// </summary>
        /// <value>The PartListAssetDetailID.</value>
        public int? PartListAssetDetailID
        {
            get { return GetProperty(PartListAssetDetailIDProperty); }
        }

        private static readonly PropertyInfo<int?> ClassIDProperty = RegisterProperty<int?>(c => c.ClassID);
        /// <summary>
        /// Gets the ClassID.
        /// </summary>
        /// <value>The ClassID.</value>
        public int? ClassID
        {
            get { return GetProperty(ClassIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// Gets the AssetNumber.
        /// </summary>
        /// <value>The AssetNumber.</value>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        /// <summary>
        /// Gets the Organization.
        /// </summary>
        /// <value>The Organization.</value>
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
        /// <summary>
        /// Gets the OrganizationDesc.
        /// </summary>
        /// <value>The OrganizationDesc.</value>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        /// <summary>
        /// Derived, not read from the reader: it is set only when Organization is non-empty,
        /// otherwise it keeps the property default.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationDescExProperty = RegisterProperty<string>(c => c.OrganizationDescEx);
        /// <summary>
        /// Gets the OrganizationDescEx.
        /// </summary>
        /// <value>The OrganizationDescEx.</value>
        public string OrganizationDescEx
        {
            get { return GetProperty(OrganizationDescExProperty); }
        }

        /// <summary>
        /// Read as a 16-bit value, so the reader's Year column has to be readable through
        /// GetNullableInt16.
        /// </summary>
        private static readonly PropertyInfo<short?> YearProperty = RegisterProperty<short?>(c => c.Year);
        /// <summary>
        /// Gets the Year.
        /// </summary>
        /// <value>The Year.</value>
        public short? Year
        {
            get { return GetProperty(YearProperty); }
        }

        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
        /// <summary>
        /// Gets the Class.
        /// </summary>
        /// <value>The Class.</value>
        public string Class
        {
            get { return GetProperty(ClassProperty); }
        }

        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(c => c.ClassDesc);
        /// <summary>
        /// Gets the ClassDesc.
        /// </summary>
        /// <value>The ClassDesc.</value>
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
        }

        /// <summary>
        /// Derived with the code first and the description in brackets, which is the reverse order
        /// of OrganizationDescEx; Class "A1" with ClassDesc "Truck" gives "A1 [Truck]".
        /// </summary>
        private static readonly PropertyInfo<string> ClassDescExProperty = RegisterProperty<string>(c => c.ClassDescEx);
        /// <summary>
        /// Gets the ClassDescEx.
        /// </summary>
        /// <value>The ClassDescEx.</value>
        public string ClassDescEx
        {
            get { return GetProperty(ClassDescExProperty); }
        }

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        /// <summary>
        /// Gets the Make.
        /// </summary>
        /// <value>The Make.</value>
        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
        /// <summary>
        /// Gets the Model.
        /// </summary>
        /// <value>The Model.</value>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        private static readonly PropertyInfo<string> EngineProperty = RegisterProperty<string>(c => c.Engine);
        /// <summary>
        /// Gets the Engine.
        /// </summary>
        /// <value>The Engine.</value>
        public string Engine
        {
            get { return GetProperty(EngineProperty); }
        }

        /// <summary>
        /// MakeID and ModelID are loaded only by the YearMakeModel branch of the RelationBy fetch;
        /// the full-row fetch never sets them.
        /// </summary>
        private static readonly PropertyInfo<int?> MakeIDProperty = RegisterProperty<int?>(c => c.MakeID);
        /// <summary>
        /// Gets the MakeID.
        /// </summary>
        /// <value>The MakeID.</value>
        public int? MakeID
        {
            get { return GetProperty(MakeIDProperty); }
        }

        private static readonly PropertyInfo<int?> ModelIDProperty = RegisterProperty<int?>(c => c.ModelID);
        /// <summary>
        /// Gets the ModelID.
        /// </summary>
        /// <value>The ModelID.</value>
        public int? ModelID
        {
            get { return GetProperty(ModelIDProperty); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Kept private so instances come only from the internal constructors below, which the list
        /// class calls while reading rows.
        /// </summary>
        private PartListRelationInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Used by PartListRelationInfoList for rows from Inventory.PartListRelationGet, which
        /// carry every relation column.
        /// </summary>
        internal PartListRelationInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Used by PartListRelationInfoList for rows from the association procedures chosen by
        /// RelationBy, which are read with fewer columns.
        /// </summary>
        internal PartListRelationInfo(NullableDataReader rdr, RelationBy relationBy)
        {
            Fetch(rdr, relationBy);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="PartListRelationInfo"/> object from the data source.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {

            LoadProperty(PartListIDProperty, rdr.GetInt32("PartListID"));
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(PartListAssetDetailIDProperty, rdr.GetNullableInt32("PartListAssetDetailID"));
            LoadProperty(ClassIDProperty, rdr.GetNullableInt32("ClassID"));
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            LoadProperty(OrganizationProperty, rdr.GetNullableString("Organization"));
            LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
            // The guard tests the code, Organization, not the description: Organization "ORG1"
            // with OrganizationDesc "North Depot" gives "North Depot [ORG1]". An empty code leaves
            // OrganizationDescEx unset even when a description exists.
            if (!string.IsNullOrEmpty(ReadProperty(OrganizationProperty)))
            {
                LoadProperty(OrganizationDescExProperty, String.Format("{0} [{1}]", this.ReadProperty(OrganizationDescProperty), this.ReadProperty(OrganizationProperty)));
            }
            LoadProperty(YearProperty, rdr.GetNullableInt16("Year"));
            LoadProperty(ClassProperty, rdr.GetNullableString("Class"));
            LoadProperty(ClassDescProperty, rdr.GetNullableString("ClassDesc"));
            // Unlike the organization case, this guard tests the description. A class code with an
            // empty ClassDesc therefore produces no ClassDescEx.
            if (!string.IsNullOrEmpty(ReadProperty(ClassDescProperty)))
            {
                LoadProperty(ClassDescExProperty, String.Format("{0} [{1}]", this.ReadProperty(ClassProperty), this.ReadProperty(ClassDescProperty)));
            }
            LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
            LoadProperty(ModelProperty, rdr.GetNullableString("Model"));
            LoadProperty(EngineProperty, rdr.GetNullableString("Engine"));
        }

        /// <summary>
        /// Loads only the columns of the given relation kind and leaves every other property at its
        /// default. A RelationBy value other than Class or YearMakeModel matches no case, so
        /// nothing is loaded at all.
        /// </summary>
        private void Fetch(NullableDataReader rdr, RelationBy relationBy)
        {
            switch (relationBy)
            {
                case RelationBy.Class:
                    LoadProperty(ClassIDProperty, rdr.GetNullableInt32("ClassID"));
                    LoadProperty(ClassProperty, rdr.GetNullableString("Class"));
                    LoadProperty(ClassDescProperty, rdr.GetNullableString("ClassDesc"));
                    // Same guard and format as the full-row fetch, so ClassDescEx reads the same
                    // whichever constructor built the item.
                    if (!string.IsNullOrEmpty(this.ReadProperty(ClassDescProperty)))
                    {
                        LoadProperty(ClassDescExProperty, String.Format("{0} [{1}]", ReadProperty(ClassProperty), ReadProperty(ClassDescProperty)));
                    }
                    break;
                // Year is not read on this path, only the make and model IDs and names; asset and
                // organization fields stay unset.
                case RelationBy.YearMakeModel:
                    LoadProperty(MakeIDProperty, rdr.GetNullableInt32("MakeID"));
                    LoadProperty(ModelIDProperty, rdr.GetNullableInt32("ModelID"));
                    LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
                    LoadProperty(ModelProperty, rdr.GetNullableString("Model"));
                    break;
            }
        }
        #endregion
    }
}

/*
 * Holds one read-only row describing an asset link: parent and child asset IDs plus the child's
 * number, organization, make, model, class, link status, capitalized cost and year. Every field is
 * nullable, and instances can only be built through the internal constructor from a reader already
 * positioned on a row. The constructor calls Fetch, which copies each column into a registered
 * CSLA property; the public getters then read those values back. The object has no data-portal
 * fetch of its own, so whatever code owns the reader decides which rows become instances.
 */
using System;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Derives from CSLA ReadOnlyBase, so no property has a setter. Values enter only through
    /// LoadProperty inside Fetch, and callers see them only through the GetProperty-backed getters.
    /// </summary>
    [Serializable()]
    public class AssetParentChildFamilyInfo : ReadOnlyBase<AssetParentChildFamilyInfo>
    {
        #region Static Fields

        /// <summary>
        /// Each static PropertyInfo is registered once against this type. The column name read in
        /// Fetch matches the registered property name, so adding a field needs three pieces: a
        /// registration, a getter and a LoadProperty line.
        /// </summary>
        private static readonly PropertyInfo<int?> ParentAssetIDProperty =
            RegisterProperty<int?>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<int?>("ParentAssetID", "Parent Asset ID"));

        private static readonly PropertyInfo<int?> ChildAssetIDProperty =
            RegisterProperty<int?>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<int?>("ChildAssetID", "Child Asset ID"));

        private static readonly PropertyInfo<string> AssetNumberProperty =
            RegisterProperty<string>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));

        private static readonly PropertyInfo<string> AssetOrganizationProperty =
            RegisterProperty<string>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));

        private static readonly PropertyInfo<string> OrganizationDescProperty =
            RegisterProperty<string>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));

        private static readonly PropertyInfo<int?> MakeIDProperty =
            RegisterProperty<int?>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<int?>("MakeID", "Make ID"));

        private static readonly PropertyInfo<string> MakeProperty =
            RegisterProperty<string>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<string>("Make", "Make"));

        private static readonly PropertyInfo<int?> ModelIDProperty =
            RegisterProperty<int?>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<int?>("ModelID", "Model ID"));

        private static readonly PropertyInfo<string> ModelProperty =
            RegisterProperty<string>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<string>("Model", "Model"));

        private static readonly PropertyInfo<string> ClassProperty =
            RegisterProperty<string>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<string>("Class", "Class"));

        private static readonly PropertyInfo<string> ClassDescProperty =
            RegisterProperty<string>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));

        private static readonly PropertyInfo<int?> LinkStatusIDProperty =
            RegisterProperty<int?>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<int?>("LinkStatusID", "Link Status ID"));

        private static readonly PropertyInfo<string> LinkStatusProperty =
            RegisterProperty<string>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<string>("LinkStatus", "Link Status"));

        private static readonly PropertyInfo<decimal?> AcquireCapitalizedCostProperty =
            RegisterProperty<decimal?>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<decimal?>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));

        /// <summary>
        /// Year is a short? here, so Fetch must read it with GetNullableInt16. Reading it as a
        /// 32-bit value would not match the registered type.
        /// </summary>
        private static readonly PropertyInfo<short?> YearProperty =
            RegisterProperty<short?>(typeof(AssetParentChildFamilyInfo), new PropertyInfo<short?>("Year", "Year"));
        #endregion
        #region Public Properties

        /// <summary>
        /// Every getter goes through GetProperty, which lets CSLA apply any property-level read
        /// rules registered for the type before it returns the stored value.
        /// </summary>
        public int? ParentAssetID
        {
            get { return GetProperty(ParentAssetIDProperty); }
        }

        public int? ChildAssetID
        {
            get { return GetProperty(ChildAssetIDProperty); }
        }

        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        public int? MakeID
        {
            get { return GetProperty(MakeIDProperty); }
        }

        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        public int? ModelID
        {
            get { return GetProperty(ModelIDProperty); }
        }

        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        public string Class
        {
            get { return GetProperty(ClassProperty); }
        }

        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
        }

        public int? LinkStatusID
        {
            get { return GetProperty(LinkStatusIDProperty); }
        }

        public string LinkStatus
        {
            get { return GetProperty(LinkStatusProperty); }
        }

        public decimal? AcquireCapitalizedCost
        {
            get { return GetProperty(AcquireCapitalizedCostProperty); }
        }

        public short? Year
        {
            get { return GetProperty(YearProperty); }
        }

        #endregion
        #region Constructors & Factory Methods
        /// <summary>
        /// The parameterless private constructor is kept so CSLA and its serializer can create an
        /// instance. It loads nothing, so every property stays at its default until Fetch runs.
        /// </summary>
        private AssetParentChildFamilyInfo() { }

        /// <summary>
        /// Reads only the reader's current row; it never calls Read or moves the cursor. The caller
        /// must advance the reader to a valid row first and create one instance per row.
        /// </summary>
        internal AssetParentChildFamilyInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        #region Overrides
        /// <summary>
        /// The object's identity is the child asset ID. That value is nullable here, so a row with
        /// a NULL ChildAssetID yields a null id.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ChildAssetIDProperty);
        }
        #endregion
        #region Data Access

        /// <summary>
        /// Uses LoadProperty rather than setters, which stores the values without running read-only
        /// checks or rules. Every column goes through a GetNullable* call, so a NULL in any column
        /// becomes null in the matching property instead of needing a value.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Value properties
            LoadProperty(ParentAssetIDProperty, rdr.GetNullableInt32("ParentAssetID"));
            LoadProperty(ChildAssetIDProperty, rdr.GetNullableInt32("ChildAssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetNullableString("AssetOrganization"));
            LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));

            LoadProperty(MakeIDProperty, rdr.GetNullableInt32("MakeID"));
            LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
            LoadProperty(ModelIDProperty, rdr.GetNullableInt32("ModelID"));
            LoadProperty(ModelProperty, rdr.GetNullableString("Model"));

            LoadProperty(ClassProperty, rdr.GetNullableString("Class"));
            LoadProperty(ClassDescProperty, rdr.GetNullableString("ClassDesc"));
            LoadProperty(LinkStatusIDProperty, rdr.GetNullableInt32("LinkStatusID"));
            LoadProperty(LinkStatusProperty, rdr.GetNullableString("LinkStatus"));

            // The cost is read as decimal? and the year as a 16-bit value, matching the types
            // registered above.
            LoadProperty(AcquireCapitalizedCostProperty, rdr.GetNullableDecimal("AcquireCapitalizedCost"));
            LoadProperty(YearProperty, rdr.GetNullableInt16("Year"));
        }
        #endregion
    }
}

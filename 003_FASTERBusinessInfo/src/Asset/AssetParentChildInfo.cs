/*
 * Loads a single read-only snapshot of an asset's parent/child link through the CSLA data portal,
 * keyed by an asset ID. GetInfo hands the ID to DataPortal.Fetch, which runs DataPortal_Fetch.
 * That method calls the faster.AssetParentChildGet stored procedure and copies the first returned
 * row into the registered properties through Fetch. The internal constructor reuses the same
 * Fetch, so AssetParentChildInfoList can build one instance per row of its own reader. Unlike the
 * family variant, several fields here are non-nullable and are read with plain getters.
 */
using System;
using System.Security;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetParentChildInfo : ReadOnlyBase<AssetParentChildInfo>
    {
        #region Static MemberFields
        /// <summary>
        /// AssetID, ChildAssetID, Year, MakeID and ModelID are registered as non-nullable value
        /// types. Fetch reads them with GetInt32 or GetInt16, so those columns must carry values.
        /// ParentAssetID, LinkStatusID and the cost are nullable.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(typeof(AssetParentChildInfo), new PropertyInfo<int>("AssetID", "Asset ID"));

        private static readonly PropertyInfo<int?> ParentAssetIDProperty =
            RegisterProperty<int?>(typeof(AssetParentChildInfo), new PropertyInfo<int?>("ParentAssetID", "Parent Asset ID"));
        private static readonly PropertyInfo<int> ChildAssetIDProperty =
            RegisterProperty<int>(typeof(AssetParentChildInfo), new PropertyInfo<int>("ChildAssetID", "Child Asset ID"));
        private static readonly PropertyInfo<string> AssetNumberProperty =
            RegisterProperty<string>(typeof(AssetParentChildInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        private static readonly PropertyInfo<string> AssetOrganizationProperty =
            RegisterProperty<string>(typeof(AssetParentChildInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        private static readonly PropertyInfo<string> OrganizationDescProperty =
            RegisterProperty<string>(typeof(AssetParentChildInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        /// <summary>
        /// Year is a non-nullable short, matching the GetInt16 read in Fetch.
        /// </summary>
        private static readonly PropertyInfo<short> YearProperty =
            RegisterProperty<short>(typeof(AssetParentChildInfo), new PropertyInfo<short>("Year", "Year"));
        private static readonly PropertyInfo<int> MakeIDProperty =
            RegisterProperty<int>(typeof(AssetParentChildInfo), new PropertyInfo<int>("MakeID", "Make ID"));
        private static readonly PropertyInfo<string> MakeProperty =
            RegisterProperty<string>(typeof(AssetParentChildInfo), new PropertyInfo<string>("Make", "Make"));
        private static readonly PropertyInfo<int> ModelIDProperty =
            RegisterProperty<int>(typeof(AssetParentChildInfo), new PropertyInfo<int>("ModelID", "Model ID"));
        private static readonly PropertyInfo<string> ModelProperty =
            RegisterProperty<string>(typeof(AssetParentChildInfo), new PropertyInfo<string>("Model", "Model"));
        private static readonly PropertyInfo<string> ClassProperty =
            RegisterProperty<string>(typeof(AssetParentChildInfo), new PropertyInfo<string>("Class", "Class"));
        private static readonly PropertyInfo<string> ClassDescProperty =
            RegisterProperty<string>(typeof(AssetParentChildInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
        private static readonly PropertyInfo<int?> LinkStatusIDProperty =
            RegisterProperty<int?>(typeof(AssetParentChildInfo), new PropertyInfo<int?>("LinkStatusID", "Link Status ID"));
        private static readonly PropertyInfo<string> LinkStatusProperty =
            RegisterProperty<string>(typeof(AssetParentChildInfo), new PropertyInfo<string>("LinkStatus", "Link Status"));
        private static readonly PropertyInfo<decimal?> AcquireCapitalizedCostProperty =
            RegisterProperty<decimal?>(typeof(AssetParentChildInfo), new PropertyInfo<decimal?>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));

        #endregion
        #region Properties
        /// <summary>
        /// Getters only return loaded values through GetProperty; nothing on this type can change
        /// them after Fetch.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        public int? ParentAssetID
        {
            get { return GetProperty(ParentAssetIDProperty); }
        }

        public int ChildAssetID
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

        public short Year
        {
            get { return GetProperty(YearProperty); }
        }

        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
        }

        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        public int ModelID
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
        #endregion
        #region Constructors & Factory Methods
        /// <summary>
        /// The private constructor lets DataPortal.Fetch create an empty instance before it calls
        /// DataPortal_Fetch on it.
        /// </summary>
        private AssetParentChildInfo() { }

        /// <summary>
        /// Used when a list reads many rows from one reader. It copies the reader's current row and
        /// never advances the cursor.
        /// </summary>
        internal AssetParentChildInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        #region Overrides
        /// <summary>
        /// The id is ChildAssetID, not AssetID, so two objects for the same child compare by that
        /// value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ChildAssetIDProperty);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Returns true, so GetInfo's permission check always passes and the call goes straight to
        /// the data portal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The assetID becomes the data-portal criteria. DataPortal.Fetch routes it to the private
        /// DataPortal_Fetch(int) overload, so the parameter type must stay int for the two to
        /// match.
        /// </summary>
        public static AssetParentChildInfo GetInfo(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetParentChildInfo"));

            return DataPortal.Fetch<AssetParentChildInfo>(assetID);
        }
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentChildGet"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; any further rows are ignored. An empty
                        // result throws a DataPortalException carrying the AssetParentChildInfoGet
                        // resource message, so GetInfo never returns an unloaded object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetParentChildInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Loads through LoadProperty, bypassing read-only rules. Columns backing non-nullable
        /// properties use GetInt32, GetInt16 or GetString, while the optional ones use the
        /// GetNullable* readers. A column's getter has to change together with its property type.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Value properties
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(ParentAssetIDProperty, rdr.GetNullableInt32("ParentAssetID"));
            LoadProperty(ChildAssetIDProperty, rdr.GetInt32("ChildAssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
            LoadProperty(YearProperty, rdr.GetInt16("Year"));

            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
            LoadProperty(ModelIDProperty, rdr.GetInt32("ModelID"));
            LoadProperty(ModelProperty, rdr.GetNullableString("Model"));

            LoadProperty(ClassProperty, rdr.GetString("Class"));
            LoadProperty(ClassDescProperty, rdr.GetNullableString("ClassDesc"));
            LoadProperty(LinkStatusIDProperty, rdr.GetNullableInt32("LinkStatusID"));
            LoadProperty(LinkStatusProperty, rdr.GetNullableString("LinkStatus"));

            LoadProperty(AcquireCapitalizedCostProperty, rdr.GetNullableDecimal("AcquireCapitalizedCost"));
        }
        #endregion
    }
}

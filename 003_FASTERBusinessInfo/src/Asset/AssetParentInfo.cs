/*
 * Looks up an asset's parent link by the child's asset ID and exposes it as a read-only CSLA
 * object. GetInfo sends the ID through the data portal to DataPortal_Fetch, which calls
 * faster.AssetParentGetByChildAssetID and loads the first row through Fetch. Fetch is also reached
 * through the internal reader constructor. Separately, the static AssetParentExists wraps a nested
 * CSLA command that runs faster.AssetParentIsExists and turns its scalar result into a bool. The
 * field set and column reads mirror AssetParentChildInfo, so a column change usually needs the
 * same edit in both places.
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
    public class AssetParentInfo : ReadOnlyBase<AssetParentInfo>
    {
        #region Static MemberFields
        /// <summary>
        /// Registered types decide which reader call Fetch must use: int and short fields need
        /// non-null columns, while int?, decimal? and string fields tolerate NULL through the
        /// nullable readers.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(typeof(AssetParentInfo), new PropertyInfo<int>("AssetID", "Asset ID"));

        private static readonly PropertyInfo<int?> ParentAssetIDProperty =
            RegisterProperty<int?>(typeof(AssetParentInfo), new PropertyInfo<int?>("ParentAssetID", "Parent Asset ID"));
        private static readonly PropertyInfo<int> ChildAssetIDProperty =
            RegisterProperty<int>(typeof(AssetParentInfo), new PropertyInfo<int>("ChildAssetID", "Child Asset ID"));
        private static readonly PropertyInfo<string> AssetNumberProperty =
            RegisterProperty<string>(typeof(AssetParentInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        private static readonly PropertyInfo<string> AssetOrganizationProperty =
            RegisterProperty<string>(typeof(AssetParentInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        private static readonly PropertyInfo<string> OrganizationDescProperty =
            RegisterProperty<string>(typeof(AssetParentInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        private static readonly PropertyInfo<short> YearProperty =
            RegisterProperty<short>(typeof(AssetParentInfo), new PropertyInfo<short>("Year", "Year"));
        private static readonly PropertyInfo<int> MakeIDProperty =
            RegisterProperty<int>(typeof(AssetParentInfo), new PropertyInfo<int>("MakeID", "Make ID"));
        private static readonly PropertyInfo<string> MakeProperty =
            RegisterProperty<string>(typeof(AssetParentInfo), new PropertyInfo<string>("Make", "Make"));
        private static readonly PropertyInfo<int> ModelIDProperty =
            RegisterProperty<int>(typeof(AssetParentInfo), new PropertyInfo<int>("ModelID", "Model ID"));
        private static readonly PropertyInfo<string> ModelProperty =
            RegisterProperty<string>(typeof(AssetParentInfo), new PropertyInfo<string>("Model", "Model"));
        private static readonly PropertyInfo<string> ClassProperty =
            RegisterProperty<string>(typeof(AssetParentInfo), new PropertyInfo<string>("Class", "Class"));
        private static readonly PropertyInfo<string> ClassDescProperty =
            RegisterProperty<string>(typeof(AssetParentInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
        private static readonly PropertyInfo<int?> LinkStatusIDProperty =
            RegisterProperty<int?>(typeof(AssetParentInfo), new PropertyInfo<int?>("LinkStatusID", "Link Status ID"));
        private static readonly PropertyInfo<string> LinkStatusProperty =
            RegisterProperty<string>(typeof(AssetParentInfo), new PropertyInfo<string>("LinkStatus", "Link Status"));
        private static readonly PropertyInfo<decimal?> AcquireCapitalizedCostProperty =
            RegisterProperty<decimal?>(typeof(AssetParentInfo), new PropertyInfo<decimal?>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));

        #endregion
        #region Properties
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
        /// The data portal needs this private constructor to create the instance that
        /// DataPortal_Fetch fills.
        /// </summary>
        private AssetParentInfo() { }

        /// <summary>
        /// Copies the reader's current row without advancing it; the caller positions the reader.
        /// </summary>
        internal AssetParentInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Identity comes from ChildAssetID, the same value that was passed in as the lookup key.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ChildAssetIDProperty);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Returns true, so the SecurityException branch in GetInfo is never taken.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetParentInfo GetInfo(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetParentInfo"));

            return DataPortal.Fetch<AssetParentInfo>(assetID);
        }
        /// <summary>
        /// The connection, command and reader are nested in using blocks, so all three are disposed
        /// even when Fetch or the empty-result branch throws.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentGetByChildAssetID"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_ChildAssetID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // A child with no parent row ends in a DataPortalException built from
                        // AssetParentInfoGet, not in an empty object. Call AssetParentExists first
                        // to avoid relying on that exception.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetParentInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Values are loaded with LoadProperty, which bypasses read-only rules. Non-null reads such
        /// as GetInt32("MakeID") or GetString("Class") sit beside nullable reads, matching each
        /// property's registered type.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Value properties
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(ParentAssetIDProperty, dr.GetNullableInt32("ParentAssetID"));
            LoadProperty(ChildAssetIDProperty, dr.GetInt32("ChildAssetID"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, dr.GetString("AssetOrganization"));
            LoadProperty(OrganizationDescProperty, dr.GetNullableString("OrganizationDesc"));
            LoadProperty(YearProperty, dr.GetInt16("Year"));

            LoadProperty(MakeIDProperty, dr.GetInt32("MakeID"));
            LoadProperty(MakeProperty, dr.GetNullableString("Make"));
            LoadProperty(ModelIDProperty, dr.GetInt32("ModelID"));
            LoadProperty(ModelProperty, dr.GetNullableString("Model"));

            LoadProperty(ClassProperty, dr.GetString("Class"));
            LoadProperty(ClassDescProperty, dr.GetNullableString("ClassDesc"));
            LoadProperty(LinkStatusIDProperty, dr.GetNullableInt32("LinkStatusID"));
            LoadProperty(LinkStatusProperty, dr.GetNullableString("LinkStatus"));

            LoadProperty(AcquireCapitalizedCostProperty, dr.GetNullableDecimal("AcquireCapitalizedCost"));
        }
        #endregion


        /// <summary>
        /// Private nested CSLA command that does the existence check on the data-portal side. It is
        /// serializable so it can travel to the portal and back with its result.
        /// </summary>
        [Serializable()]
        private class AssetParentExistsCommand : CommandBase<AssetParentExistsCommand>
        {
            private readonly int _assetID;

            public bool IsExist
            {
                get { return _isExist; }
            }
            /// <summary>
            /// Stays false until DataPortal_Execute sets it. It is read back through IsExist on the
            /// object the data portal returns.
            /// </summary>
            private bool _isExist;

            public AssetParentExistsCommand(int assetID)
            {
                _assetID = assetID;
            }

            /// <summary>
            /// Runs faster.AssetParentIsExists as a scalar query inside using blocks that dispose
            /// the command and the connection.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetParentIsExists"))
                    {
                        cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", _assetID));
                        // ExecuteScalar returns null when no row comes back. It returns
                        // DBNull.Value for a NULL first column, and DBNull's ToString is an empty
                        // string. So no rows gives false, NULL gives false, and a value such as 5
                        // gives "5", which is non-empty, so true. A returned 0 also yields "0" and
                        // therefore true.
                        object val = cmd.ExecuteScalar();

                        if (val != null)
                        {
                            if (!val.ToString().Equals(string.Empty))
                            {
                                _isExist = true;
                            }
                            else
                            {
                                _isExist = false;
                            }
                        }
                        else
                        {
                            _isExist = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the command through DataPortal.Execute and reads IsExist from the command the call
        /// returns, not from the local instance passed in. The result reports whether the procedure
        /// returned a non-empty scalar for this assetID.
        /// </summary>
        public static bool AssetParentExists(int assetID)
        {
            AssetParentExistsCommand cmd = new AssetParentExistsCommand(assetID);
            cmd = DataPortal.Execute<AssetParentExistsCommand>(cmd);
            return cmd.IsExist;
        }

    }
}

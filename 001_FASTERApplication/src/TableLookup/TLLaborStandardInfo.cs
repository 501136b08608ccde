/*
 * Holds one labor standard row in read-only form: its hours, description, class and repair group,
 * an optional repair component and repair action, and description text used by grids. The two
 * static GetInfo overloads pass either a labor standard ID or a Criteria carrying class and repair
 * group to the Csla data portal. The portal routes each to the private DataPortal_Fetch with the
 * matching parameter type. Both fetches call the same stored procedure with different parameters,
 * load the first row, and throw when no row comes back. TLLaborStandardInfoList builds instances
 * from its own open readers through the two internal constructors, and the reader type decides
 * which Fetch overload fills the object.
 */
using System;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLLaborStandardInfo (read only object).
    /// </summary>
    [Serializable]
    public class TLLaborStandardInfo : ReadOnlyBase<TLLaborStandardInfo>
    {

        #region Business Methods

        /// <summary>
        /// Registration for the ID; GetIdValue returns this value, so it is also the identity Csla
        /// uses for the object.
        /// </summary>
        private static readonly PropertyInfo<int> LaborStandardIDProperty = RegisterProperty<int>(typeof(TLLaborStandardInfo), new Csla.PropertyInfo<int>("TLLaborStandardID", "Labor Standard ID"));
        public int LaborStandardID
        {
            get { return GetProperty(LaborStandardIDProperty); }
        }

        private static readonly PropertyInfo<decimal> LaborStandardHoursProperty = RegisterProperty<decimal>(typeof(TLLaborStandardInfo), new PropertyInfo<decimal>("LaborStandardHours", "Labor Standard Hours"));

        public decimal LaborStandardHours
        {
            get { return GetProperty(LaborStandardHoursProperty); }
        }

        private static readonly PropertyInfo<string> LaborStandardDescProperty = RegisterProperty<string>(typeof(TLLaborStandardInfo), new Csla.PropertyInfo<string>("LaborStandardDesc", "Labor Standard Description"));
        public string LaborStandardDesc
        {
            get { return GetProperty(LaborStandardDescProperty); }
        }

		private static readonly PropertyInfo<int> ClassIDProperty = RegisterProperty<int>(typeof(TLLaborStandardInfo), new Csla.PropertyInfo<int>("ClassID", "Class ID"));
        public int ClassID
        {
            get { return GetProperty(ClassIDProperty); }
        }

		private static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(typeof(TLLaborStandardInfo), new Csla.PropertyInfo<int>("RepairGroupID", "Repair Group ID"));
        public int RepairGroupID
        {
            get { return GetProperty(RepairGroupIDProperty); }
        }

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLLaborStandardInfo), new Csla.PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        #region Readonly properties for grid

        /// <summary>
        /// Gets the RepairGroup.
        /// </summary>
        /// <value>The RepairGroup.</value>
        private static readonly PropertyInfo<string> RepairGroupDescProperty = RegisterProperty<string>(c => c.RepairGroupDesc);
        /// <summary>
        /// Fetch(SafeDataReader) always loads this. Fetch(NullableDataReader) loads it only when
        /// the row has more than eight columns, so rows from narrower results leave it at its
        /// default.
        /// </summary>
        public string RepairGroupDesc
        {
            get { return GetProperty(RepairGroupDescProperty); }
        }

        /// <summary>
        /// Gets the RepairComponent.
        /// </summary>
        /// <value>The RepairComponent.</value>
        private static readonly PropertyInfo<int?> RepairComponentIDProperty = RegisterProperty<int?>(c => c.RepairComponentID);
        /// <summary>
        /// Nullable so that "no component" can be held. The NullableDataReader path loads the
        /// column's nullable value, and the SafeDataReader path skips loading when the column is
        /// DBNull, which leaves it null.
        /// </summary>
        public int? RepairComponentID
        {
            get { return GetProperty(RepairComponentIDProperty); }
        }

        /// <summary>
        /// Gets the RepairComponent.
        /// </summary>
        /// <value>The RepairComponent.</value>
        private static readonly PropertyInfo<string> RepairComponentDescProperty = RegisterProperty<string>(c => c.RepairComponentDesc);
        /// <summary>
        /// In the SafeDataReader path this is loaded only together with RepairComponentID, so it
        /// stays unset whenever the component ID is DBNull.
        /// </summary>
        public string RepairComponentDesc
        {
            get { return GetProperty(RepairComponentDescProperty); }
        }

        /// <summary>
        /// Gets the RepairAction.
        /// </summary>
        /// <value>The RepairAction.</value>
        private static readonly PropertyInfo<int?> RepairActionIDProperty = RegisterProperty<int?>(c => c.RepairActionID);
        /// <summary>
        /// Follows the same rules as RepairComponentID: nullable, and skipped in the SafeDataReader
        /// path when the column is DBNull.
        /// </summary>
        public int? RepairActionID
        {
            get { return GetProperty(RepairActionIDProperty); }
        }

        /// <summary>
        /// Gets the RepairAction.
        /// </summary>
        /// <value>The RepairAction.</value>
        private static readonly PropertyInfo<string> RepairActionDescProperty = RegisterProperty<string>(c => c.RepairActionDesc);
        /// <summary>
        /// In the SafeDataReader path this is set only alongside a non-null RepairActionID.
        /// </summary>
        public string RepairActionDesc
        {
            get { return GetProperty(RepairActionDescProperty); }
        }


        /// <summary>
        /// Gets the total records.
        /// </summary>
        /// <value>The total records.</value>
        private static readonly PropertyInfo<int> GetTotalRecordsProperty = RegisterProperty<int>(c => c.GetTotalRecords);
        public int GetTotalRecords
        {
            get { return GetProperty(GetTotalRecordsProperty); }
        }

        #endregion

        /// <summary>
        /// Gives Csla the identity value for this object, which is the labor standard ID loaded by
        /// Fetch.
        /// </summary>
        protected override object GetIdValue()
        {
            return LaborStandardID;
        }


        #endregion

        #region Criteria
        /// <summary>
        /// Lets the data portal tell the class-and-repair-group lookup apart from the ID lookup by
        /// parameter type; it is serializable so it can travel to the portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _classID;
            private readonly int _repairGroupID;

            public int ClassID
            {
                get { return _classID; }
                
            }

            public int RepairGroupID
            {
                get { return _repairGroupID; }
                
            }

            public Criteria(int classID, int repairGroupID)
            {
                _classID = classID;
                _repairGroupID = repairGroupID;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Private so that callers go through GetInfo; the data portal still creates the instance
        /// through it before calling DataPortal_Fetch.
        /// </summary>
        private TLLaborStandardInfo()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Used by list fetches that read with NullableDataReader; the reader must already be
        /// positioned on a row, because Fetch reads columns without calling Read.
        /// </summary>
        internal TLLaborStandardInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Used by the paged search in TLLaborStandardInfoList, which reads with SafeDataReader and
        /// so gets the description-loading rules of that overload.
        /// </summary>
        internal TLLaborStandardInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true unconditionally, so the security checks in both GetInfo overloads never
        /// throw as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The int goes to the portal unwrapped, which is what routes it to DataPortal_Fetch(int)
        /// rather than the Criteria overload.
        /// </summary>
        public static TLLaborStandardInfo GetInfo(int laborStandardID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborStandardInfo"));

            return DataPortal.Fetch<TLLaborStandardInfo>(laborStandardID);
        }

        public static TLLaborStandardInfo GetInfo(int classID, int repairGroupID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborStandardInfo"));

            return DataPortal.Fetch<TLLaborStandardInfo>(new Criteria(classID, repairGroupID));
        }
        /// <summary>
        /// Only the first row is read, and any further rows are ignored. An empty result throws
        /// DataPortalException instead of returning an empty object, so callers must expect an
        /// exception when an ID does not exist.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLLaborStandardGet"))
                {                    
                    cmd.Parameters.Add(cm.CreateParameter("@p_LaborStandardID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLLaborStandardInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same procedure as the ID lookup but keyed by class and repair group, with no ID
        /// sent. If several rows match, the first one returned is the one loaded; if none match, it
        /// throws as the ID lookup does.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLLaborStandardGet"))
                {                    
                    cmd.Parameters.Add(cm.CreateParameter("@p_ClassID", criteria.ClassID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", criteria.RepairGroupID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLLaborStandardInfoGet, this);
                        }
                    }
                }
            }
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Reads the eight base columns by name, using nullable getters for component and action
        /// IDs. It never loads the component or action description unless the extra columns exist.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(LaborStandardIDProperty, rdr.GetInt32("LaborStandardID"));
            LoadProperty(LaborStandardHoursProperty, rdr.GetDecimal("LaborStandardHours"));
            LoadProperty(LaborStandardDescProperty, rdr.GetString("LaborStandardDesc"));
            LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
            LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty(RepairComponentIDProperty, rdr.GetNullableInt32("RepairComponentID"));
            LoadProperty(RepairActionIDProperty, rdr.GetNullableInt32("RepairActionID"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));

            // The eight columns above are always expected, and anything beyond them is taken to be
            // the three description columns. For example, an 11-column row loads all three
            // descriptions, while an 8-column row leaves them at their defaults.
            if (rdr.FieldCount > 8)
            {
                LoadProperty(RepairGroupDescProperty, rdr.GetNullableString("RepairGroupDesc"));
                LoadProperty(RepairComponentDescProperty, rdr.GetNullableString("RepairComponentDesc"));
                LoadProperty(RepairActionDescProperty, rdr.GetNullableString("RepairActionDesc"));
            }
        }

        /// <summary>
        /// This overload always reads RepairGroupDesc and pairs each component or action
        /// description with its ID. The Csla SafeDataReader returns defaults such as 0 or an empty
        /// string for other DBNull columns.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(LaborStandardIDProperty, rdr.GetInt32("LaborStandardID"));
            LoadProperty(LaborStandardHoursProperty, rdr.GetDecimal("LaborStandardHours"));
            LoadProperty(LaborStandardDescProperty, rdr.GetString("LaborStandardDesc"));
            LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
            LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty(RepairGroupDescProperty, rdr.GetString("RepairGroupDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The check comes before GetInt32 because SafeDataReader would turn a null ID into 0,
            // which would then look like a real component ID; the description is skipped with it.
            if (!rdr.IsDBNull("RepairComponentID"))
            {
                LoadProperty(RepairComponentIDProperty, rdr.GetInt32("RepairComponentID"));
                LoadProperty(RepairComponentDescProperty, rdr.GetString("RepairComponentDesc"));
            }
            // Follows the same rule for the repair action: when the ID is DBNull, both ID and
            // description stay unloaded, so RepairActionID reads as null.
            if (!rdr.IsDBNull("RepairActionID"))
            {
                LoadProperty(RepairActionIDProperty, rdr.GetInt32("RepairActionID"));
                LoadProperty(RepairActionDescProperty, rdr.GetString("RepairActionDesc"));
            }
        }

        #endregion
    }
}

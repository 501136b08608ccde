/*
 * Reads one KPI default setting as a read-only CSLA object. The object is built either from a row
 * that a list's reader is already on, or by running the Dashboard.KpiDefaultSettingsGet stored
 * procedure for a KPI ID and settings ID pair. Both paths end in Fetch, which copies six columns
 * of the current row into the registered properties, so the reader must already be positioned on a
 * row. GetInfo goes through the CSLA data portal, which sends the private Criteria to the
 * DataPortal_Fetch overload that accepts it. IsKpiExists runs the same procedure with only the KPI
 * ID through a nested command and reports whether a scalar came back.
 */
using System;
using System.Text;
using Csla;
using System.Security;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// Callers can only read the properties; values enter only through LoadProperty in Fetch. The
    /// Serializable attribute lets the data portal carry the object between tiers.
    /// </summary>
    [Serializable()]
    public class KpiDefaultSettingsInfo : ReadOnlyBase<KpiDefaultSettingsInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> KpiIDProperty = RegisterProperty<int>(c => c.KpiID);
        public int KpiID
        {
            get { return GetProperty(KpiIDProperty); }
        }


        private static readonly PropertyInfo<string> KpiDescProperty = RegisterProperty<string>(c => c.KpiDesc);
        public string KpiDesc
        {
            get { return GetProperty(KpiDescProperty); }
        }


        private static readonly PropertyInfo<int> KpiSettingsIDProperty = RegisterProperty<int>(c => c.KpiSettingsID);
        public int KpiSettingsID
        {
            get { return GetProperty(KpiSettingsIDProperty); }
        }

        /// <summary>
        /// This property is filled from the result column named Setting, not KpiSettingDesc, so a
        /// rename on either side must keep the two in step.
        /// </summary>
        private static readonly PropertyInfo<string> KpiSettingDescProperty = RegisterProperty<string>(c => c.KpiSettingDesc);
        public string KpiSettingDesc
        {
            get { return GetProperty(KpiSettingDescProperty); }
        }
        
        private static readonly PropertyInfo<string> ValueProperty = RegisterProperty<string>(c => c.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
        }

        private static readonly PropertyInfo<string> TypeProperty = RegisterProperty<string>(c => c.Type);
        public string Type
        {
            get { return GetProperty(TypeProperty); }
        }

        /// <summary>
        /// The identity is both IDs joined by a colon. For KpiID 7 and KpiSettingsID 3 the value is
        /// the string "7:3".
        /// </summary>
        protected override object GetIdValue()
        {
            return String.Format("{0}:{1}",this.KpiID, this.KpiSettingsID);
        }

        #endregion

        #region Critiera
        /// <summary>
        /// Serializable so the data portal can carry it. Its type is what selects
        /// DataPortal_Fetch(Criteria) below.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _kpiID;
            public int KpiID { get { return _kpiID; } }

            private readonly int _kpiSettingsID;
            public int KpiSettingsID { get { return _kpiSettingsID; } }

            public Criteria(int kpiID, int kpiSettingsID)
            {
                _kpiID = kpiID;
                _kpiSettingsID = kpiSettingsID;
            }
        }
        #endregion

        #region Factory methods

        private KpiDefaultSettingsInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Loads a <see cref="KpiDefaultSettingsInfo" /> from the data reader.
        /// </summary>
        internal KpiDefaultSettingsInfo(NullableDataReader dr)
        {
            // KpiDefaultSettingsInfoList calls this after it has already called Read. The
            // constructor copies only the current row and does not advance the reader.
            Fetch(dr);
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="KpiDefaultSettingsInfo" /> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="KpiDefaultSettingsInfo" /> object.</returns>
        public static KpiDefaultSettingsInfo GetInfo(int kpiID, int kpiSettingsID)
        {
            // CanGetObject returns true as written, so this check passes for every caller.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiDefaultSettingsInfo"));
            // The data portal creates the instance through the private constructor and then calls
            // DataPortal_Fetch(Criteria) with this object.
            return DataPortal.Fetch<KpiDefaultSettingsInfo>(new Criteria(kpiID, kpiSettingsID));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Load some properties from <see cref="NullableDataReader" />
        /// </summary>
        /// <param name="dr">The data reader.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(KpiIDProperty, dr.GetInt32("KpiID"));
            LoadProperty(KpiDescProperty, dr.GetString("KpiDesc"));
            LoadProperty(KpiSettingsIDProperty, dr.GetInt32("KpiSettingsID"));
            LoadProperty(KpiSettingDescProperty, dr.GetString("Setting"));
            LoadProperty(ValueProperty, dr.GetString("Value"));
            LoadProperty(TypeProperty, dr.GetString("Type"));
        }

        /// <summary>
        /// Load a <see cref="KpiDefaultSettingsInfo" /> from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // The using blocks dispose the manager, command and reader even when the procedure or
            // Fetch throws.
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_KpiID", criteria.KpiID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_KpiSettingsID", criteria.KpiSettingsID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. If the procedure returns no row, no
                        // exception is raised and the returned object keeps default property
                        // values.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether default settings exist for the KPI.
        /// </summary>
        public static bool IsKpiExists(int kpiID)
        {
            // Reads IsExist from the command instance that the data portal returns. After a remote
            // call, that is a different object from the one passed in.
            return DataPortal.Execute<AssetFuelIsExistsCommand>(new AssetFuelIsExistsCommand(kpiID)).IsExist;
        }

        /// <summary>
        /// AssetFuelIsExistsCommand
        /// </summary>
        [Serializable()]
        class AssetFuelIsExistsCommand : CommandBase<AssetFuelIsExistsCommand>
        {
            private readonly int _kpiID;

            /// <summary>
            /// Set only inside DataPortal_Execute, so it is meaningful only on the command returned
            /// by DataPortal.Execute.
            /// </summary>
            bool _isExist;
            public bool IsExist { get { return _isExist; } }


            public AssetFuelIsExistsCommand(int kpiID)
            {
                _kpiID = kpiID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Uses the same procedure as the single-object fetch, but supplies only
                    // @p_KpiID.
                    using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiDefaultSettingsGet"))
                    {
                        cmd.Parameters.Add(manager.CreateParameter("@p_KpiID", _kpiID));
                        // ExecuteScalar yields the first column of the first row, or null when
                        // there is no row, so any returned row makes IsExist true. A DBNull in
                        // that column is not null, so it also counts as existing.
                        _isExist = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }
        #endregion
    }
}

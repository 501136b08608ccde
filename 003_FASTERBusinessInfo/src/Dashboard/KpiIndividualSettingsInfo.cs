/*
 * Reads one KPI individual setting as a read-only CSLA object. It is built either from a row
 * another class's reader is already on, or by calling the Dashboard.KpiIndividualSettingsGet
 * stored procedure. One form of GetInfo sends a single individual-settings ID; the other sends a
 * KPI ID and settings ID wrapped in the private Criteria. The data portal routes each form to the
 * DataPortal_Fetch whose parameter type matches, and every path ends in Fetch, which copies five
 * columns from the current row. On an empty result the ID path returns an object with default
 * values, while the Criteria path throws.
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
    /// Callers can read the properties but not change them; values are set only by LoadProperty
    /// inside Fetch.
    /// </summary>
    [Serializable()]
    public class KpiIndividualSettingsInfo : ReadOnlyBase<KpiIndividualSettingsInfo>
    {

        #region Properties

        private static readonly PropertyInfo<int> KpiIndividualSettingsIDProperty = RegisterProperty<int>(c => c.KpiIndividualSettingsID);
        public int KpiIndividualSettingsID
        {
            get { return GetProperty(KpiIndividualSettingsIDProperty); }
        }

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

        private static readonly PropertyInfo<string> KpiSettingDescProperty = RegisterProperty<string>(c => c.KpiSettingDesc);
        public string KpiSettingDesc
        {
            get { return GetProperty(KpiSettingDescProperty); }
        }

        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        /// <summary>
        /// Gets the ID value for the business object.
        /// </summary>
        /// <returns>The KpiIndividualSettingsID.</returns>
        protected override object GetIdValue()
        {
            // ReadProperty skips the authorization check that GetProperty applies, so the ID is
            // available wherever CSLA needs the identity.
            return ReadProperty(KpiIndividualSettingsIDProperty);
        }

        #endregion

        #region Critiera
        /// <summary>
        /// Carries the KPI ID and settings ID together so they select DataPortal_Fetch(Criteria).
        /// An int alone would select the other overload.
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

        private KpiIndividualSettingsInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Loads a <see cref="KpiIndividualSettingsInfo" /> from the data reader.
        /// </summary>
        internal KpiIndividualSettingsInfo(NullableDataReader dr)
        {
            // Copies the row the caller's reader is already on, as KpiIndividualSettingsInfoList
            // does after each Read.
            Fetch(dr);
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true as written, so both GetInfo forms reach the data portal.
            return true;
        }
        /// <summary>
        /// Factory method. Loads a <see cref="KpiIndividualSettingsInfo" /> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="KpiIndividualSettingsInfo" /> object.</returns>
        public static KpiIndividualSettingsInfo GetInfo(int kpiIndividualSettingsID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiIndividualSettingsInfo"));
            // The plain int becomes the criteria and selects DataPortal_Fetch(int), which sends it
            // as @p_KpiIndividualSettingsID.
            return DataPortal.Fetch<KpiIndividualSettingsInfo>(kpiIndividualSettingsID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="KpiIndividualSettingsInfo" /> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="KpiIndividualSettingsInfo" /> object.</returns>
        public static KpiIndividualSettingsInfo GetInfo(int kpiID, int kpiSettingsID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiIndividualSettingsInfo"));
            // Unlike the single-ID form, this form ends in a DataPortalException when no row
            // matches.
            return DataPortal.Fetch<KpiIndividualSettingsInfo>(new Criteria(kpiID, kpiSettingsID));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Load some properties from <see cref="NullableDataReader" />
        /// </summary>
        /// <param name="dr">The data reader.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Column names must match the procedure's result set. KpiSettingDesc is read from the
            // column named Setting.
            LoadProperty(KpiIndividualSettingsIDProperty, dr.GetInt32("KpiIndividualSettingsID"));
            LoadProperty(KpiIDProperty, dr.GetInt32("KpiID"));
            LoadProperty(KpiDescProperty, dr.GetString("KpiDesc"));
            LoadProperty(KpiSettingsIDProperty, dr.GetInt32("KpiSettingsID"));
            LoadProperty(KpiSettingDescProperty, dr.GetString("Setting"));
        }

        /// <summary>
        /// Load a <see cref="KpiIndividualSettingsInfo" /> from the database.
        /// </summary>
        /// <param name="criteria">The KpiIndividualSettingsID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The same procedure serves both fetch overloads and the list; the parameters sent
                // decide which rows come back.
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiIndividualSettingsGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_KpiIndividualSettingsID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. With no row the method returns quietly and
                        // the object keeps default values, such as 0 for every ID.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load a <see cref="KpiIndividualSettingsInfo" /> from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiIndividualSettingsGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_KpiID", criteria.KpiID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_KpiSettingsID", criteria.KpiSettingsID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            // Returning here skips the throw below, which is reached only when
                            // Read finds no row.
                            return;
                        }
                        // The exception carries this unfilled object, and the data portal passes
                        // the failure back to the GetInfo caller.
                        throw new DataPortalException(ExceptionResources.KpiIndividualSettingsInfoGet, this);
                    }
                }
            }
        }
        #endregion
    }
}

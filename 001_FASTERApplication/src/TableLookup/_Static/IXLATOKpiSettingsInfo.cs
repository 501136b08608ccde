using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup._Static;

namespace FASTER.Application.TableLookup._Static
{
    /// <summary>
    /// Business Object to represent a KPI setting.
    /// </summary>
    [Serializable]
    public class IXLATOKpiSettingsInfo : ReadOnlyBase<IXLATOKpiSettingsInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about the KpiSettingsID property.
        /// </summary>
        private static readonly PropertyInfo<int> KpiSettingsIDProperty = RegisterProperty<int>(c => c.KpiSettingsID);
        /// <summary>
        /// Gets the KpiSettingsID value.
        /// </summary>
        /// <value>The KpiSettingsID value.</value>
        public int KpiSettingsID
        {
            // Read-only key of the setting; also returned by GetIdValue, so it serves as the
            // object's identity for equality within CSLA.
            get { return GetProperty(KpiSettingsIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about the Setting property.
        /// </summary>
        private static readonly PropertyInfo<string> SettingProperty = RegisterProperty<string>(c => c.Setting);
        /// <summary>
        /// Gets the Setting value.
        /// </summary>
        /// <value>The _setting value.</value>
        public string Setting
        {
            // May be null, because Fetch reads the column with GetNullableString.
            get { return GetProperty(SettingProperty); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Private so that instances come only from the DataPortal or from a list passing a reader
        /// positioned on a row.
        /// </summary>
        IXLATOKpiSettingsInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Used by IXLATOKpiSettingsInfoList; the reader must already be on a row, because this
        /// constructor does not call Read.
        /// </summary>
        internal IXLATOKpiSettingsInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        #region IBusinessObject Overrides
        /// <summary>
        /// Override this method to return a unique identifier for this object.
        /// </summary>
        /// <returns>A value to uniquely identify this object.</returns>
        protected override object GetIdValue()
        {
            // The ID doubles as the identity value, so two instances with the same KpiSettingsID
            // count as the same object.
            return ReadProperty(KpiSettingsIDProperty);
        }
        #endregion
        #region Authorization Rules
        /// <summary>
        /// Determine whether the user can get a <see cref="IXLATOKpiSettingsInfo" /> object.
        /// </summary>
        /// <returns>A value indicating whether the user can get a <see cref="IXLATOKpiSettingsInfo" /> object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Factory method. Retrieves a <see cref="IXLATOKpiSettingsInfo" /> object.
        /// </summary>
        /// <returns>A <see cref="IXLATOKpiSettingsInfo" /> object.</returns>
        public static IXLATOKpiSettingsInfo GetInfo(int kpiSettingsID)
        {
            // Always true at present, but callers still go through this check so a later rule
            // takes effect in every factory.
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOKpiSettingsInfo"));

            // The int overload routes to the DataPortal_Fetch(int) below, which filters by ID.
            return DataPortal.Fetch<IXLATOKpiSettingsInfo>(kpiSettingsID);
        }

        public static IXLATOKpiSettingsInfo GetInfo(string setting)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOKpiSettingsInfo"));

            // The string argument selects DataPortal_Fetch(string), which filters by setting name
            // rather than by ID.
            return DataPortal.Fetch<IXLATOKpiSettingsInfo>(setting);
        }
        #endregion
        #region Data Access

        /// <summary>
        /// Called by the server-side DataPortal to create a business object.
        /// </summary>
        /// <param name="criteria">The KPI setting ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (
                    var cmd = ctx.CreateCommand(
                        CommandType.StoredProcedure, "Dashboard.IXLATOKpiSettingsGet"))
                {
                    // Only the ID parameter is sent; the same procedure without parameters returns
                    // every setting, as the list uses it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_KpiSettingsID", criteria));
                    
                    using (
                        var dr =
                            new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; any further rows returned are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                            // Returning here skips the throw below, which is reached only when no
                            // row comes back.
                            return;
                        }
                    }
                }
            }
            // No matching row is reported as a DataPortalException, never as a null result.
            throw new DataPortalException(Common.ExceptionResources.IXLATOKpiSettingsInfoGet, this);
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (
                    var cmd = ctx.CreateCommand(
                        CommandType.StoredProcedure, "Dashboard.IXLATOKpiSettingsGet"))
                {
                    // Filters by setting name; only the first matching row is loaded.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Setting", criteria));

                    using (
                        var dr =
                            new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                    }
                }
            }
            // No row for the name is an exception, as with the ID overload.
            throw new DataPortalException(Common.ExceptionResources.IXLATOKpiSettingsInfoGet, this);
        }


        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(KpiSettingsIDProperty, dr.GetInt32("KpiSettingsID"));
            // The ID column is read as non-nullable, so a null ID in the result would fail here.
            LoadProperty(SettingProperty, dr.GetNullableString("Setting"));
        }
        #endregion
    }
}

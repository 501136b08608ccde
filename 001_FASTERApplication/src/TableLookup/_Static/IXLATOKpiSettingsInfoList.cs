using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup._Static;


namespace FASTER.Application.TableLookup._Static
{
    /// <summary>
    /// Static KPI settings list.
    /// </summary>
    [Serializable]
    public class IXLATOKpiSettingsInfoList : ReadOnlyListBase<IXLATOKpiSettingsInfoList, IXLATOKpiSettingsInfo>
    {
        #region Constructors

        /// <summary>
        /// Create a it's self.
        /// </summary>
        IXLATOKpiSettingsInfoList()
        { //Require use of factory methods
        }

        #endregion

        #region Authorization Rules
        /// <summary>
        /// Determine whether the user can get a <see cref="IXLATOKpiSettingsInfoList" /> object.
        /// </summary>
        /// <returns>A value indicating whether the user can get a <see cref="IXLATOKpiSettingsInfoList" /> object.</returns>
        public static bool CanGetObject()
        {
            // Always true; kept so the factory keeps its security check.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Retrieves a <see cref="IXLATOKpiSettingsInfoList" /> object.
        /// </summary>
        /// <returns>A <see cref="IXLATOKpiSettingsInfoList" /> object.</returns>
        public static IXLATOKpiSettingsInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOKpiSettingsInfoList"));

            return DataPortal.Fetch<IXLATOKpiSettingsInfoList>();
        }

        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // Notifications are muted while rows are added, so binding sees one change rather than
            // one per row.
            RaiseListChangedEvents = false;
            // The list must be writable while it is filled; it is locked again below.
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (
                    var cmd = ctx.CreateCommand(
                        CommandType.StoredProcedure, "Dashboard.IXLATOKpiSettingsGet"))
                {
                    using (
                        var dr =
                            new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // An empty result leaves an empty list rather than throwing.
                        while (dr.Read())
                        {
                            Add(new IXLATOKpiSettingsInfo(dr));
                        }
                    }
                }
            }

            // Restored in reverse order, so the list is read-only before notifications resume.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}

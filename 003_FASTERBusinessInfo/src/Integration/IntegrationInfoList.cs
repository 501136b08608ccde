/*
 * Builds read-only collections of integration records. GetInfoList asks the data portal for a
 * fetch, and DataPortal_Fetch runs integration.IntegrationGet with no parameters, wrapping each
 * returned row in an IntegrationInfo through its internal reader constructor. GetInfoListFiltered
 * runs a nested command that calls GetInfoList and keeps a subset of the full list in a plain
 * List.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Linq;
using System.Collections.Generic;

namespace FASTER.BusinessInfo.Integration
{
    [Serializable()]
    public class IntegrationInfoList : ReadOnlyListBase<IntegrationInfoList, IntegrationInfo>
    {
        private IntegrationInfoList()
        {
            // require factory methods
        }


        public static bool CanGetObject()
        {
            return true;
        }

        public static IntegrationInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IntegrationInfoList"));

            return Csla.DataPortal.Fetch<IntegrationInfoList>();
        }

        /// <summary>
        /// List-changed events are switched off and the read-only flag is lifted while rows are
        /// added, because Add is refused on a read-only list. Both are restored after the reader
        /// and command are disposed.
        /// </summary>
        protected void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationGet"))
            using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader(true)))
            {
                while (reader.Read())
                    Add(new IntegrationInfo(reader));
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        public static List<IntegrationInfo> GetInfoListFiltered()
        {
            var cmd = new GetInfoListFilteredCommand();
            // The data portal returns the executed command, which can be a different instance from
            // the one passed in, so the result is read from the returned object.
            cmd = DataPortal.Execute(cmd);
            return cmd.FilteredList;

        }

        [Serializable()]
        private class GetInfoListFilteredCommand : CommandBase<GetInfoListFilteredCommand>
        {

            private List<IntegrationInfo> filteredList;
            public List<IntegrationInfo> FilteredList
            {
                get { return filteredList; }
            }

            public GetInfoListFilteredCommand()
            {
                // Starts as an empty list so that FilteredList is never null before execution.
                filteredList = new List<IntegrationInfo>();
            }

            protected override void DataPortal_Execute()
            {
                // An integration is kept when any one of these holds: its SerialKey is not blank;
                // its type string equals the SSIS enum name and its name contains the FuelImport
                // resource text (case-sensitive); or its type ID equals one of the three
                // Customization values. For example, an SSIS row with a blank key, no FuelImport
                // text in its name and a non-customization ID is dropped.
                filteredList = IntegrationInfoList.GetInfoList()
                    .Where(x => string.IsNullOrWhiteSpace(x.SerialKey).Equals(false)
                           || (x.IntegrationApplicationType == IntegrationApplicationType.SSIS.ToString()
                           && x.IntegrationName.Contains(StringResources.FuelImport))
                           || x.IntegrationApplicationTypeID.Equals((int)IntegrationApplicationType.Customization_Console)
                           || x.IntegrationApplicationTypeID.Equals((int)IntegrationApplicationType.Customization_SSIS)
                           || x.IntegrationApplicationTypeID.Equals((int)IntegrationApplicationType.Customization_Web)).ToList();
            }
        }
    }

}

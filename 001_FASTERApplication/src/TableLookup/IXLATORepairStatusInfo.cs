/*
 * Represents one repair-status lookup row as a read-only CSLA object, fetched either by numeric ID
 * or by status text. Each GetInfo overload passes its argument to the data portal as criteria, and
 * its type, int or string, picks the matching DataPortal_Fetch. Both fetches call the same
 * procedure with a different parameter and copy the first row through Fetch. The internal
 * constructor also uses Fetch to build an item from a reader already on a row.
 */
using System;
using Csla;
using System.Security;
using Csla.Validation;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class IXLATORepairStatusInfo : ReadOnlyBase<IXLATORepairStatusInfo>
    {
        #region Properties and Methods
       
        //declare members
        public static readonly PropertyInfo<int> RepairStatusIDProperty = RegisterProperty<int>(typeof(IXLATORepairStatusInfo), new PropertyInfo<int>("RepairStatusID", "Repair Status ID"));
        /// <summary>
        /// Both PropertyInfo fields are public, so other code can refer to these properties through
        /// them.
        /// </summary>
        public static readonly PropertyInfo<string> RepairStatusProperty = RegisterProperty<string>(typeof(IXLATORepairStatusInfo), new PropertyInfo<string>("RepairStatus", "Repair Status"));
 
        //public properties
        public int RepairStatusID
        {
            get { return GetProperty(RepairStatusIDProperty); }
        }
        public string RepairStatus
        {
            get { return GetProperty(RepairStatusProperty); }
        }

        #endregion //Property and Methods
         #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATORepairStatusInfo GetInfo(int repiarStatusID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORepairStatusInfo"));            
            // Example: GetInfo(7) sends @p_RepairStatusID = 7 through DataPortal_Fetch(int).
            return DataPortal.Fetch<IXLATORepairStatusInfo>(repiarStatusID);
        }

        public static IXLATORepairStatusInfo GetInfo(string repiarStatus)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORepairStatusInfo"));

            // A string argument runs DataPortal_Fetch(string), which looks the status up by its
            // text through @p_RepairStatus.
            return DataPortal.Fetch<IXLATORepairStatusInfo>(repiarStatus);
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Private so callers use GetInfo; the data portal creates instances through it before
        /// calling DataPortal_Fetch.
        /// </summary>
        private IXLATORepairStatusInfo()
        { /* require use of factory methods */ }

        /// <summary>
        ///For internal use only
        /// </summary>
        internal IXLATORepairStatusInfo(NullableDataReader rdr)
        {
            // The reader must already be positioned on a row.
            Fetch(rdr);
        }
        #endregion // Constructors
        #region Data Access
        /// <summary>
        /// Both lookups use IXLATORepairStatusGet and differ only in the parameter sent.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORepairStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairStatus", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used. When nothing matches, a DataPortalException
                        // carrying the ReturnCoreGet message is raised.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.ReturnCoreGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORepairStatusGet"))
                {
                    // Only the ID parameter is set, so this overload filters by ID alone.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairStatusID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Works like the text lookup: first row only, and a DataPortalException
                        // when nothing matches.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.ReturnCoreGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads object fields.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairStatusIDProperty, rdr.GetInt32("RepairStatusID"));
            // RepairStatus is filled from the Status column, read with GetNullableString, while
            // the ID comes from the RepairStatusID column.
            LoadProperty(RepairStatusProperty, rdr.GetNullableString("Status"));

        }
        #endregion //Data Access
    }
}

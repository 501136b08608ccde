using System;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// RepairMeterInfo BO
    /// </summary>
    [Serializable()]
    public class RepairMeterInfo : ReadOnlyBase<RepairMeterInfo>
    {
        #region Business Methods

        /// <summary>
        /// Registered with a name and friendly name, not a lambda, so the string must match the
        /// property name.
        /// </summary>
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(typeof(RepairMeterInfo), new PropertyInfo<int>("RepairID", "Repair ID"));
        public int RepairID { get { return GetProperty(RepairIDProperty); } }

        private static readonly PropertyInfo<int> MeterTransactionIDProperty = RegisterProperty<int>(typeof(RepairMeterInfo), new PropertyInfo<int>("MeterTransactionID", "Meter Transaction ID"));
        public int MeterTransactionID { get { return GetProperty(MeterTransactionIDProperty); } }
      

        private RepairMeterInfo()
        { /* require use of factory method */ }

       

        internal RepairMeterInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

         /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return (true);
        }

        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="repairID">The repair ID.</param>
        /// <returns></returns>
        public static RepairMeterInfo GetInfo(int repairID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairMeterInfo"));

            // Throws DataPortalException, not null, when the repair has no meter row.
            return DataPortal.Fetch<RepairMeterInfo>(repairID);
        }

        #region Data Access

        /// <summary>
        /// Fetch
        /// </summary>
        /// <param name="rdr">reader</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Both columns are read as non-null ints; whatever a null reads as here is the
            // reader's rule, not this class's.
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
        }

        /// <summary>
        /// DataPortal_Fetch
        /// </summary>
        /// <param name="criteria">criteria value</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairMeterGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", criteria));


                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No row for the repair is treated as an error, so callers unsure a
                            // row exists should check RepairMeterExists first.
                            throw new DataPortalException(ExceptionResources.RepairMeterInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repairs the meter exists.
        /// </summary>
        /// <param name="repairID">The repair ID.</param>
        /// <returns></returns>
        public static bool RepairMeterExists(int repairID)
        {
           // The command runs on the data portal; only its result flag is read back.
           RepairMeterExistsCommand cmd = DataPortal.Execute<RepairMeterExistsCommand>(new RepairMeterExistsCommand(repairID));
           return cmd.IsExists;
        }

        /// <summary>
        /// Determines whether the specified meter transaction is a meter replacement transaction.
        /// </summary>
        /// <param name="meterTransactionID">The meter transaction ID.</param>
        /// <returns></returns>
        public static bool IsMeterReplacementTransaction(int meterTransactionID)
        {
            IsMeterReplacementTransactionCommand cmd = DataPortal.Execute<IsMeterReplacementTransactionCommand>(new IsMeterReplacementTransactionCommand(meterTransactionID));
            return cmd.IsExists;
        }

        /// <summary>
        /// Determines whether a meter replacement exists for the specified meter and repair group component action.
        /// </summary>
        /// <param name="meterID">The meter ID.</param>
        /// <param name="repairGroupComponentActionID">The repair group component action ID.</param>
        /// <returns></returns>
        public static bool IsMeterReplacementExist(int meterID, int repairGroupComponentActionID)
        {
            IsMeterReplacedCommand cmd = DataPortal.Execute<IsMeterReplacedCommand>(new IsMeterReplacedCommand(meterID, repairGroupComponentActionID));
            return cmd.IsExists;
        }
        #endregion
        /// <summary>
        /// RepairMeterExistsCommand
        /// </summary>
        [Serializable()]
        private class RepairMeterExistsCommand : CommandBase<RepairMeterExistsCommand>
        {
            private readonly int _repairID;
            private bool _isExists;

            /// <summary>
            /// Gets a value indicating whether this instance is exists.
            /// </summary>
            /// <value>
            ///   <c>true</c> if this instance is exists; otherwise, <c>false</c>.
            /// </value>
            public bool IsExists
            {
                get { return this._isExists; }
            }

            /// <summary>
            /// RepairMeterExistsCommand
            /// </summary>
            /// <param name="repairID">The repair ID.</param>
            public RepairMeterExistsCommand(int repairID)
            {
                this._repairID = repairID;
            }
            /// <summary>
            /// DataPortal_Execute
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    // The same procedure serves all three checks; which parameter is sent decides
                    // what is being asked.
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairMeterIsExistsOrReplaced"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", _repairID));
                        object val = cmd.ExecuteScalar();

                        // Any non-null scalar counts as found, whatever its value; an empty result
                        // set gives null and so false.
                        _isExists =  !object.Equals(val , null ) ;

                    }
                }
            }
        }

        [Serializable()]
        private class IsMeterReplacementTransactionCommand : CommandBase<IsMeterReplacementTransactionCommand>
        {
            private readonly int _meterTransactionID;
            private bool _isExists;

              /// <summary>
            /// Gets a value indicating whether this instance is exists.
            /// </summary>
            /// <value>
            ///   <c>true</c> if this instance is exists; otherwise, <c>false</c>.
            /// </value>
            public bool IsExists
            {
                get { return this._isExists; }
            }

            public IsMeterReplacementTransactionCommand(int meterTransactionID)
            {
                this._meterTransactionID = meterTransactionID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairMeterIsExistsOrReplaced"))
                    {
                        // Only the meter transaction ID is sent here, so the procedure answers the
                        // replacement question for that transaction.
                        cmd.Parameters.Add(cm.CreateParameter("@p_MeterTransactionID", _meterTransactionID));
                        object val = cmd.ExecuteScalar();

                        _isExists = !object.Equals(val, null);

                    }
                }
            }
        }

        [Serializable()]
        private class IsMeterReplacedCommand : CommandBase<IsMeterReplacedCommand>
        {
            private readonly int _meterID;
            private readonly int _repairGroupComponentActionID;
            private bool _isReplaced;
            private bool _isReplacementRepairAdded;

            /// <summary>
            /// Gets a value indicating whether this instance is exists.
            /// </summary>
            /// <value>
            ///   <c>true</c> if this instance is exists; otherwise, <c>false</c>.
            /// </value>
            public bool IsExists
            {
                // True when either query found a row: the meter itself was replaced, or a
                // replacement repair exists for the action.
                get { return this._isReplacementRepairAdded || this._isReplaced; }
            }

          

            public IsMeterReplacedCommand(int meterID , int repairGroupComponentActionID)
            {
                this._meterID = meterID;
                this._repairGroupComponentActionID = repairGroupComponentActionID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.RepairMeterIsExistsOrReplaced"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_MeterID", _meterID));

                        // First call sends only the meter ID.
                        object val = cmd.ExecuteScalar();
                        _isReplaced = !object.Equals(val, null);

                        // The second query runs only when the first found nothing, so a true first
                        // result leaves _isReplacementRepairAdded false.
                        if (!_isReplaced)
                        {
                            // Added to the same command, so the second call sends both the meter
                            // ID and the action ID.
                            cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentActionID", _repairGroupComponentActionID));
                            val = cmd.ExecuteScalar();
                            _isReplacementRepairAdded = !object.Equals(val, null);
                        }
                    }
                }
            }
        }
    }
}

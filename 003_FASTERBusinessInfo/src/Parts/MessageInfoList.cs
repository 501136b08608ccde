/*
 * Loads read-only lists of MessageInfo records from the Maint.MessageGet stored procedure. The
 * parameterless GetInfoList sends no parameters. The filtered overload packs a technician ID, an
 * optional repair ID and an optional unread flag into Criteria, which makes the data portal call
 * the Criteria overload of DataPortal_Fetch. Both fetches build one child per row with
 * MessageInfo's internal reader constructor.
 */
using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Validation;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Parts
{
    [Serializable]
    public class MessageInfoList : ReadOnlyListBase<MessageInfoList, MessageInfo>
    {
        #region Public Methods
        /// <summary>
        /// Returns true unconditionally, so the SecurityException branches below never run as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        
        public static MessageInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MessageInfoList"));

            // With no criteria argument, the data portal calls the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<MessageInfoList>();
        }

        public static MessageInfoList GetInfoList(int technicianID, int? repairID, bool? isUnreadMessages)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MessageInfoList"));

            return DataPortal.Fetch<MessageInfoList>(new Criteria(technicianID, repairID, isUnreadMessages));
        }
        #endregion

        #region Private Methods

        private void DataPortal_Fetch()
        {            
            // Change events are muted and the read-only lock is lifted only while rows are added,
            // then both are restored in reverse order once the reader is exhausted. An empty
            // result leaves an empty, read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaDb = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmdInfoList = zennotiaDb.CreateCommand(CommandType.StoredProcedure, "Maint.MessageGet"))
            {
                // No parameters are added here, unlike the Criteria fetch below.
                using (NullableDataReader dr = new NullableDataReader(cmdInfoList.ExecuteReader(/* use Reader cache */ true)))
                {
                    while (dr.Read())
                    {
                        this.Add(new MessageInfo(dr));
                    }
                }
            } 

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)        
        {
          RaiseListChangedEvents = false;   
          IsReadOnly = false;

          using (ZennotiaConnectionManager zennotiaDb = ZennotiaConnectionManager.GetMultiTennantManager())
          using (CommandWrapper cmdInfoList = zennotiaDb.CreateCommand(CommandType.StoredProcedure, "Maint.MessageGet"))
          {                        
            cmdInfoList.Parameters.Add(zennotiaDb.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
            cmdInfoList.Parameters.Add(zennotiaDb.CreateParameter("@p_RepairID", criteria.RepairID));
            // RepairID is sent as given and may be null. IsUnreadMessages is always a concrete
            // bool, because Criteria has already collapsed a null to false.
            cmdInfoList.Parameters.Add(zennotiaDb.CreateParameter("@p_IsUnreadMessages", criteria.IsUnreadMessages));

            using (NullableDataReader dr = new NullableDataReader(cmdInfoList.ExecuteReader(/* use Reader cache */ true)))
            {
                while (dr.Read())
                {
                    this.Add(new MessageInfo(dr));
                }                
            }
          }          

          IsReadOnly = true;
          RaiseListChangedEvents = true;
        }

        [Serializable()]
        private class Criteria
        {
            private readonly int _technicianID;
            private readonly int? _repairID;
            /// <summary>
            /// Stored as a plain bool even though the constructor takes bool?, so the null case
            /// cannot reach the procedure.
            /// </summary>
            private readonly bool _isUnreadMessages;

            #region Business Methods
            public int TechnicianID => _technicianID;
            public int? RepairID => _repairID;
            public bool IsUnreadMessages => _isUnreadMessages;   

            public Criteria(int technicianID, int? repairID, bool? isUnreadMessages)
            {
                _technicianID = technicianID;
                _repairID = repairID;

                // When isUnreadMessages is null, the field keeps its default of false, so passing
                // null and passing false produce the same query; true is copied through.
                if (isUnreadMessages.HasValue)
                {
                    _isUnreadMessages = isUnreadMessages.Value;
                }
            }            
            #endregion Business Methods
        }
        #endregion
    }
}

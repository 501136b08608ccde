/*
 * Holds the Message children of one part request. GetMessageList fills the list from the
 * Maint.MessageGet procedure through the data portal. AddMessage appends new child messages in
 * memory only. Saving the list runs DataPortal_Update, which pushes every child change inside one
 * transaction scope and passes EnableDeadlockRetry down to the children.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Parts
{
    [Serializable()]
    public class MessageList : 
        BusinessListBase<MessageList, Message>
    {
        /// <summary>
        /// Whether or not to retry on MsSql deadlock
        /// </summary>
        public bool EnableDeadlockRetry { get; set; } = true;

        #region Factory Methods

        private MessageList() { /* require use of factory method */ }

        /// <summary>
        /// Factory method. Creates a new <see cref="MessageList"/> collection.
        /// </summary>
        /// <returns>A reference to the created <see cref="MessageList"/> collection.</returns>
        public static MessageList NewMessageList()
        {
            return DataPortal.Create<MessageList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="MessageList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="MessageList"/> collection.</returns>
        public static MessageList GetMessageList(int partRequestID)
        {
            return DataPortal.Fetch<MessageList>(partRequestID);
        }

        #endregion

        #region Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Child_Update comes from the list base class and hands the flag on as the argument of
            // each child's data portal call. Setting EnableDeadlockRetry on the list therefore
            // decides deadlock retry for every Message saved with it.
            Child_Update(this.EnableDeadlockRetry);
        }

        private void DataPortal_Fetch(int partRequestID)
        {
            // List change events are off while rows are added, so bound consumers see one load
            // rather than one event per row. They are switched back on after the reader and
            // connection are closed.
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.MessageGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", partRequestID));

                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        // Each row read becomes one Message in the list, so an empty result leaves
                        // the list empty.
                        this.Add(new Message(dr, true));
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion

        #region Public Method

        public void AddMessage(int messageType, int referenceID, int technicianID, string messageSubject, string messageBody, bool isRead,decimal fillQty,int partID)
        {
            Message msg = Message.NewChildMessage();
            msg.MessageType = messageType;
            msg.ReferenceID = referenceID;
            msg.TechnicianID = technicianID;
            msg.MessageSubject = messageSubject;
            msg.MessageBody = messageBody;
            msg.IsRead = isRead;
            msg.FillQty = fillQty;
            msg.PartID = partID;
            // The new message only joins the in-memory list. Nothing reaches the database until
            // the list is saved.
            this.Add(msg);
        }

        #endregion
    }
}

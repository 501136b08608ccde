using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using Csla;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Parts;
using System.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.BusinessInfo;
using FASTER.Application.Security;
using FASTER.Business.Parts;

namespace FASTER.Business.Parts
{
    /// <summary>
    /// Message (editable root object).
    /// </summary>
    [Serializable]
    public class Message : DeadlockRetryBusinessBase<Message>
    {
        #region Business Properties and Methods

        #region Static Fields

        private static int _forceInit = 0;
        #endregion
        #region Properties

        /// <summary>
        /// Gets the Message ID value.
        /// </summary>
        public int MessageID
        {
            get { return GetProperty(MessageIDProperty); }
        }

        /// <summary>
        ///  MessageType value.
        /// </summary>
        public int MessageType
        {
            get { return GetProperty(MessageTypeProperty); }
            set { SetProperty(MessageTypeProperty, value); }
        }

        /// <summary>
        ///  MessageTypeDesc value.
        /// </summary>
        public string MessageTypeDesc
        {
            get { return GetProperty(MessageTypeDescProperty); }
            set { LoadProperty(MessageTypeDescProperty, value); }
        }

        /// <summary>
        ///  ReferenceID value.
        /// </summary>
        public int ReferenceID
        {
            get { return GetProperty(ReferenceIDProperty); }
            set { SetProperty(ReferenceIDProperty, value); }
        }

        /// <summary>
        ///  TechnicianID value.
        /// </summary>
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Message Body value.
        /// </summary>
        public string MessageBody
        {
            get { return GetProperty(MessageBodyProperty); }
            set { SetProperty(MessageBodyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Message Subject value.
        /// </summary>
        public string MessageSubject
        {
            get { return GetProperty(MessageSubjectProperty); }
            set { SetProperty(MessageSubjectProperty, value); }
        }

        /// <summary>
        /// Gets the Created Date value.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Gets the Created User ID value.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { SetProperty(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// Gets the Created User Full Name value.
        /// </summary>
        public string CreatedUserFullName
        {
            get { return GetProperty(CreatedUserFullNameProperty); }
        }

        /// <summary>
        /// Gets the Modified Date value.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Gets the Modified User ID value.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Gets or sets the Is Read value.
        /// </summary>
        public bool IsRead
        {
            get { return GetProperty(IsReadProperty); }
            set { SetProperty(IsReadProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Fill Qty value.
        /// </summary>
        public decimal FillQty
        {
            get { return GetProperty(FillQtyProperty); }
            set { SetProperty(FillQtyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Issued Qty value.
        /// </summary>
        public decimal IssuedQty
        {
            get { return GetProperty(IssuedQtyProperty); }
            set { SetProperty(IssuedQtyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Part ID value.
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets Is Outsource value.
        /// </summary>
        public bool IsOutSourced
        {
            get { return GetProperty(IsOutSourcedProperty); }
            set { SetProperty(IsOutSourcedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Part Fill ID value.
        /// </summary>
        public int PartFillID
        {
            get { return GetProperty(PartFillIDProperty); }
            set { SetProperty(PartFillIDProperty, value); }
        }

        /// <summary>
        /// Gets the checksum value used for concurrency checks.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        public int? NotificationCount
        {
            get { return GetProperty(NotificationCountProperty); }
            set { SetProperty(NotificationCountProperty, value); }
        }

        public bool IsNotify { get { return GetProperty(IsNotifyProperty); } set { SetProperty(IsNotifyProperty, value); } }

        #endregion

        #region Overrides

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // add data annotation rules from datanotations class
            base.AddBusinessRules();

            BusinessRules.RuleSet = "WebApi";
            // The WebApi rule set looks up the request, fills TechnicianID and NotificationCount
            // from it, and fails validation when no request with that ID exists; it runs only when
            // a save selects "WebApi".
            BusinessRules.AddRule(new ItemRequestExistsRule(ReferenceIDProperty, TechnicianIDProperty, NotificationCountProperty));
            AddCommonRules();

            // Rules added after this point belong to the Default set; AddCommonRules runs again so
            // both sets check subject and body length.
            BusinessRules.RuleSet = "Default";
            AddCommonRules();

            // The Default set needs MessageType, ReferenceID and TechnicianID to be at least 1, so
            // a message created through NewMessage stays invalid until the caller fills all three.
            BusinessRules.AddRule(new MinValue<int>(MessageTypeProperty, 1));

            BusinessRules.AddRule(new MinValue<int>(ReferenceIDProperty, 1));

            BusinessRules.AddRule(new MinValue<int>(TechnicianIDProperty, 1));

        }

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        private void AddCommonRules()
        {
            // Body is required and capped at 1000 characters; a body of 1001 characters breaks the
            // rule and blocks the save.
            BusinessRules.AddRule(new Required(MessageBodyProperty));
            BusinessRules.AddRule(new MaxLength(MessageBodyProperty, 1000));

            // Subject is required and capped at 120 characters.
            BusinessRules.AddRule(new Required(MessageSubjectProperty));
            BusinessRules.AddRule(new MaxLength(MessageSubjectProperty, 120));

        }


        /// <summary>
        /// For deserialization, reset static fields to force the initialization.
        /// </summary>
        /// <param name="context"></param>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Resets the static field after deserialization so the static initialization also runs
            // on the receiving side of the data portal.
            _forceInit = 0;
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Private empty constructor.
        /// </summary>
        /// <remarks>
        /// Force the initialization by calling a static function in the parent class.
        /// It is the first time a child business object has been used and therefore the Parent class static constructor has not been fired.
        /// </remarks>
        private Message()
        {
            // Touching the static field forces the class's static PropertyInfo registration to run
            // before any property is used.
            _forceInit = 0;
        }

        /// <summary>
        /// Internal constructor needed for when the object is gotten via factory from ChildData.
        /// </summary>
        /// <param name="rdr">DataReader.</param>
        internal Message(NullableDataReader rdr, bool isChild = false)
        {
            // Marked old before Fetch so the loaded row counts as existing and a later save
            // updates it instead of inserting.
            MarkOld();
            Fetch(rdr);
            // Only readers used as children are marked as children, so the same constructor also
            // serves the top-level concurrency check.
            if (isChild)
                MarkAsChild();
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Checks if adding is allowed.
        /// </summary>
        /// <returns>True if allowed.</returns>
        public static bool CanAddObject()
        {
            return (true);
        }

        /// <summary>
        /// Checks if retrieving is allowed.
        /// </summary>
        /// <returns>True if allowed.</returns>
        public static bool CanGetObject()
        {
            return (true);
        }

        /// <summary>
        /// Checks if deleting is allowed.
        /// </summary>
        /// <returns>True if allowed.</returns>
        public static bool CanDeleteObject()
        {
            return (true);
        }

        /// <summary>
        /// Checks if editing is allowed.
        /// </summary>
        /// <returns>True if allowed.</returns>
        public static bool CanEditObject()
        {
            return (true);
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="Message"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="Message"/> object.</returns>
        public static Message NewMessage()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Message"));

            Message message = DataPortal.Create<Message>();
            return message;
        }


        /// <summary>
        /// Factory method. Loads a <see cref="Message"/> object, based on given parameters.
        /// </summary>
        /// <param name="messageID">The MessageID parameter of the Message to fetch.</param>
        /// <returns>A reference to the fetched <see cref="Message"/> object.</returns>
        public static Message Get(int messageID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Message"));

            Message returnValue = null;

            returnValue = DataPortal.Fetch<Message>(messageID);

            return returnValue;
        }

        /// <summary>
        /// Gets the last sent record for this ItemRequest.
        /// 
        ///  ItemRequestEdit items with Type 4 being sent to technicians.
        ///  I'll use this for Type 5, response from the tech that he's seen
        ///  the item (probably for him to submit that request or cancel it or (re)fill qty
        /// </summary>
        /// <param name="partRequestID"></param>
        /// <returns></returns>
        public static Message GetLastSentMessage(int partRequestID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Message"));

            Message returnValue = null;

            // Criteria selects the fetch overload that asks the procedure for the last sent
            // message of the part request rather than a message by ID.
            returnValue = DataPortal.Fetch<Message>(new Criteria(partRequestID));

            return returnValue;
        }

        /// <summary>
        /// Creates and saves a type 4 message for the given item request through a command, so the
        /// insert runs under the data portal's transaction.
        /// </summary>
        public static Message NotifyTechnician(int itemRequestID, string messageSubject, string messageBody)
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Message"));

            var command = new NotifyTechnicianCommand()
            {
                ItemRequestID = itemRequestID,
                MessageBody = messageBody,
                MessageSubject = messageSubject
            };

            // The command comes back as a new instance from the data portal, so the message must
            // be read from the returned object, not the original.
            command = DataPortal.Execute(command);
            // When the WebApi rules reject the message the command swallows the
            // ValidationException, so the message returned here may be unsaved and invalid.
            return command.Message;


        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Saves a <see cref="Message"/> object.
        /// </summary>
        /// <returns>A reference to the updated <see cref="Message"/> object.</returns>
        public Message Save()
        {
            // Each permission is checked against the object state; all four checks currently
            // return true.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Message"));

            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Message"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Message"));

            return base.Save();
        }

        /// <summary>
        /// Saves the BusinessBase instance, optionally forcing a particular business rule set.
        /// </summary>
        /// <param name="ruleSet">Use a specific rule set for this save operation</param>
        /// <returns>A NEW BusinessBase instance that contains the created data.</returns>
        /// <remarks>
        /// This override allows the rule set to be specified and assumes that the
        /// object will be replaced with the returned value, and is so not
        /// concurrency safe.
        /// </remarks>
        public Message Save(string ruleSet)
        {
            // Switching the rule set and re-checking before Save makes the chosen rules decide
            // validity; the object keeps that rule set afterwards.
            this.BusinessRules.RuleSet = ruleSet;
            this.BusinessRules.CheckRules();
            return this.Save();
        }
        #endregion

        #endregion

        #region Data Access

        #region Create

        /// <summary>
        /// Called when creating an instance.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The creating user is stamped when the object is made and is later sent as
            // @p_CreatedUserID on insert.
            CreatedUserID = Function.GetCurrentUserID();
            CheckObjectRules();
        }

        /// <summary>
        /// Called when creating a child instance.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            // LoadProperty is used for the child so that setting the creator does not mark the new
            // child dirty.
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            CheckObjectRules();
        }

        /// <summary>
        /// Factory method. Creates and initializes a new Message model object in a graph.
        /// </summary>
        /// <returns>A reference to the created <see cref="Message"/> object.</returns>
        [RunLocal]
        public static Message NewChildMessage()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Message"));

            return DataPortal.CreateChild<Message>();
        }
        #endregion

        #region Retrieve

        /// <summary>
        /// Called when retrieving an existing instance.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.MessageGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_MessageID", criteria));
                // A missing message raises DataPortalException rather than returning an empty
                // object.
                using (var dr = new NullableDataReader(cmd.ExecuteReader(enableDeadlockRetry: true)))
                {
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.MessageGet,
                                                      this);
                }
            }

        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.MessageGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", criteria.PartRequestID));
                // @p_IsLastSent tells the shared MessageGet procedure to return the newest sent
                // message for the part request.
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsLastSent", true));

                using (var dr = new NullableDataReader(cmd.ExecuteReader(enableDeadlockRetry: true)))
                {
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.MessageGet, this);
                }
            }

        }



        /// <summary>
        /// Loads a Message object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {



            LoadProperty(MessageIDProperty, rdr.GetInt32("MessageID"));


            LoadProperty(MessageTypeProperty, rdr.GetInt32("MessageType"));
            LoadProperty(ReferenceIDProperty, rdr.GetInt32("ReferenceID"));

            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));

            LoadProperty(MessageBodyProperty, rdr.GetString("MessageBody"));

            LoadProperty(MessageSubjectProperty, rdr.GetString("MessageSubject"));

            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));

            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));

            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));

            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));

            LoadProperty(IsReadProperty, rdr.GetBoolean("IsRead"));
            // The middle initial is left out when null or empty so the full name has no double
            // space, e.g. "Ann Lee" rather than "Ann  Lee"; otherwise "Ann M Lee".
            if (string.IsNullOrEmpty(rdr.GetNullableString("MiddleInitial")))
            {
                LoadProperty(CreatedUserFullNameProperty, string.Format("{0} {1}", rdr.GetString("FirstName"), rdr.GetString("LastName")));
            }
            else
            {
                LoadProperty(CreatedUserFullNameProperty,
                     string.Format("{0} {1} {2}", rdr.GetString("FirstName"), rdr.GetNullableString("MiddleInitial"),
                    rdr.GetString("LastName")));
            }

            // NotificationCount stays null when the column is null.
            LoadProperty(NotificationCountProperty, rdr.GetNullableInt32("NotificationCount"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion

        #region Insert

        /// <summary>
        /// Called when inserting a new instance of Message.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {

            Logger.Verbose("Notify:DataPortal_Insert");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.MessageInsert"))
                {
                    // SetParameters also adds the @p_ModifiedDate output parameter that is read
                    // back after the insert.
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_MessageID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MessageType", ReadProperty(MessageTypeProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReferenceID", ReadProperty(ReferenceIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", ReadProperty(TechnicianIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MessageBody", ReadProperty(MessageBodyProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MessageSubject", ReadProperty(MessageSubjectProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // ExecuteNonQuery retries on deadlock only when EnableDeadlockRetry is set;
                    // CheckRowsAffected raises MessageNew when the row count is not as expected.
                    using (BypassPropertyChecks)
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.MessageNew, this);
                    // The ID and dates come back from the database as output parameters, so they
                    // must be read after execution.
                    LoadProperty(MessageIDProperty, (int)cmd.Parameters["@p_MessageID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The checksum is taken after every stored value is loaded; the concurrency
                    // check compares against it on later update or delete.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Called when updating an instance of Message.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {

            Logger.Verbose("Notify:DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Check for concurrency
                CheckConcurrency(ReadProperty(MessageIDProperty));

                // update in table
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.MessageUpdate"))
                {

                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MessageID", ReadProperty(MessageIDProperty)));


                    using (BypassPropertyChecks)
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.MessageUpdate, this);

                    // The new modified date from the database is loaded before the checksum is
                    // recomputed so the next concurrency check matches.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));



                }
            }
        }

        /// <summary>
        /// Populate command parameters with values from BusinessBase
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cmd"></param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {

            // The modifier is set to the current user for every insert and update before the
            // parameter is added.
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRead", ReadProperty(IsReadProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NotificationCount", ReadProperty(NotificationCountProperty)));
        }

        #endregion

        #region Self Delete

        /// <summary>
        /// Called when deleting an instance.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Bug("Message DataPortal_DeleteSelf()");
            DataPortal_Delete(GetProperty(MessageIDProperty));
        }


        /// <summary>
        /// Called when deleting an instance.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                // check foreign keys
                if (ForeignKeyInfoList.GetForeignKeyCount("MessageID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.MessageDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MessageID", criteria));

                    using (BypassPropertyChecks)
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.MessageDelete, this);
                }
            }
        }

        #endregion

        #region Child Delete

        /// <summary>
        /// Self deletes a child instance.
        /// </summary>
        private void Child_DeleteSelf(bool enableDeadlockRetry)
        {
            // The caller's deadlock retry choice applies to the delete that follows.
            EnableDeadlockRetry = enableDeadlockRetry;
            Child_Delete();
        }

        /// <summary>
        /// Called when deleting a child object.
        /// </summary>
        private void Child_Delete()
        {
            Logger.Info("Message Delete");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {


                // The child delete skips the concurrency and foreign key checks that the root
                // delete performs.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.MessageDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MessageID", ReadProperty(MessageIDProperty)));


                    using (BypassPropertyChecks)
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.MessageDelete, this);

                }
            }
        }

        #endregion
        #region Child Insert And Update

        /// <summary>
        /// Self inserts a child instance.
        /// </summary>
        /// <param name="enableDeadlockRetry">yes/no</param>
        private void Child_Insert(bool enableDeadlockRetry)
        {

            EnableDeadlockRetry = enableDeadlockRetry;
            // Child inserts and updates reuse the root data access methods after setting the retry
            // flag.
            DataPortal_Insert();

        }

        /// <summary>
        /// Self updates a child instance.
        /// </summary>
        /// <param name="enableDeadlockRetry">yes/no</param>
        private void Child_Update(bool enableDeadlockRetry)
        {

            EnableDeadlockRetry = enableDeadlockRetry;
            DataPortal_Update();
        }



        #endregion

        #endregion

        #region Check Concurrency

        /// <summary>
        /// Checks if the object has been changed.
        /// </summary>
        private void CheckConcurrency(int messageID)
        {
            Message current = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.MessageGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MessageID", messageID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(enableDeadlockRetry: true)))
                    {
                        if (dr.Read())
                        {
                            // The row is loaded through the reader constructor so Crc32 follows
                            // that object's own state, not this one's.
                            current = new Message(dr);
                        }
                    }
                }
            }

            if (Object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Message"), this);
            }
            else if (ReadProperty<uint>(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Message"), this);
            }
        }

        #endregion

        #region Criteria

        [Serializable()]
        private class Criteria
        {

            private readonly int _partRequestID;

            public int PartRequestID
            {
                get { return _partRequestID; }
            }

            public Criteria(int partRequestID)
            {
                _partRequestID = partRequestID;
            }

        }
        #endregion

        #region PropertyInfo

        private static readonly PropertyInfo<int> MessageIDProperty = RegisterProperty<int>(c => c.MessageID);
        private static readonly PropertyInfo<int> MessageTypeProperty = RegisterProperty<int>(c => c.MessageType);
        public static readonly PropertyInfo<string> MessageTypeDescProperty = RegisterProperty<string>(c => c.MessageTypeDesc);
        private static readonly PropertyInfo<int> ReferenceIDProperty = RegisterProperty<int>(c => c.ReferenceID);
        private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
        private static readonly PropertyInfo<string> MessageBodyProperty = RegisterProperty<string>(c => c.MessageBody);
        private static readonly PropertyInfo<string> MessageSubjectProperty = RegisterProperty<string>(c => c.MessageSubject);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<string> CreatedUserFullNameProperty = RegisterProperty<string>(c => c.CreatedUserFullName);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<bool> IsReadProperty = RegisterProperty<bool>(c => c.IsRead);
        private static readonly PropertyInfo<decimal> FillQtyProperty = RegisterProperty<decimal>(c => c.FillQty);
        private static readonly PropertyInfo<decimal> IssuedQtyProperty = RegisterProperty<decimal>(c => c.IssuedQty);
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        private static readonly PropertyInfo<bool> IsOutSourcedProperty = RegisterProperty<bool>(c => c.IsOutSourced);
        private static readonly PropertyInfo<int> PartFillIDProperty = RegisterProperty<int>(c => c.PartFillID);
        /// <summary>
        /// The checksum is excluded from undo so cancelling edits does not roll back the value used
        /// for concurrency checks.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        private static readonly PropertyInfo<int?> NotificationCountProperty = RegisterProperty<int?>(c => c.NotificationCount);
        private static readonly PropertyInfo<bool> IsNotifyProperty = RegisterProperty<bool>(c => c.IsNotify);

        /// <summary>
        /// Checks to determine if itemrequestid exists.
        /// </summary>
        [Serializable()]
        private class ItemRequestExistsRule : BusinessRule
        {
            public ItemRequestExistsRule(IPropertyInfo itemRequestIDProperty,
                                            IPropertyInfo technicianIDProperty,
                                            IPropertyInfo notificationCountProperty)
                : base(itemRequestIDProperty)
            {
                InputProperties = new List<IPropertyInfo>() { itemRequestIDProperty, technicianIDProperty, notificationCountProperty};
                AffectedProperties.Add(technicianIDProperty);
                AffectedProperties.Add(notificationCountProperty);

            }
            protected override void Execute(IRuleContext context)
            {

                // No input values means nothing to check, so the rule adds neither an error nor
                // out values.
                if (context == null || context.InputPropertyValues.Count <= 0) return;

                // get value
                int itemRequestID = 0;
                // InputProperties[0] is the reference ID passed first to the constructor.
                itemRequestID = (int)context.InputPropertyValues[InputProperties[0]];

                var info = PartRequestInfo.GetInfoIncludingAllStatus(itemRequestID);

                // A request counts as found only when the lookup returns an object with a positive
                // PartRequestID; null or 0 gives the error result.
                if (info?.PartRequestID>0) {
                    // AffectedProperties[0] is the primary property, so index 1 is TechnicianID
                    // and index 2 is NotificationCount.
                    context.AddOutValue(AffectedProperties[1], info.TechnicianID);

                    int? notificationCount = 0;
                    try {
                        // Any failure to load the last sent message, such as no earlier message
                        // for the request, leaves the count at 0.
                        notificationCount = MessageInfo.GetLastSentMessageInfo(info.PartRequestID).NotificationCount;
                    } catch (Exception) {

                        notificationCount = 0;
                    }
                    context.AddOutValue(AffectedProperties[2], notificationCount);
                }else context.AddErrorResult(string.Format("ItemRequestID {0} does not exist.", itemRequestID));
            }
        }

        

        /// <summary>
        /// Runs the creation and save of a technician notification inside one transaction on the
        /// data portal.
        /// </summary>
        [Serializable()]
        private class NotifyTechnicianCommand : CommandBase<NotifyTechnicianCommand>
        {
            public static readonly PropertyInfo<int> ItemRequestIDProperty = RegisterProperty<int>(c => c.ItemRequestID);
            public int ItemRequestID
            {
                get { return ReadProperty(ItemRequestIDProperty); }
                set { LoadProperty(ItemRequestIDProperty, value); }
            }
            public static readonly PropertyInfo<string> MessageSubjectProperty = RegisterProperty<string>(c => c.MessageSubject);
            public string MessageSubject
            {
                get { return ReadProperty(MessageSubjectProperty); }
                set { LoadProperty(MessageSubjectProperty, value); }
            }
            public static readonly PropertyInfo<string> MessageBodyProperty = RegisterProperty<string>(c => c.MessageBody);
            public string MessageBody
            {
                get { return ReadProperty(MessageBodyProperty); }
                set { LoadProperty(MessageBodyProperty, value); }
            }

            private Message message;
            public Message Message
            {
                get { return message; }
            }

            public NotifyTechnicianCommand()
            {
                // The message is created when the command is constructed, so it exists before the
                // command is sent to execute.
                message = FASTER.Business.Parts.Message.NewMessage();
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                try
                {
                    message.ReferenceID = ItemRequestID;
                    message.MessageBody = MessageBody;
                    message.MessageSubject = MessageSubject;
                    message.IsRead = false;
                    // Type 4 marks a message sent to a technician; the technician is filled by the
                    // WebApi rule from the item request.
                    message.MessageType = 4;
                    // Saving with "WebApi" applies the item request rule instead of the Default
                    // minimum value rules.
                    message = message.Save("WebApi");
                }
                catch (ValidationException)
                {

                }
                catch (Exception)
                {
                    // Failures other than validation are rethrown so the transaction is rolled
                    // back.
                    throw;
                }
            }

        }

        #endregion
    }
}

/*
 * Holds one read-only message record and the queries that load it from the Maint.MessageGet stored
 * procedure. GetInfo fetches by message ID through the int overload of DataPortal_Fetch.
 * GetLastSentMessageInfo wraps a part request ID in Criteria, so the data portal picks the
 * Criteria overload, which also sets @p_IsLastSent. Both overloads, and the internal constructor
 * used when a list builds its children, end in Fetch, which copies the current reader row into the
 * registered properties. RequestedPartIsCanceled is a separate yes/no query run as a CSLA command
 * object.
 */
using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Validation;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Parts
{
    [Serializable()]
    public class MessageInfo : ReadOnlyBase<MessageInfo>
    {
        #region " Specialized constructors "
        /// <summary>
        /// Used by list classes that already hold an open reader positioned on a row; it loads from
        /// that row without advancing the reader.
        /// </summary>
        internal MessageInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region " Business Methods, Properties "

        /// <summary>
        /// Each property is registered once per type as a static PropertyInfo and read through
        /// GetProperty. Values are set only by LoadProperty in Fetch, which leaves the object
        /// read-only to callers.
        /// </summary>
        private static readonly PropertyInfo<int> MessageIDProperty = RegisterProperty<int>(c => c.MessageID);
        public int MessageID
        {
            get
            {
                return GetProperty<int>(MessageIDProperty);
            }

        }

        private static readonly PropertyInfo<int> MessageTypeProperty = RegisterProperty<int>(c => c.MessageType);
        public int MessageType
        {
            get
            {
                return GetProperty<int>(MessageTypeProperty);
            }

        }

        private static readonly PropertyInfo<int> ReferenceIDProperty = RegisterProperty<int>(c => c.ReferenceID);
        public int ReferenceID
        {
            get
            {
                return GetProperty<int>(ReferenceIDProperty);
            }

        }

        private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
        public int TechnicianID
        {
            get
            {
                return GetProperty<int>(TechnicianIDProperty);
            }

        }

        private static readonly PropertyInfo<string> MessageBodyProperty = RegisterProperty<string>(c => c.MessageBody);
        public string MessageBody
        {
            get
            {
                return GetProperty<string>(MessageBodyProperty);
            }

        }

        private static readonly PropertyInfo<string> MessageSubjectProperty = RegisterProperty<string>(c => c.MessageSubject);
        public string MessageSubject
        {
            get
            {
                return GetProperty<string>(MessageSubjectProperty);
            }

        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get
            {
              // The stored value is kept as read from the database and converted by
              // Function.ToLocalTime on every get. Repeated reads repeat the conversion rather
              // than changing the stored value.
              return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty));
            }

        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get
            {
                return GetProperty<int>(CreatedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<string> CreatedUserFullNameProperty = RegisterProperty<string>(c => c.CreatedUserFullName);
        public string CreatedUserFullName
        {
            get
            {
                return GetProperty<string>(CreatedUserFullNameProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get
            {
              // Same per-read conversion as CreatedDate; the loaded value itself is never altered.
              return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty));
            }

        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get
            {
                return GetProperty<int>(ModifiedUserIDProperty);
            }

        }

        private static readonly PropertyInfo<bool> IsReadProperty = RegisterProperty<bool>(c => c.IsRead);
        public bool IsRead
        {
            get
            {
                return GetProperty<bool>(IsReadProperty);
            }

        }

        private static readonly PropertyInfo<int> DocumentNumberProperty = RegisterProperty<int>(c => c.DocumentNumber);
        public int DocumentNumber
        {
            get
            {
                // Loaded from the DocumentID column, not a column named DocumentNumber.
                return GetProperty<int>(DocumentNumberProperty);
            }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get
            {
                return GetProperty<string>(AssetNumberProperty);
            }
        }

        /// <summary>
        /// Nullable because it is read with GetNullableInt32; a NULL column leaves it null rather
        /// than zero.
        /// </summary>
        private static readonly PropertyInfo<int?> NotificationCountProperty = RegisterProperty<int?>(c => c.NotificationCount);
        public int? NotificationCount
        {
            get
            {
                return GetProperty<int?>(NotificationCountProperty);
            }
        }

        #endregion
        
        #region Factory Methods
        
        private MessageInfo()
        {
            /* require use of factory method */
        }

        /// <summary>
        /// Returns true unconditionally, so both factory methods always pass the permission check.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static MessageInfo GetInfo(int messageID)
        {
            if(!CanGetObject())
               throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MessageInfo"));

            // The plain int argument makes the data portal dispatch to DataPortal_Fetch(int).
            return DataPortal.Fetch<MessageInfo>(messageID);
        }

        public static MessageInfo GetLastSentMessageInfo(int partRequestID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MessageInfo"));

            // Passing a Criteria object rather than an int is what routes this call to
            // DataPortal_Fetch(Criteria).
            return DataPortal.Fetch<MessageInfo>(new Criteria(partRequestID));
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager zennotiaDb = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaDb.CreateCommand(CommandType.StoredProcedure, "Maint.MessageGet"))
            {
                // Only the message ID is sent, and only the first returned row is read. No row at
                // all raises a DataPortalException instead of returning an empty object.
                cmd.Parameters.Add(zennotiaDb.CreateParameter("@p_MessageID", criteria));                

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(/* use Reader cache */ true)))
                {
                    if(dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.MessageInfoGet, this);
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
          using (ZennotiaConnectionManager zennotiaDb = ZennotiaConnectionManager.GetMultiTennantManager())
          using (CommandWrapper cmd = zennotiaDb.CreateCommand(CommandType.StoredProcedure, "Maint.MessageGet"))
          {
            // Same procedure as the by-ID fetch, but keyed on the part request with @p_IsLastSent
            // set to true. Again, only the first row is used and an empty result throws.
            cmd.Parameters.Add(zennotiaDb.CreateParameter("@p_PartRequestID", criteria.PartRequestID));
            cmd.Parameters.Add(zennotiaDb.CreateParameter("@p_IsLastSent", true));

            using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(/* use Reader cache */ true)))
            {
              if (dr.Read())
                Fetch(dr);
              else
                throw new DataPortalException(ExceptionResources.MessageInfoGet, this);
            }
          }
        }

        /// <summary>
        /// Exists only to distinguish this query from the plain int fetch. It is serializable so it
        /// can cross the data portal.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
          private readonly int _partRequestID;

          public int PartRequestID => _partRequestID;

          public Criteria(int partRequestID)
          {
            _partRequestID = partRequestID;
          }
        }


        /// <summary>
        /// Copies the current row into the properties without calling Read, so the caller must have
        /// positioned the reader first.
        /// </summary>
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

            // The full name has a middle part only when MiddleInitial is neither NULL nor empty.
            // For example, FirstName "First", MiddleInitial "M" and LastName "Last" give "First M
            // Last", while a NULL or empty initial gives "First Last" with a single space.
            if (string.IsNullOrEmpty(rdr.GetNullableString("MiddleInitial")))
            {
                LoadProperty(CreatedUserFullNameProperty, string.Format("{0} {1}", rdr.GetString("FirstName"), rdr.GetString("LastName")));
            }
            else
            {
                LoadProperty(CreatedUserFullNameProperty, string.Format("{0} {1} {2}", rdr.GetString("FirstName"), rdr.GetNullableString("MiddleInitial"), rdr.GetString("LastName")));
            }

            LoadProperty(DocumentNumberProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(NotificationCountProperty, rdr.GetNullableInt32("NotificationCount"));
        }
        #endregion

        public static bool RequestedPartIsCanceled(int refrenceID)
        {
          return DataPortal.Execute(new RequestedPartIsCanceledCommand(refrenceID)).RequestedPartIsCanceled;
        }

        /// <summary>
        /// CSLA command object: the constructor captures the reference ID, DataPortal_Execute runs
        /// on the data portal side and stores the answer, and the caller reads it from the returned
        /// instance.
        /// </summary>
        [Serializable]
        private class RequestedPartIsCanceledCommand : CommandBase<RequestedPartIsCanceledCommand>
        {
          private readonly int _refrenceID;
          public bool RequestedPartIsCanceled => _requestedPartIsCanceled;

          private bool _requestedPartIsCanceled;

          public RequestedPartIsCanceledCommand(int referenceID)
          {
            _refrenceID = referenceID;
            // Stays false until DataPortal_Execute overwrites it.
            _requestedPartIsCanceled = false;
          }

          protected override void DataPortal_Execute()
          {
            using (ZennotiaConnectionManager zennotiaDb = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaDb.CreateCommand(CommandType.StoredProcedure, "Maint.RequestedPartIsCanceled"))
            {
              cmd.Parameters.Add(zennotiaDb.CreateParameter("@p_ReferenceID", _refrenceID));

              // The flag is true whenever the scalar call returns any object, even a zero or false
              // value, and false only when it returns null. The returned value itself is not
              // inspected.
              _requestedPartIsCanceled = !(cmd.ExecuteScalar() is null);
            }
          }
        }
    }   
}

/*
 * A CSLA business object for one inventory import queue row: the payload, store room, import type,
 * status, error message and audit dates. A root instance can be created, fetched as the first row
 * the Get procedure returns, inserted or updated through stored procedures; as a child, the list
 * constructor loads it from a reader and Child_Update sends it through the same update path.
 * SetParameters adds the status, error message and modified-date output parameter shared by insert
 * and update, and both methods read the database-assigned values back into the object afterwards.
 */
using System;
using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Business.Integration
{
    [Serializable]
    public class InventoryImportQueue : BusinessBase<InventoryImportQueue>
    {
        #region Properties
        #region Business Properties

        /// <summary>
        /// The setter uses LoadProperty, so assigning the ID neither runs rules nor marks the
        /// object dirty; the database assigns it on insert.
        /// </summary>
        public static readonly PropertyInfo<Int32> QueueIDProperty = RegisterProperty<Int32>(c => c.QueueID);
        public Int32 QueueID
        {
            get { return GetProperty(QueueIDProperty); }
            set { LoadProperty(QueueIDProperty, value); }
        }

        public static readonly PropertyInfo<String> SapStoreRoomProperty = RegisterProperty<String>(c => c.SapStoreRoom);
        public String SapStoreRoom
        {
            get { return GetProperty(SapStoreRoomProperty); }
            set { SetProperty(SapStoreRoomProperty, value); }
        }

        public static readonly PropertyInfo<String> PayloadProperty = RegisterProperty<String>(c => c.Payload);
        public String Payload
        {
            get { return GetProperty(PayloadProperty); }
            set { SetProperty(PayloadProperty, value); }
        }

        public static readonly PropertyInfo<String> ErrorMessageProperty = RegisterProperty<String>(c => c.ErrorMessage);
        public String ErrorMessage
        {
            get { return GetProperty(ErrorMessageProperty); }
            set { SetProperty(ErrorMessageProperty, value); }
        }

        /// <summary>
        /// Stored as an enum but sent to and read from the database as its integer value.
        /// </summary>
        public static readonly PropertyInfo<IXLATOInventoryImportType> InventoryImportTypeIDProperty = RegisterProperty<IXLATOInventoryImportType>(c => c.InventoryImportTypeID);
        public IXLATOInventoryImportType InventoryImportTypeID
        {
            get { return GetProperty(InventoryImportTypeIDProperty); }
            set { SetProperty(InventoryImportTypeIDProperty, value); }
        }

        public static readonly PropertyInfo<IXLATOInventoryImportStatus> InventoryImportStatusIDProperty = RegisterProperty<IXLATOInventoryImportStatus>(c => c.InventoryImportStatusID);
        public IXLATOInventoryImportStatus InventoryImportStatusID
        {
            get { return GetProperty(InventoryImportStatusIDProperty); }
            set { SetProperty(InventoryImportStatusIDProperty, value); }
        }

		/// <summary>
		/// The private setter with LoadProperty keeps callers from changing the date; it is filled
		/// only from the reader or the insert's output parameter.
		/// </summary>
		public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
		public DateTime CreatedDate
		{
			get { return GetProperty(CreatedDateProperty); }
			private set { LoadProperty(CreatedDateProperty, value); }
		}

		public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
		public DateTime ModifiedDate
		{
			get { return GetProperty(ModifiedDateProperty); }
			private set { LoadProperty(ModifiedDateProperty, value); }
		}

        #endregion
        #endregion

        #region constructors

        private InventoryImportQueue()
        { /* require use of factory method */ }

        /// <summary>
        /// Builds one list row from the reader's current record. MarkOld comes after Fetch so the
        /// loaded values describe an existing, unchanged row, and MarkAsChild lets the owning list
        /// save it.
        /// </summary>
        internal InventoryImportQueue(SafeDataReader rdr)
        {
            Fetch(rdr);
            MarkOld();
            MarkAsChild();
        }
        #endregion

        #region get id


        /// <summary>
        /// CSLA uses this value as the object's identity, so two rows with the same QueueID count
        /// as the same object.
        /// </summary>
        protected override object GetIdValue()
        {
            return this.ReadProperty<Int32>(QueueIDProperty);
        }
        #endregion
        #region rights  method

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }
        #endregion
        #region create object

        public static InventoryImportQueue NewInventoryImportQueue()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "InventoryImportQueue"));

            return DataPortal.Create<InventoryImportQueue>();
        }
        #endregion
        #region save

        /// <summary>
        /// Takes no criteria; the fetch loads the first row the Get procedure returns, and if there
        /// is none the object keeps its default values.
        /// </summary>
        public static InventoryImportQueue Get()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InventoryImportQueue"));

            return DataPortal.Fetch<InventoryImportQueue>();
        }

        /// <summary>
        /// The edit check runs for new objects too, after the add check.
        /// </summary>
        public InventoryImportQueue Save()
        {
            if (this.IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "InventoryImportQueue"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "InventoryImportQueue"));

            return base.Save();
        }
        /// <summary>
        /// When the owning list saves, this child reuses the root update procedure, so a list save
        /// writes the same status and error columns as DataPortal_Update.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }
        #endregion

        #region create

        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the client, and the rules are checked at once so a new
            // object starts with its broken rules known.
            this.CheckObjectRules();
        }
        #endregion
        #region select
        private void DataPortal_Fetch()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.InventoryImportQueueGet"))
                {

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                    }
                }
            }
        }
        #endregion

        #region update
        /// <summary>
        /// Insert and output reads sit in one TransactionScope, and BypassPropertyChecks lets the
        /// property reads and writes skip authorization and rule checks.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.InventoryImportQueueInsert"))
                    {

                        // Adds status, error message and the ModifiedDate output parameter first,
                        // which the read of @p_ModifiedDate after execution depends on.
                        this.SetParameters(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateParameter("@p_InventoryImportTypeID", (int)this.InventoryImportTypeID));
                        
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Payload", this.Payload));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SAPStoreRoom", this.SapStoreRoom));
						cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
						cmd.Parameters.Add(ctx.CreateOutParameter("@p_QueueID", System.Data.DbType.Int32));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.InventoryImportQueueNew, this);
						// The output parameters are read only after the procedure has run, and
						// dates pass through Function.ToLocalTime to match the values Fetch loads.
						this.CreatedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_CreatedDate"].Value);
						this.ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
						this.QueueID = (int) cmd.Parameters["@p_QueueID"].Value;
					}
                }
            }
        }



		/// <summary>
		/// Only status, error message and QueueID reach the update procedure, so changes to
		/// payload, store room or import type are not written by this path.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (BypassPropertyChecks)
				{
					using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.InventoryImportQueueUpdate"))
					{

						this.SetParameters(ctx, cmd);
						cmd.Parameters.Add(ctx.CreateParameter("@p_QueueID", this.QueueID));
						
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.InventoryImportQueueUpdate, this);
						// The procedure sets the modified date, and the object takes it back so it
						// matches the stored row.
						this.ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					}
				}
			}
		}
		#endregion
		#region fetch

		/// <summary>
		/// SafeDataReader returns defaults for database nulls, so a NULL ErrorMessage loads as an
		/// empty string instead of failing.
		/// </summary>
		private void Fetch(SafeDataReader rdr)
        {
            using (BypassPropertyChecks)
            {
                this.QueueID = rdr.GetInt32("QueueID");
                this.InventoryImportTypeID = (IXLATOInventoryImportType)rdr.GetInt32("InventoryImportTypeID");
                this.InventoryImportStatusID = (IXLATOInventoryImportStatus)rdr.GetInt32("InventoryImportStatusID");
                this.SapStoreRoom = rdr.GetString("SapStoreRoom");
                this.Payload = rdr.GetString("Payload");
                this.ErrorMessage = rdr.GetString("ErrorMessage");
                this.CreatedDate = Function.ToLocalTime(rdr.GetDateTime("CreatedDate"));
				this.ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
			}
        }
        #endregion
        #region set 

        /// <summary>
        /// Shared by insert and update so both send status and error message the same way and both
        /// receive the modified date back.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_InventoryImportStatusId", (int)this.InventoryImportStatusID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ErrorMessage", this.ErrorMessage));
				cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));

            }
        }
        #endregion
    }
}

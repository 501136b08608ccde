/*
 * Loads a read-only snapshot of one customer portal request through the CSLA data portal. GetInfo
 * takes either a request ID alone or a request ID plus optional repair-request and other-service
 * IDs, and the data portal routes each to the DataPortal_Fetch overload that matches the criteria
 * type. Both overloads run the stored procedure Maint.RequestGet and map its first row through
 * Fetch, which calls FetchRequest for the columns and then loads two child info lists keyed by the
 * loaded RequestID. The internal reader constructor lets code that already holds a positioned
 * reader map a row the same way, by default without child lists. TransactionExist runs a separate
 * nested command that reports whether Maint.RequestServiceGet returns any row for a repair request
 * and asset.
 */
using System;
using System.Data;
using System.Security;
using System.Security.Principal;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.CustomerPortal
{
    #region BusinessPortalRequestInfo

    /// <summary>
    /// ReadOnly Information for BpRequest object.
    /// </summary>
    [Serializable()]
    public class RequestInfo : ReadOnlyBase<RequestInfo>
    {
        #region 1. Business Rules
        #endregion
        
        #region 2. Factory Methods
        #region 2.1 Constructors
        /// <summary>
        /// Private <see cref="RequestInfo"/> constructor function
        /// </summary>
        private RequestInfo()
        { /* require use of factory method */ }

        #region 2.1.1 <see cref="NullableDataReader"/> constructor function
        /// <summary>
        /// Internal <see cref="RequestInfo"/> constructor function.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        /// <param name="bindChildList">if loading child collection.</param>
        internal RequestInfo(NullableDataReader rdr, bool bindChildList = false)
        {
            // Maps whatever row the caller's reader is positioned on; this constructor does not
            // call Read itself. With the default bindChildList of false only the row's columns are
            // loaded, and the two child list properties are left unloaded. Pass true to also fetch
            // the service lists for the row's RequestID.
            Fetch(rdr, bindChildList);
        }
        #endregion
        #endregion

        #region 2.2 CanGetObject
        /// <summary>
        /// Determines whether the current user has permission to get this object.
        /// </summary>
        /// <returns>True, if permission is allow; false, otherwise.</returns>
        public static bool CanGetObject()
        {
            // No condition is checked, so this always returns true and the guard in GetInfo(int)
            // can never throw as written. A permission rule added here takes effect in that guard.
            return true;
        }
        #endregion

        #region 2.3 Factory Method
        #region 2.3.1 request information
        /// <summary>
        /// Get the BpRequest information.
        /// </summary>
        /// <param name="requestID">The request ID.</param>
        /// <returns>BpRequest object.</returns>
        public static RequestInfo GetInfo(int requestID)
        {
            // Runs before any database work, so a denied caller gets a SecurityException naming
            // the type and no query is issued.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, 
                    typeof(RequestInfo).Name));

            // Passing a bare int makes the data portal pick DataPortal_Fetch(Int32), which sends
            // only @p_RequestID to the stored procedure.
            return DataPortal.Fetch<RequestInfo>(requestID);
        }

        /// <summary>
        /// Get the request information.
        /// </summary>
        /// <param name="requestID">The request ID.</param>
        /// <param name="repairRequestID">The repair request ID.</param>
        /// <param name="requestOtherServiceID">The request other service ID.</param>
        /// <returns>BpRequest object.</returns>
        public static RequestInfo GetInfo(int requestID, int? repairRequestID, int? requestOtherServiceID)
        {
            // Wrapping the three values in Criteria makes the data portal pick
            // DataPortal_Fetch(Criteria). Null repair-request or other-service IDs are kept as
            // null in the Criteria object and handed on as parameter values.
            return DataPortal.Fetch<RequestInfo>(new Criteria(requestID, repairRequestID, requestOtherServiceID));
        }

        #region 2.3.1.1 NullableDataReader Interface
        /// <summary>
        /// Loads a BpRequest object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The RequestID.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // The connection manager, command and reader are nested in using blocks, so each is
            // disposed when the fetch ends, including when the no-row exception is thrown.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestGet"))
                {
                    // Only the request ID is sent; the procedure receives no repair-request or
                    // other-service ID parameters on this path.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", criteria));

                    // NullableDataReader wraps the raw reader to supply the GetNullable* accessors
                    // that FetchRequest relies on for optional columns.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows are ignored. If there is no
                        // row, a DataPortalException with the RequestInfoGet message is thrown, so
                        // GetInfo never hands back an unloaded object. The true argument makes
                        // Fetch load both child lists as well.
                        if (dr.Read())
                            Fetch(dr, true);
                        else
                            throw new DataPortalException(ExceptionResources.RequestInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a RequestInfo object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The RequestID, RepairRequestID and RequestOtherServiceID.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Follows the same steps as the single-ID overload; the difference is that all three
            // criteria values are sent as parameters.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", criteria.RequestID));
                    // Nullable IDs from the criteria are passed as they stand, so a caller that
                    // supplied null sends a null value for that parameter.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairRequestID", criteria.RepairRequestID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestOtherServiceID", criteria.RequestOtherServiceID));
                    
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Same rule as the single-ID fetch: the first row is mapped with child
                        // lists, and an empty result throws instead of returning an empty object.
                        if (dr.Read())
                            Fetch(dr, true);
                        else
                            throw new DataPortalException(ExceptionResources.RequestInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Read fetch BpRequest from the NullableDataReader interface
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        private void FetchRequest(NullableDataReader rdr)
        {
            // Column names must match the Maint.RequestGet result set. Non-nullable getters such
            // as GetInt32, GetString, GetDateTime and GetBoolean are used for columns the code
            // treats as always present, and GetNullable* getters for optional ones, so changing a
            // column's nullability means changing its getter here and the property type below.
            LoadProperty(RequestIDProperty, rdr.GetInt32("RequestID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(PersonIDProperty, rdr.GetNullableInt32("PersonID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(RequestDateProperty, rdr.GetDateTime("RequestDate"));
            LoadProperty(FirstNameProperty, rdr.GetString("FirstName"));
            LoadProperty(LastNameProperty, rdr.GetString("LastName"));
            LoadProperty(PhoneProperty, rdr.GetString("Phone"));
            LoadProperty(EmailProperty, rdr.GetString("Email"));
            LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
            LoadProperty(IsLoanerProperty, rdr.GetBoolean("IsLoaner"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(ClassIDProperty, rdr.GetNullableInt32("ClassID"));
            LoadProperty(RepairGroupIDProperty, rdr.GetNullableInt32("RepairGroupID"));
            LoadProperty(GroupDescProperty, rdr.GetNullableString("GroupDesc"));
            LoadProperty(ActionDescProperty, rdr.GetNullableString("ActionDesc"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(ComponentDescProperty, rdr.GetNullableString("ComponentDesc"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(RepairRequestIDProperty, rdr.GetNullableInt32("RepairRequestID"));
            LoadProperty(IsPendingProperty, rdr.GetBoolean("IsPending"));
            LoadProperty(PortalServiceItemDescProperty, rdr.GetNullableString("PortalServiceItemDesc"));

            // The driver ID is read into a local first because it decides whether the driver name
            // columns are read at all.
            Int32? driverPersonID = rdr.GetNullableInt32("DriverPersonID");
            LoadProperty(DriverPersonIDProperty, driverPersonID);
            
            // Stays empty when the request has no driver, so DriverFullName is an empty string
            // rather than null in that case.
            string driverFullName = String.Empty;
            
            if (driverPersonID.HasValue)
            {
                string firstName = rdr.GetNullableString("DriverFirstName");
                string middleInitial = rdr.GetNullableString("DriverMiddleInitial");
                string lastName = rdr.GetNullableString("DriverLastName");

                // A blank or whitespace middle initial is dropped. Example: first "Ann", middle "
                // ", last "Lee" gives "Ann Lee"; with middle "B" it gives "Ann B Lee". A null
                // first or last name concatenates as empty text, so first null and last "Lee"
                // gives " Lee".
                driverFullName = String.IsNullOrWhiteSpace(middleInitial) 
                    ? firstName + " " + lastName
                    : firstName + " " + middleInitial + " " + lastName;
            }

            // DriverFullName has no column of its own; its value is always the name built just
            // above.
            LoadProperty(DriverFullNameProperty, driverFullName);
            LoadProperty(RequestUrgencyIDProperty, rdr.GetNullableInt32("RequestUrgencyID"));
            LoadProperty(RequestUrgencyDescProperty, rdr.GetNullableString("RequestUrgencyDesc"));
            LoadProperty(RequestOtherServiceIDProperty, rdr.GetNullableInt32("RequestOtherServiceID"));
            LoadProperty(AlertCodeProperty, rdr.GetNullableString("AlertCode"));
            LoadProperty(AlertDescriptionProperty, rdr.GetNullableString("AlertDescription"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
            LoadProperty(OrganizationDescProperty, rdr.GetString("OrganizationDesc"));
            // Must run after Organization and OrganizationDesc are loaded, because ReadProperty
            // reads the values already stored. Example: description "North Depot" and code "N01"
            // give "North Depot [N01]". The result is computed once here and not rebuilt when
            // read.
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", ReadProperty(OrganizationDescProperty), ReadProperty(OrganizationProperty)));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetNullableInt32("RepairGroupComponentActionID"));
            LoadProperty(RepairReasonIDProperty, rdr.GetNullableInt32("RepairReasonID"));
            LoadProperty(RepairScheduleIDProperty, rdr.GetNullableInt32("RepairScheduleID"));
            LoadProperty(IsBillableProperty, rdr.GetNullableBoolean("IsBillable"));
            LoadProperty(CustomerAppointmentDateTimeProperty, rdr.GetNullableDateTime("CustomerAppointmentDateTime"));
            LoadProperty(CustomDataProperty, rdr.GetNullableString("CustomData"));
        }

        /// <summary>
        /// Read fetch BpRequest and child collection from the NullableDataReader interface.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        /// <param name="bindChildList">if loading child collection.</param>
        private void Fetch(NullableDataReader rdr, bool bindChildList)
        {
            // Columns are mapped first so that RequestID is loaded before the child lists are
            // requested by it.
            FetchRequest(rdr);
            
            if (bindChildList)
            {
                // Each child list is obtained through its own GetInfoList call using the RequestID
                // just loaded. These lines only run when bindChildList is true; otherwise both
                // list properties stay unloaded.
                LoadProperty(RequestServiceInfoListProperty, FASTER.BusinessInfo.CustomerPortal.RequestServiceInfoList.GetInfoList(ReadProperty(RequestIDProperty)));
                LoadProperty(RequestOtherServiceInfoListProperty, FASTER.BusinessInfo.CustomerPortal.RequestOtherServiceInfoList.GetInfoList(ReadProperty(RequestIDProperty)));
            }
        }
        #endregion
        #endregion
        #endregion
        #endregion

        #region 3. Command Methods
        /// <summary>
        /// Check to see if Request Service exist or not
        /// </summary>
        /// <param name="repairRequestID">The repair request ID.</param>
        /// <param name="assetID">The asset ID.</param>
        /// <returns>True if found; false, otherwise.</returns>
        public static bool TransactionExist(int repairRequestID, int assetID)
        {
            // The command carries its inputs to DataPortal_Execute and its result back out.
            var command = new TransactionExistCommand(repairRequestID, assetID);
            // The reference is replaced with the object the data portal returns, because the
            // result must be read from that returned command rather than from the one that was
            // sent.
            command = DataPortal.Execute<TransactionExistCommand>(command);
            return command.Exist;
        }
        #endregion

        #region 5. Inner Class

        #region 5.1 Criteria
        /// <summary>
        /// Criteria for fetching a request.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            #region 5.1.2 Factory Methods
            #region 5.1.2.1 Constructors

            /// <summary>
            /// Criteria constructor function.
            /// </summary>
            /// <param name="requestID">The request ID</param>
            /// <param name="repairRequestID">The repair request ID</param>
            /// <param name="requestOtherServiceID">The request other service ID</param>
            public Criteria(int requestID, int? repairRequestID, int? requestOtherServiceID)
            {
                // The values are set once here and held in readonly fields, so a Criteria cannot
                // change after it is handed to the data portal. The class is marked Serializable
                // so it can cross the data portal boundary.
                _requestID = requestID;
                _repairRequestID = repairRequestID;
                _requestOtherServiceID = requestOtherServiceID;
            }
            #endregion
            #endregion

            #region 5.1.3 Properties
            /// <summary>
            /// Always holds a value; unlike the other two criteria fields it cannot be null.
            /// </summary>
            private readonly int _requestID;

            /// <summary>
            /// Get the request ID.
            /// </summary>
            public int RequestID
            {
                get { return _requestID; }
            }

            /// <summary>
            /// May be null, in which case the fetch sends a null repair request ID.
            /// </summary>
            private readonly int? _repairRequestID;

            /// <summary>
            /// Get the repair request ID.
            /// </summary>
            public int? RepairRequestID
            {
                get { return _repairRequestID; }
            }

            /// <summary>
            /// May be null, in which case the fetch sends a null other-service ID.
            /// </summary>
            private readonly int? _requestOtherServiceID;

            /// <summary>
            /// Get the other service request ID.
            /// </summary>
            public int? RequestOtherServiceID
            {
                get
                {
                    return _requestOtherServiceID;
                }
            }
            #endregion
        }
        #endregion

        #region 5.2 TransactionExistCommand
        /// <summary>
        /// Command to check if Request Service exist or not
        /// </summary>
        [Serializable()]
        private class TransactionExistCommand: CommandBase<TransactionExistCommand>
        {
            #region 5.2.1 Variables
            /// <summary>
            /// Inputs are readonly and fixed at construction; only _exist changes, and only inside
            /// DataPortal_Execute.
            /// </summary>
            private readonly int _repairRequestID;
            private readonly int _assetID;

            /// <summary>
            /// Result flag, returned through Exist after the data portal has executed the command.
            /// </summary>
            private bool _exist;
            #endregion

            #region 5.2.2 Factory Methods
            #region 5.2.2.1 Constructors

            /// <summary>
            /// Class constructor defining this command function.
            /// </summary>
            /// <param name="repairRequestID">The repair request ID.</param>
            /// <param name="assetID">The asset ID.</param>
            public TransactionExistCommand(int repairRequestID, int assetID)
            {
                // Starts false so a query that returns no rows leaves the answer as not found.
                _exist = false;
                _repairRequestID = repairRequestID;
                _assetID = assetID;
            }
            #endregion

            #region 5.2.2.2 Execute here

            /// <summary>
            /// Scalar execution for data portal command: Execute a method running server-side.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                // Uses the same nested using pattern as the fetches, so the manager, command and
                // reader are disposed whether the query succeeds or throws.
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceGet"))
                    {
                        // The repair request ID and asset ID are the only inputs sent to
                        // Maint.RequestServiceGet.
                        cmd.Parameters.Add(mgr.CreateParameter("@p_RepairRequestID", _repairRequestID));
                        cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", _assetID));
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Only the presence of a row matters; no column values are read. One
                            // or more rows set the flag to true, and zero rows leave it false.
                            if (dr.Read())
                                _exist = true;
                        }
                    }
                }
            }
            #endregion
            #endregion

            #region 5.2.3 Properties
            /// <summary>
            /// Gets whether the request service exists.
            /// </summary>
            public bool Exist
            {
                // Holds the result only after DataPortal_Execute has run; on a freshly constructed
                // command it is false.
                get { return _exist; }
            }
            #endregion
        }
        #endregion

        #endregion

        #region 7. Property Get/Set
        /// <summary>
        /// Properties are registered in two styles: this one passes the name and a friendly name as
        /// strings, which must match the public property name, while the lambda form used by others
        /// takes the name from the expression. Each registered field is the key used by
        /// LoadProperty, ReadProperty and GetProperty.
        /// </summary>
        private static readonly PropertyInfo<Int32> RequestIDProperty = RegisterProperty<Int32>(typeof(RequestInfo), new PropertyInfo<Int32>("RequestID", "Request ID"));
        /// <summary>
        /// Return request ID.
        /// </summary>
        public Int32 RequestID
        {
            get { return GetProperty(RequestIDProperty); }
        }

        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(typeof(RequestInfo), new PropertyInfo<Int32>("AssetID", "Asset ID"));
        /// <summary>
        /// Return asst ID.
        /// </summary> 
        public Int32 AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// Lambda registration; the property name comes from c.PersonID, so renaming the property
        /// keeps the registration in step.
        /// </summary>
        private static readonly PropertyInfo<Int32?> PersonIDProperty = RegisterProperty<Int32?>(c => c.PersonID);
        /// <summary>
        /// Return person ID.
        /// </summary>
        public Int32? PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        private static readonly PropertyInfo<Int32> MaintShopIDProperty = RegisterProperty<Int32>(typeof(RequestInfo), new PropertyInfo<Int32>("MaintShopID", "Maint Shop ID"));
        /// <summary>
        /// Return maint shop ID.
        /// </summary>
        public Int32 MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> RequestDateProperty = RegisterProperty<DateTime>(typeof(RequestInfo), new PropertyInfo<DateTime>("RequestDate", "Request Date"));
        /// <summary>
        /// Return request date.
        /// </summary>
        public DateTime RequestDate
        {
            // The stored value is the database value as read; Function.ToLocalTime is applied on
            // every get, so the value returned here can differ from the one stored.
            get { return Function.ToLocalTime(GetProperty(RequestDateProperty)); }
        }

        private static readonly PropertyInfo<String> FirstNameProperty = RegisterProperty<String>(typeof(RequestInfo), new PropertyInfo<String>("FirstName", "First Name"));
        /// <summary>
        /// Return first name.
        /// </summary>
        public String FirstName
        {
            get { return GetProperty(FirstNameProperty); }
        }

        private static readonly PropertyInfo<String> LastNameProperty = RegisterProperty<String>(typeof(RequestInfo), new PropertyInfo<String>("LastName", "Last Name"));
        /// <summary>
        /// Return last name.
        /// </summary>
        public String LastName
        {
            get { return GetProperty(LastNameProperty); }
        }

        private static readonly PropertyInfo<String> EmailProperty = RegisterProperty<String>(typeof(RequestInfo), new PropertyInfo<String>("Email", "Email"));
        /// <summary>
        /// Return email address.
        /// </summary>    
        public String Email
        {
            get { return GetProperty(EmailProperty); }
        }

        /// <summary>
        /// Loaded by FetchRequest through GetNullableString, so it can hold null when the column
        /// has no value.
        /// </summary>
        private static readonly PropertyInfo<String> CustomDataProperty = RegisterProperty<String>(typeof(RequestInfo), new PropertyInfo<String>("CustomData", "CustomData"));
        /// <summary>
        /// Return custom data.
        /// </summary>
        public String CustomData
        {
            get { return GetProperty(CustomDataProperty); }
        }

        private static readonly PropertyInfo<String> PhoneProperty = RegisterProperty<String>(typeof(RequestInfo), new PropertyInfo<String>("Phone", "Phone"));
        /// <summary>
        /// Return contact number.
        /// </summary>
        public String Phone
        {
            get { return GetProperty(PhoneProperty); }
        }

        /// <summary>
        /// Loaded through GetNullableString, so it can be null, unlike FirstName, LastName, Phone
        /// and Email, which use GetString.
        /// </summary>
        private static readonly PropertyInfo<String> CommentProperty = RegisterProperty<String>(typeof(RequestInfo), new PropertyInfo<String>("Comment", "Comment"));
        /// <summary>
        /// Return contact comment.
        /// </summary>
        public String Comment
        {
            get { return GetProperty(CommentProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsLoanerProperty = RegisterProperty<Boolean>(typeof(RequestInfo), new PropertyInfo<Boolean>("IsLoaner", "Is Loaner"));
        /// <summary>
        /// Return is loaner flag.
        /// </summary>
        public Boolean IsLoaner
        {
            get { return GetProperty(IsLoanerProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(typeof(RequestInfo), new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Return is obsolete flag.
        /// </summary>
        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(RequestInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Return created date.
        /// </summary>
        public DateTime CreatedDate
        {
            // Like RequestDate, stored as read and passed through Function.ToLocalTime on each
            // get.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(typeof(RequestInfo), new PropertyInfo<Int32>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Return created user ID.
        /// </summary>
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(RequestInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Return modified date.
        /// </summary>
        public DateTime ModifiedDate
        {
            // Stored as read and passed through Function.ToLocalTime on each get, like the other
            // dates.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(typeof(RequestInfo), new PropertyInfo<Int32>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Return modified user ID.
        /// </summary>
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<Int32?> ClassIDProperty = RegisterProperty<Int32?>(c => c.ClassID);
        /// <summary>
        /// Return class ID.
        /// </summary>
        public Int32? ClassID
        {
            get { return GetProperty(ClassIDProperty); }
        }

        private static readonly PropertyInfo<Int32?> RepairGroupIDProperty = RegisterProperty<Int32?>(c => c.RepairGroupID);
        /// <summary>
        /// Return repair group ID.
        /// </summary>
        public Int32? RepairGroupID
        {
            get { return GetProperty(RepairGroupIDProperty); }
        }

        /// <summary>
        /// Loaded through GetString, which the mapper uses for columns it treats as always present.
        /// </summary>
        private static readonly PropertyInfo<String> AssetNumberProperty = RegisterProperty<String>(c => c.AssetNumber);
        /// <summary>
        /// Return asset number.
        /// </summary>
        public String AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<String> GroupDescProperty = RegisterProperty<String>(c => c.GroupDesc);
        /// <summary>
        /// Return group description.
        /// </summary>
        public String GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }

        private static readonly PropertyInfo<String> ActionDescProperty = RegisterProperty<String>(c => c.ActionDesc);
        /// <summary>
        /// Return action description.
        /// </summary>
        public String ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }

        private static readonly PropertyInfo<String> MaintShopDescProperty = RegisterProperty<String>(c => c.MaintShopDesc);
        /// <summary>
        /// Return maint shop description.
        /// </summary>
        public String MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        private static readonly PropertyInfo<String> ComponentDescProperty = RegisterProperty<String>(c => c.ComponentDesc);
        /// <summary>
        /// Return component description.
        /// </summary>
        public String ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        /// <summary>
        /// Also decides, during FetchRequest, whether the driver name columns are read and
        /// DriverFullName is built.
        /// </summary>
        private static readonly PropertyInfo<Int32?> DriverPersonIDProperty = RegisterProperty<Int32?>(c => c.DriverPersonID);
        /// <summary>
        /// Return driver person's ID.
        /// </summary>
        public Int32? DriverPersonID
        {
            get
            {
                return GetProperty(DriverPersonIDProperty);
            }
        }

        /// <summary>
        /// Registered like a column property, but FetchRequest fills it from the built driver name
        /// rather than from a column of its own.
        /// </summary>
        private static readonly PropertyInfo<string> DriverFullNameProperty = RegisterProperty<string>(c => c.DriverFullName);
        /// <summary>
        /// Return driver person's full name.
        /// </summary>    
        public string DriverFullName
        {
            get
            {
                // Returns the name built during FetchRequest, or an empty string when
                // DriverPersonID was null.
                return GetProperty(DriverFullNameProperty);
            }
        }

        /// <summary>
        /// Read from the row as a nullable value, independent of the RepairRequestID given in
        /// Criteria.
        /// </summary>
        private static readonly PropertyInfo<Int32?> RepairRequestIDProperty = RegisterProperty<Int32?>(typeof(RequestInfo), new PropertyInfo<Int32?>("RepairRequestID", "Repair Request ID"));
        /// <summary>
        /// Return Repair request ID.
        /// </summary> 
        public Int32? RepairRequestID
        {
            get { return GetProperty(RepairRequestIDProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsPendingProperty = RegisterProperty<Boolean>(typeof(RequestInfo), new PropertyInfo<Boolean>("IsPending", "Is Pending"));
        /// <summary>
        /// Return Is Pending flag.
        /// </summary>
        public Boolean IsPending
        {
            get { return GetProperty(IsPendingProperty); }
        }

        private static readonly PropertyInfo<String> PortalServiceItemDescProperty = RegisterProperty<String>(c => c.PortalServiceItemDesc);
        /// <summary>
        /// Return service item description.
        /// </summary>
        public String PortalServiceItemDesc
        {
            get { return GetProperty(PortalServiceItemDescProperty); }
        }

        /// <summary>
        /// Loaded only when Fetch runs with bindChildList true, which both DataPortal_Fetch
        /// overloads do and the reader constructor does only on request.
        /// </summary>
        private static readonly PropertyInfo<RequestServiceInfoList> RequestServiceInfoListProperty = RegisterProperty<RequestServiceInfoList>(typeof(RequestInfo), new PropertyInfo<RequestServiceInfoList>("RequestServiceInfoList", "Request Service Info List"));
        /// <summary>
        /// Return RequestServiceInfoList.
        /// </summary> 
        public RequestServiceInfoList RequestServiceInfoList
        {
            get { return GetProperty(RequestServiceInfoListProperty); }
        }

        private static readonly PropertyInfo<Int32?> RequestOtherServiceIDProperty = RegisterProperty<Int32?>(c => c.RequestOtherServiceID);
        /// <summary>
        /// Return Request other service's ID.
        /// </summary>
        public Int32? RequestOtherServiceID
        {
            get
            {
                return GetProperty(RequestOtherServiceIDProperty);
            }
        }

        /// <summary>
        /// Loaded under the same condition as RequestServiceInfoList, by a separate GetInfoList
        /// call keyed by RequestID.
        /// </summary>
        private static readonly PropertyInfo<RequestOtherServiceInfoList> RequestOtherServiceInfoListProperty = RegisterProperty<RequestOtherServiceInfoList>(c => c.RequestOtherServiceInfoList);
        /// <summary>
        /// Return RequestOtherServiceInfoList.
        /// </summary> 
        public RequestOtherServiceInfoList RequestOtherServiceInfoList
        {
            get { return GetProperty(RequestOtherServiceInfoListProperty); }
        }

        private static readonly PropertyInfo<Int32?> RequestUrgencyIDProperty = RegisterProperty<Int32?>(c => c.RequestUrgencyID);
        /// <summary>
        /// Return service urgency's ID.
        /// </summary>
        public Int32? RequestUrgencyID
        {
            get
            {
                return GetProperty(RequestUrgencyIDProperty);
            }
        }
        
        private static readonly PropertyInfo<string> RequestUrgencyDescProperty = RegisterProperty<string>(c => c.RequestUrgencyDesc);
        /// <summary>
        /// Return service urgency Description.
        /// </summary> 
        public string RequestUrgencyDesc
        {
            get { return GetProperty(RequestUrgencyDescProperty); }
        }

        private static readonly PropertyInfo<String> AlertCodeProperty = RegisterProperty<String>(c => c.AlertCode);
        /// <summary>
        /// Return Alert Code.
        /// </summary> 
        public String AlertCode
        {
            get { return GetProperty(AlertCodeProperty); }
        }

        private static readonly PropertyInfo<String> AlertDescriptionProperty = RegisterProperty<String>(c => c.AlertDescription);
        /// <summary>
        /// Return Alert Description
        /// </summary>
        public String AlertDescription
        {
            get { return GetProperty(AlertDescriptionProperty); }
        }

        /// <summary>
        /// Organization property.
        /// </summary>
        static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);

        /// <summary>
        /// Gets the organization.
        /// </summary>
        /// <value>The organization.</value>
        public string Organization
        {
            get
            {
                return GetProperty(OrganizationProperty);
            }
        }

        /// <summary>
        /// Organization description property.
        /// </summary>
        static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);

        /// <summary>
        /// Gets the organization description.
        /// </summary>
        /// <value>The organization description.</value>
        public string OrganizationDesc
        {
            get
            {
                return GetProperty(OrganizationDescProperty);
            }
        }

        /// <summary>
        /// User select organization value - [Org Desc] [Org Code].
        /// </summary>
        static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);

        /// <summary>
        /// Gets the organization description and code.
        /// </summary>
        /// <remarks>
        /// User select organization value - [Org Desc] [Org Code].
        /// </remarks>
        /// <value>The organization description and code.</value>
        public string OrganizationEx
        {
            get
            {
                // Returns the combined "description [code]" text that FetchRequest built from the
                // two organization values.
                return GetProperty(OrganizationExProperty);
            }
        }

        private static readonly PropertyInfo<Int32?> RepairGroupComponentActionIDProperty = RegisterProperty<Int32?>(c => c.RepairGroupComponentActionID);
        /// <summary>
        /// Return repair group component action ID.
        /// </summary>
        public Int32? RepairGroupComponentActionID
        {
            get
            {
                return GetProperty(RepairGroupComponentActionIDProperty);
            }
        }

        private static readonly PropertyInfo<Int32?> RepairReasonIDProperty = RegisterProperty<Int32?>(c => c.RepairReasonID);
        /// <summary>
        /// Return Repair reason ID
        /// </summary>
        public Int32? RepairReasonID
        {
            get
            {
                return GetProperty(RepairReasonIDProperty);
            }
        }

        private static readonly PropertyInfo<Int32?> RepairScheduleIDProperty = RegisterProperty<Int32?>(c => c.RepairScheduleID);
        /// <summary>
        /// Return repair schedule ID
        /// </summary>
        public Int32? RepairScheduleID
        {
            get
            {
                return GetProperty(RepairScheduleIDProperty);
            }
        }

        /// <summary>
        /// Nullable, so a request can report billable, not billable, or no value when the column is
        /// null.
        /// </summary>
        private static readonly PropertyInfo<Boolean?> IsBillableProperty = RegisterProperty<Boolean?>(c => c.IsBillable);
        /// <summary>
        /// Return is billable.
        /// </summary>
        public Boolean? IsBillable
        {
            get
            {
                return GetProperty(IsBillableProperty);
            }
        }

        private static readonly PropertyInfo<DateTime?> CustomerAppointmentDateTimeProperty = RegisterProperty<DateTime?>(c => c.CustomerAppointmentDateTime);
        /// <summary>
        /// Return customer appointment date and time.
        /// </summary>
        public DateTime? CustomerAppointmentDateTime
        {
            // Uses the nullable overload of Function.ToLocalTime, so a request with no appointment
            // keeps a null value.
            get { return Function.ToLocalTime(GetProperty(CustomerAppointmentDateTimeProperty)); }
        }

        #endregion
    }

    #endregion
}

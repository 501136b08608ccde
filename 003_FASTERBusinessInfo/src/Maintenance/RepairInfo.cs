/*
 * Loads a read-only snapshot of one repair from the Maint.RepairGet stored procedure through the
 * CSLA data portal. The public GetInfo overloads hand a criteria value to DataPortal.Fetch, which
 * runs the DataPortal_Fetch with the matching parameter. That method reads the first row and
 * passes it to Fetch, which calls FetchWebService for the core fields and then loads the rest. The
 * sublet, labor and parts-issue lists are loaded during the fetch when isChild is true, and
 * otherwise on first access to their getters, keyed by RepairID. Static helpers run private
 * command objects for costs, existence checks and descriptions, and turn three lookup codes into a
 * group-component-action ID.
 */
#region Using Directives

using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

#endregion

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairInfo object.
    /// </summary>
    [Serializable] 
    public class RepairInfo : ReadOnlyBase<RepairInfo>
    {
        #region Business Properties

        /// <summary>
        /// Returns the Work Order Status property.
        /// </summary>
        public string WorkOrderStatus
        {
            // Comes from a nullable column that only the full Fetch reads, so it is null both for
            // null data and for objects built by the web-service or child-only constructors.
            get { return GetProperty(WorkOrderStatusProperty); }
        }

        /// <summary>
        /// Returns the Repair ID property.
        /// </summary>
        public int RepairID  
        {
            // Every construction path loads this key, including the web-service and child-only
            // ones. The lazy list getters below read it as their filter, so it must be in place
            // before any of them runs.
            get { return GetProperty(RepairIDProperty); }
        }

        /// <summary>
        /// Returns the Document ID property.
        /// </summary>
        public int DocumentID  
        {
            // Loaded only by the full Fetch from the DocumentID column. It stays 0 for objects
            // made by the web-service or child-only constructors.
            get { return GetProperty(DocumentIDProperty); }
        }

        /// <summary>
        /// Returns the Repair Status ID property.
        /// </summary>
        public int RepairStatusID  
        {
            get { return GetProperty(RepairStatusIDProperty); }
        }

        /// <summary>
        /// Returns the Priority ID property.
        /// </summary>
        public int? PriorityID  
        {
            // Read with GetNullableInt32, so a null column gives a null here rather than 0.
            get { return GetProperty(PriorityIDProperty); }
        }

        /// <summary>
        /// Returns the Repair Reason ID property.
        /// </summary>
        public int RepairReasonID  
        {
            get { return GetProperty(RepairReasonIDProperty); }
        }

        /// <summary>
        /// Returns the Repair Reason property.
        /// </summary>
        public string RepairReason
        {
            // Holds the same Reason column that FetchWebService uses as the first segment of
            // RepairDesc.
            get { return GetProperty(RepairReasonProperty); }
        }

        /// <summary>
        /// Returns the Repair Schedule ID property.
        /// </summary>
        public int RepairScheduleID  
        {
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        /// <summary>
        /// Returns the Is Billable property.
        /// </summary>
        public bool IsBillable  
        {
            // FetchWebService sets this first, because it picks the Billable or Non-Billable
            // segment of RepairDesc. The full Fetch then loads it again from the same column, so
            // both paths end with the same value.
            get { return GetProperty(IsBillableProperty); }
        }

        /// <summary>
        /// Returns the Created Date property.
        /// </summary>
        public DateTime CreatedDate  
        {
            // The stored field keeps the value as read from the row, and each get passes it
            // through Function.ToLocalTime. ModifiedDate is converted once at load time instead,
            // so a ReadProperty on CreatedDateProperty returns the unconverted value.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Returns the Modified Date property.
        /// </summary>
        public DateTime ModifiedDate  
        {
            // Holds the value already converted through Function.ToLocalTime in Fetch, so this
            // getter returns it unchanged.
            get { return GetProperty(ModifiedDateProperty); }
            // The private setter uses LoadProperty, so the assignment in Fetch skips property
            // authorization and business rules, as loading a read-only object needs.
            private set { LoadProperty(ModifiedDateProperty,value); }
        }

        /// <summary>
        /// Returns the Warranty Claim ID property.
        /// </summary>
        public int? WarrantyClaimID  
        {
            // The three nullable IDs here come from GetNullableInt32, so a database null stays
            // null instead of becoming 0.
            get { return GetProperty(WarrantyClaimIDProperty); }
        }

        /// <summary>
        /// Returns the Asset Warranty Type ID property.
        /// </summary>
        public int? AssetWarrantyTypeID  
        {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
        }

        /// <summary>
        /// Returns the Labor Standard ID property.
        /// </summary>
        public int? LaborStandardID  
        {
            get { return GetProperty(LaborStandardIDProperty); }
        }

        /// <summary>
        /// Returns the Sublet Info List property.
        /// </summary>
        public SubletInfoList SubletInfoList
        {
            get
            {
                // This is a lazy load. On first access the field is absent, so the list is fetched
                // with the RepairID already held and stored. After that FieldExists is true and
                // later reads return the same list without a second query. When Fetch ran with
                // isChild true the list is already present and this branch is skipped.
                Logger.Comment("Child Object SubletInfoList Called");
                if (!FieldManager.FieldExists(SubletInfoListProperty))
                {
                    Logger.Info("UserOrganizationList Child Loaded");
                    // ReadProperty reads the key without an authorization check. If RepairID was
                    // never loaded, the fetch runs with 0.
                    LoadProperty(SubletInfoListProperty, SubletInfoList.GetInfoList(null, ReadProperty(RepairIDProperty)));
                }
                return GetProperty(SubletInfoListProperty);
            }
        }


        /// <summary>
        /// Returns the Labor Info List property.
        /// </summary>
        public LaborInfoList LaborInfoList
        {
            get
            {
                Logger.Comment("Child Object LaborInfoList Called");
                // Follows the same lazy pattern as the sublet list: the first access fetches by
                // RepairID, and later accesses reuse the stored list.
                if (!FieldManager.FieldExists(LaborInfoListProperty))
                {
                    Logger.Info("LaborInfoListProperty Child Loaded");
                    LoadProperty(LaborInfoListProperty, LaborInfoList.GetInfoList(null, ReadProperty(RepairIDProperty)));
                }
                return GetProperty(LaborInfoListProperty);
            }
        }


        /// <summary>
        /// Returns the Parts Issue Info List property.
        /// </summary>
        public PartsIssueInfoList PartsIssueInfoList
        {
            get
            {
                Logger.Comment("Child Object PartsIssueInfoList Called");
                // Follows the same lazy pattern: the first access fetches by RepairID unless Fetch
                // already loaded the list as a child.
                if (!FieldManager.FieldExists(PartsIssueInfoListProperty))
                {
                    Logger.Info("PartsIssueInfoListProperty Child Loaded");
                    LoadProperty(PartsIssueInfoListProperty, PartsIssueInfoList.GetInfoList(null, ReadProperty(RepairIDProperty)));
                }
                return GetProperty(PartsIssueInfoListProperty);
            }
        }



        /// <summary>
        /// Returns the Status property.
        /// </summary>
        public string Status
        {
            // Set from the Status column by FetchWebService and again by the full Fetch. It is one
            // of the four fields a web-service object carries.
            get { return GetProperty(StatusProperty); }
        }

        /// <summary>
        /// Returns the Priority Desc property.
        /// </summary>
        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
        }

        /// <summary>
        /// Returns the Group Desc property.
        /// </summary>
        public string GroupDesc
        {
            // Holds the plain group text. The same column is also the first part of
            // GroupComponentAction, GroupComponentActionDesc and RepairDesc.
            get { return GetProperty(GroupDescProperty); }
        }

        /// <summary>
        /// Returns the Repair Group ID property.
        /// </summary>
        public int RepairGroupID
        {
            get { return GetProperty(RepairGroupIDProperty); }
        }

        /// <summary>
        /// Returns the Component Desc property.
        /// </summary>
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        /// <summary>
        /// Returns the Action Desc property.
        /// </summary>
        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }

        /// <summary>
        /// Returns the Group Component Action property.
        /// </summary>
        public string GroupComponentAction
        {
            // Built in Fetch as group, component and action joined by " - ". For example, Engine,
            // Pump and Replace give "Engine - Pump - Replace".
            get { return GetProperty(GroupComponentActionProperty); }
        }

        /// <summary>
        /// Returns the Repair Desc property.
        /// </summary>
        public string RepairDesc
        {
            // Built in FetchWebService as Reason/Group/Component/Action/Billable or
            // Non-Billable/Schedule. For example, a billable repair reads
            // "Breakdown/Engine/Pump/Replace/Billable/Weekly".
            get { return GetProperty(RepairDescProperty); }
        }

        /// <summary>
        /// Returns the Group Component Action Desc property.
        /// </summary>
        public string GroupComponentActionDesc
        {
            // Holds the same three parts as GroupComponentAction but joined with "/", for example
            // "Engine/Pump/Replace".
            get { return GetProperty(GroupComponentActionDescProperty); }
        }

        /// <summary>
        /// Returns the Technician ID property.
        /// </summary>
        public int? TechnicianID
        {
            // Null when the row has no technician. In that case the name fields below come from
            // nullable columns and may also be null.
            get { return GetProperty(TechnicianIDProperty); }
        }

        /// <summary>
        /// Returns the Maint Shop ID property.
        /// </summary>
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        /// <summary>
        /// Returns the Person First Name property.
        /// </summary>
        public string PersonFirstName
        {
            get { return GetProperty(PersonFirstNameProperty); }
        }

        /// <summary>
        /// Returns the Person Last Name property.
        /// </summary>
        public string PersonLastName
        {
            get { return GetProperty(PersonLastNameProperty); }
        }

        /// <summary>
        /// Returns the Repair Group Component Action ID property.
        /// </summary>
        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        /// <summary>
        /// Returns the Asset Number property.
        /// </summary>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// Returns the Organization Ex property.
        /// </summary>
        public string OrganizationEx
        {
            // Built as "OrganizationDesc [Organization]". For example, "North Depot" and "ND" give
            // "North Depot [ND]". When either column is null, string.Format leaves that part
            // empty, as in " [ND]".
            get { return GetProperty(OrganizationExProperty); }
        }

        /// <summary>
        /// Returns the Person Full Name property.
        /// </summary>
        public string PersonFullName
        {
            // Built from the two name fields after they are loaded and joined with one space, for
            // example "Ann Lee". A null last name gives "Ann " with a trailing space.
            get { return GetProperty(PersonFullNameProperty); }
        }

        /// <summary>
        /// Returns the Maint Shop Desc property.
        /// </summary>
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        /// <summary>
        /// Returns the Repair Group property.
        /// </summary>
        public string RepairGroup
        {
            // Comes from the Group column, which is separate from GroupDesc. The two are loaded
            // independently.
            get { return GetProperty(RepairGroupProperty); }
        }

        /// <summary>
        /// Returns the Asset ID property.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// Returns the Alert property.
        /// </summary>
        public string Alert
        {
            // Loaded only when the Alert column is not DBNull. Otherwise it keeps the property's
            // default.
            get { return GetProperty(AlertProperty); }
        }

        /// <summary>
        /// Returns the Alert Description property.
        /// </summary>
        public string AlertDescription
        {
            get { return GetProperty(AlertDescriptionProperty); }
        }

        /// <summary>
        /// Returns the Alert ID property.
        /// </summary>
        public int AlertID
        {
            // Loaded only when the AlertID column is not DBNull. Otherwise it stays 0, so 0 means
            // the repair has no alert.
            get { return GetProperty(AlertIDProperty); }
            private set { LoadProperty(AlertIDProperty, value); }
        }

        /// <summary>
        /// Returns the Priority property.
        /// </summary>
        public string Priority
        {
            get { return GetProperty(PriorityProperty); }
        }

        /// <summary>
        /// Returns the Repair Schedule property.
        /// </summary>
        public string RepairSchedule
        {
            // Holds the same Schedule column that ends RepairDesc, read here as nullable.
            get { return GetProperty(RepairScheduleProperty); }
        }

        /// <summary>
        /// Returns the Labor Standard Desc property.
        /// </summary>
        public string LaborStandardDesc
        {
            get { return GetProperty(LaborStandardDescProperty); }
        }

        /// <summary>
        /// Returns the Maint Shop property.
        /// </summary>
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }

        /// <summary>
        /// Returns the Organization property.
        /// </summary>
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        /// <summary>
        /// Returns the Organization Desc property.
        /// </summary>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        /// <summary>
        /// Returns the Estimated Hours property.
        /// </summary>
        public decimal? EstimatedHours
        {
            get { return GetProperty(EstimatedHoursProperty); }
            // The private setters from here down are assigned only at the end of Fetch. They call
            // LoadProperty so that loading needs no write permission.
            private set { LoadProperty(EstimatedHoursProperty, value); }
        }

        /// <summary>
        /// Returns the Estimated Start Date property.
        /// </summary>
        public DateTime? EstimatedStartDate
        {
            get { return GetProperty(EstimatedStartDateProperty); }
            // Fetch stores this after passing the nullable column through Function.ToLocalTime, so
            // it holds local time, or null when the column is null.
            private set { LoadProperty(EstimatedStartDateProperty, value); }
        }

        /// <summary>
        /// Returns the Time Standard Hours property.
        /// </summary>
        public decimal? TimeStandardHours
        {
            get { return GetProperty(TimeStandardHoursProperty); }
            private set { LoadProperty(TimeStandardHoursProperty, value); }
        }

        /// <summary>
        /// Returns the Time Standard ID property.
        /// </summary>
        public int? TimeStandardID
        {
            get { return GetProperty(TimeStandardIDProperty); }
            private set { LoadProperty(TimeStandardIDProperty, value); }
        }

        /// <summary>
        /// Returns the Repair Code property.
        /// </summary>
        public string RepairCode
        {
            get { return GetProperty(RepairCodeProperty); }
            // Fetch loads this with GetString rather than GetNullableString, unlike most text
            // columns here.
            private set { LoadProperty(RepairCodeProperty, value); }
        }

        #endregion

        #region Property Registration

        /// <summary>
        /// Each field registers a managed property with CSLA by naming its public property in the
        /// lambda. The getters, LoadProperty and ReadProperty calls all use these objects as keys.
        /// A new property needs a field here, a getter above and a load in Fetch.
        /// </summary>
        public static readonly PropertyInfo<string> WorkOrderStatusProperty = RegisterProperty<string>(c => c.WorkOrderStatus);
        public static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public static readonly PropertyInfo<int> RepairStatusIDProperty = RegisterProperty<int>(c => c.RepairStatusID);
        public static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(c => c.PriorityID);
        public static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(c => c.RepairReasonID);
        public static readonly PropertyInfo<string> RepairReasonProperty = RegisterProperty<string>(c => c.RepairReason);
        public static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(c => c.RepairScheduleID);
        public static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(c => c.IsBillable);
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public static readonly PropertyInfo<int?> WarrantyClaimIDProperty = RegisterProperty<int?>(c => c.WarrantyClaimID);
        public static readonly PropertyInfo<int?> AssetWarrantyTypeIDProperty = RegisterProperty<int?>(c => c.AssetWarrantyTypeID);
        public static readonly PropertyInfo<int?> LaborStandardIDProperty = RegisterProperty<int?>(c => c.LaborStandardID);
        /// <summary>
        /// The three child lists are registered as LazyLoad, matching their getters, which load on
        /// first access unless Fetch already loaded them as children.
        /// </summary>
        public static readonly PropertyInfo<SubletInfoList> SubletInfoListProperty = RegisterProperty<SubletInfoList>(c => c.SubletInfoList, RelationshipTypes.LazyLoad);
        public static readonly PropertyInfo<LaborInfoList> LaborInfoListProperty = RegisterProperty<LaborInfoList>(c => c.LaborInfoList, RelationshipTypes.LazyLoad);
        public static readonly PropertyInfo<PartsIssueInfoList> PartsIssueInfoListProperty = RegisterProperty<PartsIssueInfoList>(c => c.PartsIssueInfoList, RelationshipTypes.LazyLoad);
        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(c => c.PriorityDesc);
        public static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(c => c.GroupDesc);
        public static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(c => c.RepairGroupID);
        public static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc);
        public static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(c => c.ActionDesc);
        public static readonly PropertyInfo<string> GroupComponentActionProperty = RegisterProperty<string>(c => c.GroupComponentAction);
        public static readonly PropertyInfo<string> RepairDescProperty = RegisterProperty<string>(c => c.RepairDesc);
        public static readonly PropertyInfo<string> GroupComponentActionDescProperty = RegisterProperty<string>(c => c.GroupComponentActionDesc);
        public static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        public static readonly PropertyInfo<string> PersonFirstNameProperty = RegisterProperty<string>(c => c.PersonFirstName);
        public static readonly PropertyInfo<string> PersonLastNameProperty = RegisterProperty<string>(c => c.PersonLastName);
        public static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
        public static readonly PropertyInfo<string> PersonFullNameProperty = RegisterProperty<string>(c => c.PersonFullName);
        public static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public static readonly PropertyInfo<string> RepairGroupProperty = RegisterProperty<string>(c => c.RepairGroup);
        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public static readonly PropertyInfo<string> AlertProperty = RegisterProperty<string>(c => c.Alert);
        public static readonly PropertyInfo<string> AlertDescriptionProperty = RegisterProperty<string>(c => c.AlertDescription);
        public static readonly PropertyInfo<int> AlertIDProperty = RegisterProperty<int>(c => c.AlertID);
        public static readonly PropertyInfo<string> PriorityProperty = RegisterProperty<string>(c => c.Priority);
        public static readonly PropertyInfo<string> RepairScheduleProperty = RegisterProperty<string>(c => c.RepairSchedule);
        public static readonly PropertyInfo<string> LaborStandardDescProperty = RegisterProperty<string>(c => c.LaborStandardDesc);
        public static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
        public static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
        public static readonly PropertyInfo<decimal?> EstimatedHoursProperty = RegisterProperty<decimal?>(c => c.EstimatedHours);
        public static readonly PropertyInfo<DateTime?> EstimatedStartDateProperty = RegisterProperty<DateTime?>(c => c.EstimatedStartDate);
        public static readonly PropertyInfo<decimal?> TimeStandardHoursProperty = RegisterProperty<decimal?>(c => c.TimeStandardHours);
        public static readonly PropertyInfo<int?> TimeStandardIDProperty = RegisterProperty<int?>(c => c.TimeStandardID);
        public static readonly PropertyInfo<string> RepairCodeProperty = RegisterProperty<string>(c => c.RepairCode);

        #endregion

        #region Common Properties
        
        #endregion
        
        #region Factory Methods

        /// <summary>
		/// Factory Method to Check Whether User Has Perssion or Not.
		/// </summary>
		public static bool CanGetObject()
		{
			// Every GetInfo overload consults this before fetching. As written it returns true, so
			// none of them throws SecurityException.
			return true;
		}

        /// <summary>
        /// Factory Method to call RepairInfo Object.
        /// </summary>
       public static RepairInfo GetInfo(int repairID)
        {
            if (!CanGetObject())
            {
                // The message is formatted with the type name, so it names RepairInfo.
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(RepairInfo).Name));
            }

            // An int criteria reaches DataPortal_Fetch(int repairID). That method throws
            // DataPortalException when the procedure returns no row, and it never loads the child
            // lists eagerly.
            return DataPortal.Fetch<RepairInfo>(repairID);
        }

        /// <summary>
        /// Factory Method to call RepairInfo Object.
        /// </summary>
        public static RepairInfo GetInfo(string taskCode, int documentID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(RepairInfo).Name));
            }

            // documentID is passed before taskCode to match the parameter order of
            // DataPortal_Fetch(int documentID, string taskCode). When no row matches, the object
            // comes back with default values and no exception is thrown.
            return DataPortal.Fetch<RepairInfo>(documentID, taskCode);
        }

        /// <summary>
        /// Fatctory Method to call RepairInfo Object.
        /// </summary>
        /// <param name="alertID"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static RepairInfo GetInfo(int alertID, string status)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(RepairInfo).Name));
            }

            // AlertID and Status are set and the other two criteria fields are left null, so only
            // the alert and status parameters can reach the procedure. A status of "ALL" in any
            // letter case sends no status filter at all.
            return DataPortal.Fetch<RepairInfo>(new RepairInfoCriteria { AlertID = alertID, Status = status,
                RepairGroupComponentActionID =null,DocumentID =null});
        }

        /// <summary>
        /// Factory Method to call RepairInfo Object.
        /// </summary>
        /// <param name="repairGroupComponentActionID"></param>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static RepairInfo GetInfo(int repairGroupComponentActionID, int documentID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(RepairInfo).Name));
            }

            // The overloads differ only by their second parameter type. Two ints select this
            // lookup by group-component-action and document, while (int, bool) selects the
            // repair-ID fetch and (int, string) the alert lookup.
            return DataPortal.Fetch<RepairInfo>(new RepairInfoCriteria
                {
                    AlertID = null,
                    Status = null,
                    RepairGroupComponentActionID = repairGroupComponentActionID,
                    DocumentID = documentID
                });
        }

        /// <summary>
        /// Factory Method to call RepairInfo Object.
        /// </summary>
        public static RepairInfo GetInfo(int repairID, bool isChild)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(RepairInfo).Name));
            }
            // The data portal carries one criteria object, so the repair ID and the child flag
            // travel together in Criteria. Only this overload can request the eager loading of the
            // child lists.
            return DataPortal.Fetch<RepairInfo>(new Criteria(repairID, isChild));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new RepairInfo object.
        /// </summary>
        private RepairInfo()
        {
            /* Force Factory Method Usage */ 
        }

        /// <summary>
        /// Takes a reader already positioned on a row, reads the current row with no database call,
        /// and never loads the child lists eagerly.
        /// </summary>
        internal RepairInfo(NullableDataReader rdr)
        {
            Fetch(rdr, false);
        }

        /// <summary>
        /// Works like the reader constructor above, except that isChild true also fetches the three
        /// child lists at once.
        /// </summary>
        internal RepairInfo(NullableDataReader rdr, bool isChild)
        {
            Fetch(rdr, isChild);
        }

        /// <summary>
        /// No row is read. Only RepairID is set, plus the child lists when isChild is true, and
        /// every other property keeps its default.
        /// </summary>
        internal RepairInfo(bool isChild,int repairID)
        {
            Fetch(isChild,repairID);
        }

        /// <summary>
        /// The int only tells this overload apart from the others, and its value is not read. The
        /// object ends up with just RepairID, Status, IsBillable and RepairDesc.
        /// </summary>
        internal RepairInfo(NullableDataReader rdr,int webService)
        {
            FetchWebService(rdr);
        }
            
            
        #endregion

        #region Criteria

        /// <summary>
        /// Criteria to fetch a repair by ID.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// The fields are readonly and the class is Serializable, so the criteria can cross the
            /// data portal unchanged.
            /// </summary>
            private readonly int _repairID;
            private readonly bool _isChild;

            public int RepairID
            {
                get { return _repairID; }
            }

            public bool IsChild
            {
                get { return _isChild; }
            }

            public Criteria(int repairID, bool isChild)
            {
                _repairID = repairID;
                _isChild = isChild;
            }
        }

        #endregion

        #region DataAccess
       
         /// <summary>
        /// Factory Method to call DataPortal_Fetch.
        /// </summary>
        /// <param name="repairID">The Repair ID.</param>
        private void DataPortal_Fetch(int repairID)
        {
            // The connection manager and the command are disposed by the nested using blocks, so
            // the connection is released even when Fetch or the not-found throw raises an
            // exception.
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", repairID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. Any further rows the procedure returns are
                        // ignored.
                        if (rdr.Read())
                        {
                            Fetch(rdr, false);
                        }
                        else
                        {
                            // This is the strict path: a missing repair raises DataPortalException
                            // with the RepairInfoGet message instead of returning an empty object.
                            throw new DataPortalException(ExceptionResources.RepairInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Factory Method to call DataPortal_Fetch.
        /// </summary>
        /// <param name="repairInfoCriteria"></param>
        private void DataPortal_Fetch(RepairInfoCriteria repairInfoCriteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                {
                    // Each criteria value becomes a parameter only when it is set. Anything left
                    // out falls back to the procedure's own default for that parameter.
                    if (repairInfoCriteria.AlertID.HasValue)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_AlertID", repairInfoCriteria.AlertID.Value));
                    }

                    if (repairInfoCriteria.Status != null)
                    {
                        // The comparison is case-insensitive on "ALL". For example, "all" or "All"
                        // sends no @p_Status, while "Open" is sent unchanged.
                        if (repairInfoCriteria.Status.ToUpper().Equals("ALL").Equals(false))
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_Status", repairInfoCriteria.Status));
                        }
                    }

                    if (repairInfoCriteria.RepairGroupComponentActionID.HasValue)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentActionID", repairInfoCriteria.RepairGroupComponentActionID.Value));
                    }

                    if (repairInfoCriteria.DocumentID.HasValue)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", repairInfoCriteria.DocumentID.Value));
                    }
                    
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Unlike the repair-ID path, an empty result does not throw. The caller
                        // gets an object whose properties all hold defaults, with RepairID 0.
                        if (rdr.Read())
                        {
                            Fetch(rdr, false);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", criteria.RepairID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // The IsChild flag from the criteria decides whether Fetch loads the
                            // three child lists with the row.
                            Fetch(rdr, criteria.IsChild);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.RepairInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Factory Method to call DataPortal_Fetch.
        /// </summary>
        private void DataPortal_Fetch(int documentID, string taskCode)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "maint.RepairGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", documentID));
                    // Both the document and task code are always sent. As with the criteria path,
                    // no row leaves the object at its defaults without an exception.
                    cmd.Parameters.Add(cm.CreateParameter("@p_TaskCode", taskCode));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr, false);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Factory Method to Fetch WebService.
        /// </summary>
        private void FetchWebService(NullableDataReader rdr)
        {
            // RepairID, Status and IsBillable must be loaded first, because the IsBillable getter
            // below reads the stored field to choose the description format.
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            // The choice changes only the fifth segment, so billable and non-billable descriptions
            // share the same layout.
            if (IsBillable.Equals(true))
            {
                // Five columns are joined with "/" around a literal segment. For example,
                // Breakdown, Engine, Pump, Replace and Weekly give
                // "Breakdown/Engine/Pump/Replace/Billable/Weekly".
                LoadProperty(RepairDescProperty, string.Format("{0}/{1}/{2}/{3}/Billable/{4}", rdr.GetString("Reason"), rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc"), rdr.GetString("Schedule")));
            }
            else
            {
                LoadProperty(RepairDescProperty, string.Format("{0}/{1}/{2}/{3}/Non-Billable/{4}", rdr.GetString("Reason"), rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc"), rdr.GetString("Schedule")));
            }
        }

        /// <summary>
        /// Factory Method to Fetch Children.
        /// </summary>
        private void Fetch(NullableDataReader rdr, bool isChild)
        {
            // The four core fields come from FetchWebService first. The loads below cover
            // everything else and reload Status and IsBillable from the same columns.
            FetchWebService(rdr);
            
            LoadProperty(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            LoadProperty(PersonFirstNameProperty, rdr.GetNullableString("FirstName"));
            LoadProperty(PersonLastNameProperty, rdr.GetNullableString("LastName"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(RepairStatusIDProperty, rdr.GetInt32("RepairStatusID"));
            LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            LoadProperty(RepairReasonProperty, rdr.GetString("Reason"));
            LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            // The modified date is converted here once and stored as local time. CreatedDate is
            // converted on each get instead.
            ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            LoadProperty(WarrantyClaimIDProperty, rdr.GetNullableInt32("WarrantyClaimID"));
            LoadProperty(AssetWarrantyTypeIDProperty, rdr.GetNullableInt32("AssetWarrantyTypeID"));
            LoadProperty(LaborStandardIDProperty, rdr.GetNullableInt32("LaborStandardID"));
            // The two composites repeat the group, component and action columns with different
            // separators, for display and for path-style text.
            LoadProperty(GroupComponentActionProperty,string.Format("{0} - {1} - {2}",rdr.GetString("GroupDesc"),rdr.GetString("ComponentDesc"),rdr.GetString("ActionDesc")));
            LoadProperty(GroupComponentActionDescProperty, string.Format("{0}/{1}/{2}", rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc")));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(PriorityDescProperty, rdr.GetNullableString("PriorityDesc"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            // OrganizationDesc and Organization are read here as nullable strings and loaded again
            // below as separate properties.
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", rdr.GetNullableString("OrganizationDesc"), rdr.GetNullableString("Organization")));
            // This relies on the first and last names already being loaded above. Moving it
            // earlier would produce a lone space.
            LoadProperty(PersonFullNameProperty, string.Format("{0} {1}", ReadProperty(PersonFirstNameProperty), ReadProperty(PersonLastNameProperty)));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(WorkOrderStatusProperty, rdr.GetNullableString("WorkOrderStatus"));
            LoadProperty(RepairGroupProperty, rdr.GetString("Group"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));

            // Each of the three alert columns is loaded only when it is not DBNull. Otherwise the
            // property keeps its default, such as 0 for AlertID.
            if (!rdr.IsDBNull("Alert"))
            {
                LoadProperty(AlertProperty, rdr.GetString("Alert"));
            }
            if (!rdr.IsDBNull("Description"))
            {
                LoadProperty(AlertDescriptionProperty, rdr.GetString("Description"));
            }
            if (!rdr.IsDBNull("AlertID"))
            {
                AlertID = rdr.GetInt32("AlertID");
            }

            LoadProperty(PriorityProperty, rdr.GetNullableString("Priority"));
            LoadProperty(RepairScheduleProperty, rdr.GetNullableString("Schedule"));
            LoadProperty(LaborStandardDescProperty, rdr.GetNullableString("LaborStandardDesc"));
            LoadProperty(MaintShopProperty, rdr.GetNullableString("MaintShop"));
            LoadProperty(OrganizationProperty, rdr.GetNullableString("Organization"));
            LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));

            // With isChild true all three lists are fetched now, by the RepairID already loaded,
            // so the lazy getters later find them present and skip their own fetch.
            if (isChild)
            {
                Logger.Info("GetRepairInfoList Child true");
                LoadProperty(SubletInfoListProperty, SubletInfoList.GetInfoList(null, ReadProperty(RepairIDProperty)));
                LoadProperty(LaborInfoListProperty, LaborInfoList.GetInfoList(null,ReadProperty(RepairIDProperty)));
                LoadProperty(PartsIssueInfoListProperty, PartsIssueInfoList.GetInfoList(null, ReadProperty(RepairIDProperty)));
            }

            // The trailing nullable fields use the private setters. The hours and time-standard ID
            // stay null when their columns are null.
            EstimatedHours = rdr.GetNullableDecimal("EstimatedHours");
            EstimatedStartDate = Function.ToLocalTime(rdr.GetNullableDateTime("EstimatedStartDate"));
            TimeStandardHours = rdr.GetNullableDecimal("TimeStandardHours");
            TimeStandardID = rdr.GetNullableInt32("TimeStandardID");
            RepairCode = rdr.GetString("RepairCode");
        }

        /// <summary>
        /// Factory Method to Fetch Children.
        /// </summary>
        private void Fetch(bool isChild, int repairID)
        {
            // RepairID is set before the lists because each list fetch is keyed by it. Nothing is
            // read from the database for the repair itself.
            LoadProperty(RepairIDProperty, repairID);
            if (isChild)
            {
                LoadProperty(SubletInfoListProperty, SubletInfoList.GetInfoList(null, repairID));
                LoadProperty(LaborInfoListProperty, LaborInfoList.GetInfoList(null, repairID));
                LoadProperty(PartsIssueInfoListProperty, PartsIssueInfoList.GetInfoList(null, repairID));
            }
        }

        #endregion

        #region Static Functions

        /// <summary>
        /// Factory method to call GetRepairCostInfo.
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static RepairCostInfo GetRepairCostInfo(int documentID)
        {
            // DataPortal.Execute returns the executed command, so the summed costs are read from
            // the returned instance.
            return DataPortal.Execute(new GetRepairCostInfoCommand(documentID)).RepairCostInfo;
        }

        /// <summary>
        /// Factory Method to call MeterReplacementRepairForCurrentWorkOrderExists.
        /// </summary>
        /// <param name="statusID"></param>
        /// <param name="documentID"></param>
        /// <param name="repairGroupComponentActionID"></param>
        /// <returns></returns>
        public static bool MeterReplacementRepairForCurrentWorkOrderExists(int statusID, int documentID, int repairGroupComponentActionID)
        {
            // This call passes the work-order document and no asset, so the check is limited to
            // this work order for the given status and repair group-component-action.
            return DataPortal.Execute(new MeterReplacementRepairExistsCommand(documentID, statusID, repairGroupComponentActionID,null)).IsExists;
        }

        /// <summary>
        /// Factory Method to call MeterReplacementRepairForAnyWorkOrderExists.
        /// </summary>
        /// <param name="statusID"></param>
        /// <param name="repairGroupComponentActionID"></param>
        /// <param name="assetID"></param>
        /// <returns></returns>
        public static bool MeterReplacementRepairForAnyWorkOrderExists(int statusID, int repairGroupComponentActionID, int assetID)
        {
            // This call passes the asset instead of a document, so the check covers every work
            // order of that asset for the given status and action.
            return DataPortal.Execute(new MeterReplacementRepairExistsCommand(null, statusID, repairGroupComponentActionID, assetID)).IsExists;
        }

        /// <summary>
        /// Factory Method to call GetRepairDesc.
        /// </summary>
        public static string GetRepairDesc(int repairID)
        {
            // Returns null when the procedure yields no row, because the command leaves its
            // description unset.
            return DataPortal.Execute(new RepairDescCommand(repairID)).RepairDescription;
        }

        /// <summary>
        /// Factory Method to call RepairIsExists.
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="repairID"></param>
        /// <returns></returns>
        public static bool RepairIsExists(int documentID, int repairID)
        {
            // A zero argument is left out of the procedure call. For example, RepairIsExists(5, 0)
            // checks by document only.
            return DataPortal.Execute(new RepairIsExistsCommand(documentID, repairID)).IsExist;
        }
        
        /// <summary>
        /// Factory Method to call OpenRepairIsExists.
        /// </summary>
        /// <param name="documentID"></param>
        public static bool OpenRepairIsExists(int documentID)
        {
            // The constructor that takes a status sets no repair ID, so this asks whether document
            // documentID has any repair in RepairStatus.Open.
            return DataPortal.Execute(new RepairIsExistsCommand
                                        (documentID,RepairStatus.Open)).IsExist;
        }
        
        /// <summary>
        /// Factory Method to call MeterReplacementRepairForWorkOrderIsExist.
        /// </summary>
        public static bool MeterReplacementRepairForWorkOrderIsExist(int documentID)
        {
            // Returns false when the procedure's scalar is null, and true for any other result.
            return DataPortal.Execute(new MeterReplacementRepairForWorkOrderIsExistCommand(documentID)).IsExist;
        }
        
        /// <summary>
        /// Factory Method to call GetMeterReplacementRepairForWorkOrder.
        /// </summary>
        public static int GetMeterReplacementRepairForWorkOrder(int documentID)
        {
            // Runs the same procedure as the existence check, but reads RepairID from the first
            // row and throws DataPortalException when there is none.
            return DataPortal.Execute(new MeterReplacementRepairForWorkOrderCommand(documentID)).RepairID;
        }
        
        /// <summary>
        /// Factory Method to call GetRepairCost.
        /// </summary>
        /// <param name="idType"></param>
        /// <param name="id"></param>
        /// <param name="includeMarkup"></param>
        /// <returns></returns>
        public static decimal GetRepairCost(IDType idType,int id,bool includeMarkup)
        {
            try
            {
                // An AssetID type sends the id as @p_AssetID, and a RepairID type sends it as
                // @p_RepairID.
                return DataPortal.Execute(new GetRepairCostCommand(idType, id, includeMarkup)).RepairCost;
            }
            catch (Exception exception)
            {
                // Any failure, including a conversion error on the scalar, is rethrown as
                // DataPortalException with the RepairCostCalculation message and the original as
                // inner exception.
                throw new DataPortalException(ExceptionResources.RepairCostCalculation, exception, null);
            }
        }

        /// <summary>
        /// Enum to get RepairID and AssetID.
        /// </summary>
        public enum IDType
        {
            AssetID,
            RepairID
        }

        /// <summary>
        /// Which subset of fields a reader row loads; Web selects the web-service constructor.
        /// </summary>
        public enum ChildLevel
        {
            Web
        }

        /// <summary>
        /// Factory Method to call GetRepairGroupComponentActionID
        /// </summary>
        /// <param name="repairGroupCode"></param>
        /// <param name="repairComponentCode"></param>
        /// <param name="repairActionCode"></param>
        /// <param name="repairGroupComponentID"></param>
        /// <param name="isRepairGroupComponentObsolete"></param>
        /// <param name="isRepairGroupComponentActionObsolete"></param>
        public static int GetRepairGroupComponentActionID(string repairGroupCode,
                                          string repairComponentCode, 
                                          string repairActionCode,
                                          out int repairGroupComponentID,
                                          out bool isRepairGroupComponentObsolete,
                                          out bool isRepairGroupComponentActionObsolete
            )
        {
            // Zero is the "not found" result. The out values start at 0 and false so that every
            // early exit leaves them defined.
            int retVal = 0;

            repairGroupComponentID = 0;
            isRepairGroupComponentObsolete = false;
            isRepairGroupComponentActionObsolete = false;


            try
            {
                // All three codes must be non-blank. For example, a blank action code returns 0
                // with every out value at its default, and no lookup runs.
                if
                (
                string.IsNullOrWhiteSpace(repairGroupCode) == false &&
                string.IsNullOrWhiteSpace(repairComponentCode) == false &&
                string.IsNullOrWhiteSpace(repairActionCode) == false
                )
                {
                    TLRepairGroupInfo repairGroupInfo = TLRepairGroupInfo.GetInfo(repairGroupCode, null);
                    TLRepairComponentInfo repairComponentInfo = TLRepairComponentInfo.GetInfo(repairComponentCode);

                    // A lookup counts as found only when it is non-null with a positive ID. A
                    // missing group or component stops the chain here.
                    if
                    (
                    repairGroupInfo != null &&
                    repairGroupInfo.RepairGroupID > 0 &&
                    repairComponentInfo != null &&
                    repairComponentInfo.RepairComponentID > 0
                    )
                    {
                        TLRepairGroupComponentInfo repairGroupComponentInfo =
                            TLRepairGroupComponentInfo.GetInfo(repairGroupInfo.RepairGroupID,
                                                               repairComponentInfo.RepairComponentID);

                        if (repairGroupComponentInfo != null && repairGroupComponentInfo.RepairGroupComponentID > 0)
                        {
                            // The component's ID and obsolete flag are set before the action
                            // lookup. If the action is then not found, the method returns 0 but
                            // repairGroupComponentID keeps the found value, for example 12.
                            isRepairGroupComponentObsolete = repairGroupComponentInfo.IsObsolete;
                            repairGroupComponentID = repairGroupComponentInfo.RepairGroupComponentID;
                            TLRepairActionInfo repairActionInfo = TLRepairActionInfo.GetInfo(repairActionCode);

                            if (repairActionInfo != null && repairActionInfo.RepairActionID > 0)
                            {
                                TLRepairGroupComponentActionInfo repairGroupComponentActionInfo =
                                    TLRepairGroupComponentActionInfo.GetInfo(repairGroupComponentInfo.RepairGroupComponentID, repairActionInfo.RepairActionID, null, true);

                                if (repairGroupComponentActionInfo != null)
                                {
                                    // Example: with a group-component of 12 that is not obsolete
                                    // and an action row with ID 40 marked obsolete, the method
                                    // returns 40, sets repairGroupComponentID to 12 and sets the
                                    // two flags to false and true.
                                    isRepairGroupComponentActionObsolete = repairGroupComponentActionInfo.IsObsolete;
                                    retVal = repairGroupComponentActionInfo.RepairGroupComponentActionID;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, and the method returns whatever was set
                // before the failure, which is 0 unless the final assignment had run.
                Logger.Error(e);
            }
            return retVal;
        }

        #endregion

        #region Command Objects

        /// <summary>
        /// Command to get the summed costs of a work order.
        /// </summary>
        [Serializable]
        private class GetRepairCostInfoCommand : CommandBase<GetRepairCostInfoCommand>
        {
            /// <summary>
            /// The running totals are private fields of the serializable command, so they are
            /// filled where DataPortal_Execute runs and travel back with the command.
            /// </summary>
            private int _documentID;
            private RepairCostInfo repairCostInfo;
            private decimal subletCost;
            private decimal laborCost;
            private decimal partsIssueCost;
            private decimal repairCost;
            private decimal adjustmentCost;

            public RepairCostInfo RepairCostInfo
            {
                get { return repairCostInfo; }
            }

            public GetRepairCostInfoCommand(int documentID)
            {
                _documentID = documentID;
                // The totals start at zero, so a work order with no cost rows yields a
                // RepairCostInfo of five zeros.
                subletCost = laborCost = partsIssueCost = repairCost = adjustmentCost = decimal.Zero;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderAllCostGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Each column is summed over every returned row. For example, labor
                            // costs of 10 and 15 on two rows give a laborCost of 25.
                            while (rdr.Read())
                            {
                                subletCost += rdr.GetDecimal("SubletCost");
                                laborCost += rdr.GetDecimal("LaborCost");
                                partsIssueCost += rdr.GetDecimal("PartsIssueCost");
                                repairCost += rdr.GetDecimal("RepairCost");
                                adjustmentCost += rdr.GetDecimal("AdjustmentCost");
                            }
                        }
                        // The cost info is built after the reader is closed, so the totals are
                        // complete before it is created.
                        repairCostInfo = RepairCostInfo.GetInfo(subletCost, laborCost, partsIssueCost, repairCost, adjustmentCost);
                    }
                }
            }
        }

        /// <summary>
        /// Command to check whether a meter replacement repair exists.
        /// </summary>
        [Serializable]
        private class MeterReplacementRepairExistsCommand : CommandBase<MeterReplacementRepairExistsCommand>
        {
            /// <summary>
            /// DocumentID, status and asset are nullable, so each filter is optional. The
            /// group-component-action is always sent.
            /// </summary>
            private readonly int? _documentID;
            private readonly int _repairGroupComponentActionID;
            private readonly int? _statusID;
            private readonly int? _assetID;
            private bool _isExists;

            public bool IsExists
            {
                get { return _isExists; }
            }

            public MeterReplacementRepairExistsCommand(int? documentID, int? statusID, int repairGroupComponentActionID, int? assetID)
            {
                _repairGroupComponentActionID = repairGroupComponentActionID;
                _statusID = statusID;
                _documentID = documentID;
                _assetID = assetID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                    {
                        // Only the filters that have a value are added. The two static callers
                        // rely on this to check either one work order or one asset.
                        if (_documentID.HasValue)
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        }
                        if (_statusID.HasValue)
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_RepairStatusID", _statusID));
                        }
                        if (_assetID.HasValue)
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", _assetID));
                        }
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentActionID", _repairGroupComponentActionID));
                        // Any non-null first value from the procedure counts as a match.
                        _isExists = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Command to get the description of a repair.
        /// </summary>
        [Serializable]
        private class RepairDescCommand : CommandBase<RepairDescCommand>
        {
            private readonly int _repairID;
            private string _repairDescription;

            public string RepairDescription
            {
                get { return _repairDescription; }
            }

            public RepairDescCommand(int repairID)
            {
                _repairID = repairID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairDescGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", _repairID));
                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                // The four parts are read as nullable strings and joined with "/".
                                // A null part leaves an empty segment, as in
                                // "Breakdown//Pump/Replace".
                                _repairDescription = string.Format("{0}/{1}/{2}/{3}", rdr.GetNullableString("Reason"), rdr.GetNullableString("GroupDesc"), rdr.GetNullableString("ComponentDesc"), rdr.GetNullableString("ActionDesc"));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Command to check whether a repair exists.
        /// </summary>
        [Serializable]
        private class RepairIsExistsCommand : CommandBase<RepairIsExistsCommand>
        {
            private readonly int _documentID;
            private readonly int _repairID;
            private bool _isExist;
            /// <summary>
            /// This field is set only by the status constructor, so it stays 0 for the
            /// document-and-repair constructor.
            /// </summary>
            private readonly int _repairStatusID;

            public bool IsExist
            {
                get { return _isExist; }
            }

            public RepairIsExistsCommand(int documentID, int repairID)
            {
                _isExist = false;
                _documentID = documentID;
                _repairID = repairID;
            }

            public RepairIsExistsCommand(int documentID, RepairStatus repairStatus)
            {
                _isExist = false;
                _documentID = documentID;
                _repairStatusID = (int)repairStatus;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairIsExists"))
                    {
                        // A zero field means "not given" and its parameter is left out, so each
                        // constructor sends only what it set.
                        if (_documentID != 0)
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        }
                        if (_repairID != 0)
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", _repairID));
                        }
                        if (_repairStatusID != 0)
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_RepairStatusID", _repairStatusID));
                        }
                        // A non-null scalar means at least one match. A null result leaves IsExist
                        // false.
                        _isExist = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Command to check whether a work order has a meter replacement repair.
        /// </summary>
        [Serializable]
        private class MeterReplacementRepairForWorkOrderIsExistCommand : CommandBase<MeterReplacementRepairForWorkOrderIsExistCommand>
        {
            private bool _isExist;
            private readonly int _documentID;

            public bool IsExist
            {
                get { return _isExist; }
            }

            public int DocumentID
            {
                get { return _documentID; }
            }

            public MeterReplacementRepairForWorkOrderIsExistCommand(int documentID)
            {
                _documentID = documentID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.MeterReplacementRepairForWorkOrderIsExist"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        // _isExist starts false and is set only when the scalar is non-null.
                        if (cmd.ExecuteScalar() != null)
                        {
                            _isExist = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Command to get the meter replacement repair of a work order.
        /// </summary>
        [Serializable]
        private class MeterReplacementRepairForWorkOrderCommand : CommandBase<MeterReplacementRepairForWorkOrderCommand>
        {
            private int _repairID;
            private readonly int _documentID;

            public int DocumentID
            {
                get { return _documentID; }
            }

            public int RepairID
            {
                get { return _repairID; }
            }

            public MeterReplacementRepairForWorkOrderCommand(int documentID)
            {
                _documentID = documentID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.MeterReplacementRepairForWorkOrderIsExist"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Reads the RepairID column of the first row from the same procedure
                            // the existence command uses.
                            if (rdr.Read())
                            {
                                _repairID = rdr.GetInt32("RepairID");
                            }
                            else
                            {
                                // A work order without such a repair raises DataPortalException
                                // with the RepairMeterInfoGet message instead of returning 0.
                                throw new DataPortalException(ExceptionResources.RepairMeterInfoGet, this);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Command to get the cost of a repair or an asset.
        /// </summary>
        [Serializable]
        private class GetRepairCostCommand : CommandBase<GetRepairCostCommand>
        {
            private decimal repairCost;
            private readonly int id;
            private readonly IDType idType;
            private readonly bool includeMarkup;

            public decimal RepairCost
            {
                get { return repairCost; }
            }

            public GetRepairCostCommand(IDType idType, int id, bool includeMarkup)
            {
                this.id = id;
                this.idType = idType;
                this.includeMarkup = includeMarkup;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairCostGet"))
                    {
                        // Only one key parameter is sent, and its name is chosen by idType.
                        cmd.Parameters.Add(cm.CreateParameter(idType.Equals(IDType.AssetID) ? "@p_AssetID" : "@p_RepairID", id));
                        cmd.Parameters.Add(cm.CreateParameter("@p_IncludeMarkup", includeMarkup));
                        object result = cmd.ExecuteScalar();
                        // Convert.ToDecimal turns a null scalar into 0, while a DBNull scalar
                        // makes it throw. GetRepairCost rewraps that exception.
                        repairCost = Convert.ToDecimal(result);
                    }
                }
            }
        }

        #endregion

    }
}

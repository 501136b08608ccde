/*
 * Defines an abstract read-only CSLA base for document rows. Each value is a registered property
 * with a getter only, filled through LoadProperty in two internal fetch methods that read one
 * NullableDataReader row, next to three static helpers that ask stored procedures whether a
 * document, work order or billed transaction exists. FetchDocument fills most properties and
 * builds the bracketed display strings but never sets DepartmentID or InDate, which
 * FetchDocumentForWebService sets and nothing else. Date getters pass the stored value through
 * Function.ToLocalTime on every read.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using Csla;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// T must be the derived class itself, so the RegisterProperty lambdas such as c =&gt;
    /// c.DocumentID compile against T and ReadOnlyBase&lt;T&gt; works with the concrete subclass.
    /// </summary>
    [Serializable]
    public abstract class DocumentInfo<T> : ReadOnlyBase<T>
        where T : DocumentInfo<T>
    {
        #region Business Methods

        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }
        /// <summary>
        /// Loaded only by FetchDocument, and returned by GetIdValue as the object's identity.
        /// </summary>
        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID, "DocumentID");

        /// <summary>
        /// Gets for DepartmentID.
        /// </summary>
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
        }
        /// <summary>
        /// Loaded only by FetchDocumentForWebService; after FetchDocument alone it keeps its
        /// default value.
        /// </summary>
        public static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID, "Department ID");

        public string DepartmentDescEx
        {
            get { return GetProperty(DepartmentDescExProperty); }
        }
        /// <summary>
        /// Built in FetchDocument as "description [code]", e.g. DepartmentDesc "Main Garage" and
        /// Department "MG" give "Main Garage [MG]"; MaintShopDescEx and BillCodeDescEx use the same
        /// pattern.
        /// </summary>
        public static readonly PropertyInfo<string> DepartmentDescExProperty = RegisterProperty<string>(c => c.DepartmentDescEx, "Department Description");

        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }
        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID, "Maintenance Shop ID");

        public string MaintShopDescEx
        {
            get { return GetProperty(MaintShopDescExProperty); }
        }
        public static readonly PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<string>(c => c.MaintShopDescEx, "Shop Description");
       
        public DateTime InDate
        {
            // The conversion happens on each read, so the stored value stays exactly as loaded
            // from the reader.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(InDateProperty)); }
        }
        public static readonly PropertyInfo<DateTime> InDateProperty = RegisterProperty<DateTime>(c => c.InDate, "Date/Time In");

        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
        }
        public static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description, "Description");

        public int? PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }
        public static readonly PropertyInfo<int?> PersonIDProperty = RegisterProperty<int?>(c => c.PersonID);

        public string PersonIDDesc
        {
            get { return GetProperty(PersonIDDescProperty); }
        }
        /// <summary>
        /// Set only when the row's PersonID is not null; otherwise it keeps its default.
        /// </summary>
        public static readonly PropertyInfo<string> PersonIDDescProperty = RegisterProperty<string>(c => c.PersonIDDesc);

        public string BillCode
        {
            get { return GetProperty(BillCodeProperty); }
        }
        public static readonly PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(c => c.BillCode, "Billing Code");

        public string BillCodeDescEx
        {
            get { return GetProperty(BillCodeDescExProperty); }
        }
        public static readonly PropertyInfo<string> BillCodeDescExProperty = RegisterProperty<string>(c => c.BillCodeDescEx, "Billing Code Description");

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }
        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete, "Is Obsolete");

        public int? StatementID
        {
            get { return GetProperty(StatementIDProperty); }
        }
        public static readonly PropertyInfo<int?> StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);

        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber, "Asset Number");

        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }
        public static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization, "Asset Organization");

        public string AssetOrganizationDesc
        {
            get { return GetProperty(AssetOrganizationDescProperty); }
        }
        /// <summary>
        /// Set only when AssetOrganization is non-empty, as "organization description [organization
        /// code]".
        /// </summary>
        public static readonly PropertyInfo<string> AssetOrganizationDescProperty = RegisterProperty<string>(c => c.AssetOrganizationDesc, "Asset Organization Description");

        public DateTime CreatedDate
        {
            // CreatedDate and ModifiedDate are both loaded raw by FetchDocument and converted to
            // local time only here in the getters.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate, "Created Date");

        public DateTime ModifiedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate, "Modified Date");

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID, "Created User ID");
        
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID, "Modified User ID");        
        #endregion


        #region Abstract Methods

        protected override object GetIdValue()
        {
            // Gives the base class DocumentID as the object's identity value, so two instances
            // with the same DocumentID share one ID.
            return DocumentID;
        }
        #endregion

        #region Authorization Rules


        #endregion

        #region BOAuthorizations
        #endregion

        #region Factory Methods
        #endregion

        #region Criteria
        #endregion
        
        #region Business Rules


        #endregion

        #region Object Authorization

        private static void AddObjectAuthorizationRules()
        {
        }

        #endregion

        #region Pull Methods
        /// <summary>
        /// Loads just DepartmentID and InDate from the row and touches no other property.
        /// </summary>
        internal void FetchDocumentForWebService(NullableDataReader rdr)
        {
            LoadProperty<int>(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty<DateTime>(InDateProperty, rdr.GetDateTime("InDate"));            
        }

        /// <summary>
        /// Copies one reader row into the properties and composes the display strings; the reader
        /// must already be positioned on a row that has every column named here.
        /// </summary>
        internal void FetchDocument(NullableDataReader rdr)
        {
            LoadProperty<int>(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty<string>(DepartmentDescExProperty, string.Format("{0} [{1}]", rdr.GetString("DepartmentDesc"), rdr.GetString("Department")));
            LoadProperty<int>(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty<string>(MaintShopDescExProperty, string.Format("{0} [{1}]", rdr.GetString("MaintShopDesc"), rdr.GetString("MaintShop")));
            LoadProperty<string>(BillCodeProperty, rdr.GetString("BillCode"));
            // Relies on BillCode having been loaded on the line above; moving that load later
            // would format the default BillCode inside the brackets.
            LoadProperty<string>(BillCodeDescExProperty, string.Format("{0} [{1}]", rdr.GetString("BillCodeDesc"), BillCode));
            LoadProperty<string>(DescriptionProperty, rdr.GetNullableString("Description"));                

            LoadProperty<int?>(PersonIDProperty, rdr.GetNullableInt32("PersonID"));
            // The name text is built only for rows with a PersonID, e.g. FirstName "Jo", LastName
            // "Ray", PersonID 12 give "Jo Ray [12]".
            if (rdr.GetNullableInt32("PersonID").HasValue)
            {
                LoadProperty<string>(PersonIDDescProperty, string.Format("{0} {1} [{2}]", rdr.GetNullableString("FirstName"), rdr.GetNullableString("LastName"), rdr.GetNullableInt32("PersonID")));
            }

            LoadProperty<int?>(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
            LoadProperty<string>(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            LoadProperty<string>(AssetOrganizationProperty, rdr.GetNullableString("AssetOrganization"));

            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));

            // Reads the AssetOrganization value loaded earlier in this method, so that load must
            // come first.
            if (!String.IsNullOrEmpty(ReadProperty(AssetOrganizationProperty)))
            {
                LoadProperty(AssetOrganizationDescProperty, string.Format("{0} [{1}]", rdr.GetNullableString("OrganizationDesc"), ReadProperty(AssetOrganizationProperty)));
            }

            // Turns the IsApprovedAboveThreshold flag into one of two resource messages; the "{0}"
            // format only passes that message through.
            LoadProperty<string>(ApprovedAboveThresholdProperty, string.Format("{0}", rdr.GetBoolean("IsApprovedAboveThreshold") ? StringResources.DocumentAuthorizationApproved : StringResources.DocumentAuthorizationNotApproved));
            LoadProperty<bool>(IsApprovedAboveThresholdProperty, rdr.GetBoolean("IsApprovedAboveThreshold"));
            LoadProperty<int?>(ApprovedAboveThresholdUserIDProperty, rdr.GetNullableInt32("ApprovedAboveThresholdUserID"));
            // Uses the employee number only when it has non-whitespace text, giving "First Last
            // [number]"; a null, empty or blank number falls to the else branch.
            if (rdr.GetNullableString("EmployeeNumber") != null && !String.IsNullOrEmpty(rdr.GetNullableString("EmployeeNumber").Trim()))
            {
                LoadProperty<string>(EmployeeDescProperty, string.Format("{0} {1} [{2}]", rdr.GetNullableString("FirstName"), rdr.GetNullableString("LastName"), rdr.GetNullableString("EmployeeNumber")));
            }
            else
            {
                // Without an employee number the text ends in a trailing space, e.g. "Jo Ray ",
                // and reuses the same FirstName and LastName columns as PersonIDDesc.
                LoadProperty<string>(EmployeeDescProperty, string.Format("{0} {1} ", rdr.GetNullableString("FirstName"), rdr.GetNullableString("LastName")));
            }

            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }

        #endregion        

        /// <summary>
        /// Opens a multi-tenant connection, runs Maint.DocumentNumberIsExists with the ID, and
        /// returns true for any non-null scalar result and false for null.
        /// </summary>
        public static bool IsDocumentExists(int documentID)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.DocumentNumberIsExists"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_DocumentID", documentID));

                    object o = cmd.ExecuteScalar();
                    return !Object.Equals(o, null);
                }
            }
        }

        public static bool IsWorkOrderExists(int documentID)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.DocumentNumberIsExists"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_DocumentID", documentID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsWorkOrder", true));

                    object o = cmd.ExecuteScalar();
                    return !Object.Equals(o, null);
                }
            }
        }

        /// <summary>
        /// Same existence pattern against Accounting.BilledTransactionIsExists: a non-null scalar
        /// means true.
        /// </summary>
        public static bool IsBilledTransactionExists(int documentID)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.BilledTransactionIsExists"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_DocumentID", documentID));

                    object o = cmd.ExecuteScalar();

                    return !Object.Equals(o, null);
                }
            }
        }

        #region Constructor

        /// <summary>
        /// Protected, so instances come only from derived classes.
        /// </summary>
        protected DocumentInfo()
        {
            // Prevent direct creation
        }
        #endregion


        #region PropertyInfo

        public string ApprovedAboveThreshold
        {
            get { return GetProperty(ApprovedAboveThresholdProperty); }
        }
        /// <summary>
        /// Holds the resource text chosen in FetchDocument, kept next to the raw flag in
        /// IsApprovedAboveThreshold.
        /// </summary>
        public static readonly PropertyInfo<string> ApprovedAboveThresholdProperty = RegisterProperty<string>(c => c.ApprovedAboveThreshold);

        public bool IsApprovedAboveThreshold
        {
            get { return GetProperty(IsApprovedAboveThresholdProperty); }
        }
        public static readonly PropertyInfo<bool> IsApprovedAboveThresholdProperty = RegisterProperty<bool>(c => c.IsApprovedAboveThreshold);

        public int? ApprovedAboveThresholdUserID
        {
            get { return GetProperty(ApprovedAboveThresholdUserIDProperty); }
        }
        public static readonly PropertyInfo<int?> ApprovedAboveThresholdUserIDProperty = RegisterProperty<int?>(c => c.ApprovedAboveThresholdUserID);
        

        public string EmployeeDesc
        {
            get { return GetProperty(EmployeeDescProperty); }
        }
        /// <summary>
        /// Always set by FetchDocument, either with or without the bracketed employee number.
        /// </summary>
        public static readonly PropertyInfo<string> EmployeeDescProperty = RegisterProperty<string>(c => c.EmployeeDesc);
        #endregion
    }
}

using System;
using System.Collections.Generic;
using Csla;
using System.Data;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serves as an asset information list.
    /// </summary>
    [Serializable()]
    public class AssetInfoList : ReadOnlyListBase<AssetInfoList, AssetInfo>
    {
        /// <summary>
        /// Prevents direct creation; use the factory methods.
        /// </summary>
        private AssetInfoList()
        {
        }

        #region Business Methods

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Every factory method calls this before fetching, so a change here affects all of
            // them at once.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static AssetInfoList GetInfoList()
        {
            // CanGetObject always returns true, so this check currently never throws. It stays as
            // the single place to add a view permission later.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // With no criteria, faster.AssetGet runs with no parameters and the procedure's
            // defaults decide which assets come back.
            return DataPortal.Fetch<AssetInfoList>();
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoList(bool isTemplate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(isTemplate);
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="assetDepartment">The asset department.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoList(string assetDepartment)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(assetDepartment);
        }

        /// <summary>
        /// Gets the info list by active assets.
        /// </summary>
        /// <param name="assetOrganization">The asset organization.</param>
        /// <param name="assetStatus">The asset status.</param>
        /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListByActiveAssets(string assetOrganization, string assetStatus, bool isTemplate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // This builds the same criteria as GetInfoList(string, string, bool), so both methods
            // run the same query.
            return DataPortal.Fetch<AssetInfoList>(new Criteria(assetOrganization, assetStatus, isTemplate));
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="assetOrganization">The asset organization.</param>
        /// <param name="assetDepartment">The asset department.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoList(string assetOrganization, string assetDepartment)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // Five trailing nulls select the nullable-bool constructor, so IsTemplate and
            // ExcludeIncomingAsset are sent as null.
            return DataPortal.Fetch<AssetInfoList>(new Criteria(assetOrganization, assetDepartment, null, null, null, null, null));
        }

        /// <summary>
        /// Gets the info list by organization and license.
        /// </summary>
        /// <param name="assetOrganization">The asset organization.</param>
        /// <param name="license">The license.</param>
        /// <param name="assetUsage">The asset usage.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListByOrganizationAndLicense(string assetOrganization, string license, string assetUsage)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // A string as the sixth argument selects the usage constructor, so the rows are built
            // with that usage value.
            return DataPortal.Fetch<AssetInfoList>(new Criteria(assetOrganization, null, license, null, null, assetUsage));
        }

        /// <summary>
        /// Gets the info list by organization and license.
        /// </summary>
        /// <param name="assetOrganization">The asset organization.</param>
        /// <param name="license">The license.</param>
        /// <param name="userID">The user ID.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListByOrganizationAndLicense(string assetOrganization, string license, int userID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // An int as the sixth argument selects the constructor that sets UserID, so this
            // overload filters by user rather than by usage.
            return DataPortal.Fetch<AssetInfoList>(new Criteria(assetOrganization, null, license, null, null, userID));
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="assetNumber">The asset number.</param>
        /// <param name="license">The license.</param>
        /// <param name="assetUsage">The asset usage.</param>
        /// <param name="IsAssetOrLicense">The is asset or license.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoList(string assetNumber, string license, string assetUsage, short IsAssetOrLicense)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // Only license, asset number and usage reach the criteria. Passing a string as the
            // sixth argument selects the constructor that sets usage.
            return DataPortal.Fetch<AssetInfoList>(new Criteria(null, null, license, assetNumber, null, assetUsage));
        }

        /// <summary>
        /// Gets the info list for web service.
        /// </summary>
        /// <param name="assetNumber">The asset number.</param>
        /// <param name="assetOrganization">The asset organization.</param>
        /// <param name="transactionDate">The transaction date.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListForWebService(string assetNumber, string assetOrganization, DateTime? transactionDate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // The organization is passed first to match the constructor's parameter order, which
            // differs from this method's order.
            return DataPortal.Fetch<AssetInfoList>(new WebServiceCriteria(assetOrganization, assetNumber, transactionDate));
        }

        /// <summary>
        /// Gets the info list pm due.
        /// </summary>
        /// <param name="isPendingEmails">if set to <c>true</c> [is pending emails].</param>
        /// <param name="autoEmailTemplateID">The auto email template ID.</param>
        /// <param name="previousOccurenceDate">The previous occurence date.</param>
        /// <param name="currentOccurenceDate">The current occurence date.</param>
        /// <param name="nextOccurenceDate">The next occurence date.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListPmDue(bool isPendingEmails, int autoEmailTemplateID, DateTime? previousOccurenceDate, DateTime currentOccurenceDate, DateTime? nextOccurenceDate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(new AssetDueDateCriteria(isPendingEmails, autoEmailTemplateID, previousOccurenceDate, currentOccurenceDate, nextOccurenceDate));
        }

        /// <summary>
        /// Gets the info list by asset number and fuel number.
        /// </summary>
        /// <param name="assetNumber">The asset number.</param>
        /// <param name="fuelNumber">The fuel number.</param>
        /// <param name="isTemplate">The is template.</param>
        /// <param name="excludeIncomingAsset">The Exclude Incoming Asset.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListByAssetNumberAndFuelNumber(string assetNumber, string fuelNumber, bool? isTemplate, bool? excludeIncomingAsset)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // Null template or exclude values are still sent to the procedure, as nulls.
            return DataPortal.Fetch<AssetInfoList>(new Criteria(null, null, null, assetNumber, fuelNumber, isTemplate, excludeIncomingAsset));
        }

        /// <summary>
        /// Gets the info list by asset number and fuel number.
        /// </summary>
        /// <param name="assetNumber">The asset number.</param>
        /// <param name="fuelNumber">The fuel number.</param>
        /// <param name="organization">The organization.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListByAssetNumberAndFuelNumber(string assetNumber, string fuelNumber, string organization)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(new Criteria(organization, null, null, assetNumber, fuelNumber, null, null));
        }

        /// <summary>
        /// Gets the info list by serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="includeIncomingAsset">The include incoming asset.</param>
        /// <param name="includeTemplate">The include template.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListBySerialNumber(string serialNumber, bool? includeIncomingAsset, bool? includeTemplate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // This constructor sets only the serial number and the two include flags. The
            // organization, asset number and date stay null and are not sent.
            return DataPortal.Fetch<AssetInfoList>(new WebServiceCriteria(serialNumber, includeIncomingAsset, includeTemplate));
        }

        /// <summary>
        /// Gets the info list by serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListBySerialNumber(string serialNumber)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            // This reaches faster.AssetGet with only @p_SerialNumber, unlike the serial-number
            // overload above, which uses the web-service procedure.
            return DataPortal.Fetch<AssetInfoList>(new AssetSerialNumberCriteria(serialNumber));
        }
        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="assetOrganization">The asset organization.</param>
        /// <param name="assetStatus">The asset status.</param>
        /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
        /// <returns>The asset information list.</returns>
        public static AssetInfoList GetInfoList(string assetOrganization, string assetStatus, bool isTemplate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(new Criteria(assetOrganization, assetStatus, isTemplate));
        }

        /// <summary>
        /// Gets the info list for asset ID and number.
        /// </summary>
        /// <param name="isTemplate">The is template.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListForAssetIDAndNumber(bool isTemplate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(new IsTemplateCriteria(isTemplate));
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="commaSeparatedOrganizationList">The comma separated organization list.</param>
        /// <param name="assetStatus">The asset status.</param>
        /// <param name="isYearMakeModel">The is year make model.</param>
        /// <param name="isTemplate">The is template.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListByOrganizationList(string commaSeparatedOrganizationList, string assetStatus, bool isYearMakeModel, bool isTemplate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(new AssetOrganizationAndStatusCriteria(commaSeparatedOrganizationList, assetStatus, isYearMakeModel, isTemplate));
        }

        /// <summary>
        /// Gets the info list for non closed assets.
        /// </summary>
        /// <param name="organization">The asset organization.</param>
        /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
        /// <returns>The asset information list.</returns>
        public static AssetInfoList GetInfoListForNonCloseAsset(string organization, bool isTemplate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(new OrganizationAndIsTemplateCriteria(organization, isTemplate));
        }

        /// <summary>
        /// Gets the info list for non template and non closed assets.
        /// </summary>
        /// <param name="organization">The organization.</param>
        /// <param name="department">The department.</param>
        /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListForNonTemplateAndNonClosedAssets(string organization, string department, bool isTemplate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(new OrganizationDepartmentIsTemplateCriteria(organization, department, isTemplate));
        }

        /// <summary>
        /// Gets the info list by license.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoListByLicense(AssetLicenseCriteria criteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetInfoList"));

            return DataPortal.Fetch<AssetInfoList>(criteria);
        }

        /// <summary>
        /// Contains data access logic
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are turned off while the list fills so that bound consumers do not get
            // one notification per added row. IsReadOnly is lifted because the base list refuses
            // Add while read-only. Both are set back once the reader is consumed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The manager is requested with null in every fetch, so the tenant comes from the
            // ambient context rather than from the criteria.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            Add(new AssetInfo(dataReader));
                        }
                    }
                }
            }

            // The list is locked again and notifications restored only after every row has been
            // added, so callers always receive a fully populated, read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Datas the portal_ fetch.
        /// </summary>
        /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
        private void DataPortal_Fetch(bool isTemplate)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsTemplate", isTemplate));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            Add(new AssetInfo(dataReader));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Contains data access logic
        /// </summary>
        private void DataPortal_Fetch(string assetDepartment)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetDepartment", assetDepartment));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            Add(new AssetInfo(dataReader));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Datas the portal_ fetch.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Criteria serves many factory overloads, so only UserID, Organization, IsTemplate and
            // ExcludeIncomingAsset are always sent, even when null; the string filters below are
            // sent only when non-empty, so a null or empty value adds no filter for that column.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    // UserID is null unless the int-userID constructor was used, so it is sent as
                    // null for every other overload.
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_UserID", criteria.UserID));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetOrganization", criteria.Organization));

                    if (!String.IsNullOrEmpty(criteria.Department))
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetDepartment", criteria.Department));
                    }

                    if (!String.IsNullOrEmpty(criteria.License))
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_License", criteria.License));
                    }

                    if (!String.IsNullOrEmpty(criteria.AssetNumber))
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetNumber", criteria.AssetNumber));
                    }

                    if (!String.IsNullOrEmpty(criteria.AssetFuelNumber))
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetFuelNumber", criteria.AssetFuelNumber));
                    }

                    if (!String.IsNullOrEmpty(criteria.AssetStatus))
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                    }

                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsTemplate", criteria.IsTemplate));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_ExcludeIncomingAsset", criteria.ExcludeIncomingAsset));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        // The usage check is made once, outside the loop, so every row in one
                        // fetch is built the same way: with the usage value when one was given, or
                        // with the plain constructor otherwise.
                        if (String.IsNullOrEmpty(criteria.AssetUsage))
                        {
                            while (dataReader.Read())
                            {
                                Add(new AssetInfo(dataReader));
                            }
                        }
                        else
                        {
                            while (dataReader.Read())
                            {
                                Add(new AssetInfo(dataReader, criteria.AssetUsage));
                            }
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Datas the portal_ fetch.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(AssetDueDateCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetWithPmDueGet"))
                {
                    // @p_IsPendingEmails is sent only when true. When false the parameter is left
                    // out and the procedure uses its own default, rather than receiving an
                    // explicit false.
                    if (criteria.IsPendingEmails)
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsPendingEmails", criteria.IsPendingEmails));
                    }

                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AutoEmailTemplateID", criteria.AutoEmailTemplateID));
                    // The previous and next dates are nullable and are always sent, null included.
                    // The current date is a non-nullable DateTime, so it always carries a value.
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_PreviousOccurrenceDate", criteria.PreviousOccurenceDate));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_CurrentOccurrenceDate", criteria.CurrentOccurenceDate));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_NextOccurrenceDate", criteria.NextOccurenceDate));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            Add(new AssetInfo(dataReader));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Datas the portal_ fetch.
        /// </summary>
        /// <param name="webServiceCriteria">The web service criteria.</param>
        private void DataPortal_Fetch(WebServiceCriteria webServiceCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Web-service lookups use their own procedure. Each filter is sent only when it
                // has a value, so a criteria built by either WebServiceCriteria constructor sends
                // just the fields that constructor set.
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "WebService.AssetGet"))
                {
                    if (!String.IsNullOrEmpty(webServiceCriteria.AssetOrganization))
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetOrganization", webServiceCriteria.AssetOrganization));
                    }

                    if (!String.IsNullOrEmpty(webServiceCriteria.AssetNumber))
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetNumber", webServiceCriteria.AssetNumber));
                    }

                    if (!String.IsNullOrEmpty(webServiceCriteria.SerialNumber))
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_SerialNumber", webServiceCriteria.SerialNumber));
                    }

                    if (webServiceCriteria.TransactionDate.HasValue)
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_TransactionDate", webServiceCriteria.TransactionDate));
                    }

                    if (webServiceCriteria.IncludeIncomingAsset != null)
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IncludeIncomingAsset", webServiceCriteria.IncludeIncomingAsset));
                    }

                    if (webServiceCriteria.IncludeTemplate != null)
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IncludeTemplate", webServiceCriteria.IncludeTemplate));
                    }

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            // Every web-service row is built with the (true, false) flags,
                            // whichever constructor filled the criteria.
                            Add(new AssetInfo(dataReader, true, false));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Datas the portal_ fetch.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(IsTemplateCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsTemplate", criteria.IsTemplate));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            // Template-only fetches build rows with the (false, false) flags, not
                            // the plain reader constructor.
                            Add(new AssetInfo(dataReader, false, false));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Requests the info.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(OrganizationAndIsTemplateCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetOrganization", criteria.AssetOrganization));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsTemplate", criteria.IsTemplate));
                    // The non-closed filter is always sent as true here; this is what separates
                    // this fetch from a plain organization and template lookup.
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsForNonCloseAsset", true));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            Add(new AssetInfo(dataReader, false, false));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Requests the info.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(OrganizationDepartmentIsTemplateCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetOrganization", criteria.AssetOrganization));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetDepartment", criteria.AssetDepartment));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsTemplate", criteria.IsTemplate));
                    // Same as the organization-only fetch, with the department added. The
                    // non-closed flag is fixed to true.
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsForNonCloseAsset", true));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            Add(new AssetInfo(dataReader, false, false));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Datas the portal_ fetch.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(AssetOrganizationAndStatusCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The year/make/model flag picks both the stored procedure and the AssetInfo
            // constructor below; the procedure name and the row shape must change together.
            string storedProcedure = GetStoredProcedure(criteria.IsYearMakeModel);

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, storedProcedure))
                {
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetOrganizationList", criteria.CommaSeparatedOrganizationList));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_AssetStatus", criteria.AssetStatus));

                    // @p_IsTemplate goes only to faster.AssetGet. The year/make/model procedure is
                    // called without it, so IsTemplate has no effect when IsYearMakeModel is true.
                    if (!criteria.IsYearMakeModel)
                    {
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsTemplate", criteria.IsTemplate));
                    }

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            // The flag is checked on each row but is fixed for the whole fetch, so
                            // every row in one list is built the same way.
                            if (criteria.IsYearMakeModel)
                            {
                                Add(new AssetInfo(dataReader, false, true));
                            }
                            else
                            {
                                Add(new AssetInfo(dataReader));
                            }
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Datas the portal_ fetch.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(AssetSerialNumberCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_SerialNumber", criteria.SerialNumber));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            Add(new AssetInfo(dataReader));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Datas the portal_ fetch by license.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(AssetLicenseCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetGet"))
                {
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_License", criteria.License));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            Add(new AssetInfo(dataReader));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// To get Stored Procedure name
        /// </summary>
        /// <param name="isYearMakeModel">Is Year Make Model</param>
        /// <returns>Stored Procedure name</returns>
        private string GetStoredProcedure(bool isYearMakeModel)
        {
            // Any false value falls back to the general asset procedure.
            if (isYearMakeModel)
                return "faster.AssetYearMakeModelGet";

            return "faster.AssetGet";
        }

        #endregion

        /// <summary>
        /// The Criteriafor AssetOrganizationAndStatus
        /// </summary>
        [Serializable()]
        private class AssetOrganizationAndStatusCriteria
        {
            /// <summary>
            /// The organization list is passed through as a single comma-separated string, for
            /// example "A,B", and is not split or checked here.
            /// </summary>
            private readonly string _commaSeparatedOrganizationList;
            private readonly string _assetStatus;
            /// <summary>
            /// Unlike the other fields, IsTemplate is writable after construction. It only matters
            /// when IsYearMakeModel is false.
            /// </summary>
            private bool _isTemplate;
            private readonly bool _isYearMakeModel;

            /// <summary>
            /// Gets the Asset Organization list.
            /// </summary>
            /// <value>The asset organization.</value>
            public string CommaSeparatedOrganizationList
            {
                get { return _commaSeparatedOrganizationList; }
            }

            /// <summary>
            /// Gets the status of the asset.
            /// </summary>
            /// <value>The status of the asset.</value>
            public string AssetStatus
            {
                get { return _assetStatus; }
            }

            /// <summary>
            /// Gets a value indicating whether to fetch year make model
            /// </summary>
            /// <value><c>true</c> if the search criteria is for year make model; otherwise, <c>false</c>.</value>
            public bool IsYearMakeModel
            {
                get { return _isYearMakeModel; }
            }

            /// <summary>
            /// Gets the is template.
            /// </summary>
            /// <value>The is template.</value>
            public bool IsTemplate
            {
                get { return _isTemplate; }
                set { _isTemplate = value; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="AssetOrganizationAndStatusCriteria"/> class.
            /// </summary>
            /// <param name="commaSeparatedOrganizationList">List of Organization to Get assets</param>
            /// <param name="assetStatus">Status of the asset.</param>
            /// <param name="isYearMakeModel">if set to <c>true</c> [is year make model].</param>
            /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
            public AssetOrganizationAndStatusCriteria(string commaSeparatedOrganizationList, string assetStatus, bool isYearMakeModel, bool isTemplate)
            {
                _commaSeparatedOrganizationList = commaSeparatedOrganizationList;
                _assetStatus = assetStatus;
                _isYearMakeModel = isYearMakeModel;
                _isTemplate = isTemplate;
            }
        }

        /// <summary>
        /// Organization if Template Criteria.
        /// </summary>
        [Serializable()]
        private class OrganizationAndIsTemplateCriteria
        {
            private readonly string _assetOrganization;
            private readonly bool _isTemplate;

            /// <summary>
            /// Gets the asset organization.
            /// </summary>
            /// <value>The asset organization.</value>
            public string AssetOrganization
            {
                get { return _assetOrganization; }
            }

            /// <summary>
            /// Gets the is template.
            /// </summary>
            /// <value>The is template.</value>
            public bool IsTemplate
            {
                get { return _isTemplate; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="OrganizationAndIsTemplateCriteria"/> class.
            /// </summary>
            /// <param name="assetOrganization">The asset organization.</param>
            /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
            public OrganizationAndIsTemplateCriteria(string assetOrganization, bool isTemplate)
            {
                _assetOrganization = assetOrganization;
                _isTemplate = isTemplate;
            }
        }

        /// <summary>
        /// Organization, Department and IsTemplate criteria.
        /// </summary>
        [Serializable()]
        private class OrganizationDepartmentIsTemplateCriteria
        {
            private readonly string _assetOrganization;
            private readonly bool _isTemplate;
            private readonly string _assetDepartment;

            /// <summary>
            /// Gets the asset organization.
            /// </summary>
            /// <value>The asset organization.</value>
            public string AssetOrganization
            {
                get { return _assetOrganization; }
            }

            /// <summary>
            /// Gets the is template.
            /// </summary>
            /// <value>The is template.</value>
            public bool IsTemplate
            {
                get { return _isTemplate; }
            }

            /// <summary>
            /// Gets the asset department.
            /// </summary>
            /// <value>The asset department.</value>
            public string AssetDepartment
            {
                get { return _assetDepartment; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="OrganizationDepartmentIsTemplateCriteria"/> class.
            /// </summary>
            /// <param name="assetOrganization">The asset organization.</param>
            /// <param name="department">The department.</param>
            /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
            public OrganizationDepartmentIsTemplateCriteria(string assetOrganization, string department, bool isTemplate)
            {
                _assetOrganization = assetOrganization;
                _isTemplate = isTemplate;
                _assetDepartment = department;
            }
        }

        /// <summary>
        /// Asset Serial Number criteria.
        /// </summary>
        [Serializable()]
        private class AssetSerialNumberCriteria
        {
            private readonly string _serialNumber;

            /// <summary>
            /// Gets the serial number.
            /// </summary>
            /// <value>The serial number.</value>
            public string SerialNumber
            {
                get { return _serialNumber; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="AssetSerialNumberCriteria"/> class.
            /// </summary>
            /// <param name="serialNumber">The serial number.</param>
            public AssetSerialNumberCriteria(string serialNumber)
            {
                _serialNumber = serialNumber;
            }
        }

        #region Criteria class

        /// <summary>
        /// Criteria object for AssetInfoList.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly string _organization;
            private readonly string _department;
            private readonly string _license;
            private readonly string _assetNumber;
            private readonly string _assetFuelNumber;
            private readonly string _assetStatus;
            private readonly bool? _isTemplate;
            private readonly bool? _excludeIncomingAsset;
            private readonly int? _userID;
            private readonly string _assetUsage;

            /// <summary>
            /// Gets the asset usage.
            /// </summary>
            /// <value>The asset usage.</value>
            public string AssetUsage
            {
                get { return _assetUsage; }
            }

            /// <summary>
            /// Gets the asset status.
            /// </summary>
            /// <value>The asset status.</value>
            public string AssetStatus
            {
                get { return _assetStatus; }
            }

            /// <summary>
            /// Gets the organization.
            /// </summary>
            /// <value>The organization.</value>
            public string Organization
            {
                get { return _organization; }
            }

            /// <summary>
            /// Gets the department.
            /// </summary>
            /// <value>The department.</value>
            public string Department
            {
                get { return _department; }
            }

            /// <summary>
            /// Gets the license.
            /// </summary>
            /// <value>The license.</value>
            public string License
            {
                get { return _license; }
            }

            /// <summary>
            /// Gets the asset number.
            /// </summary>
            /// <value>The asset number.</value>
            public string AssetNumber
            {
                get { return _assetNumber; }
            }

            /// <summary>
            /// Gets the asset fuel number.
            /// </summary>
            /// <value>The asset fuel number.</value>
            public string AssetFuelNumber
            {
                get { return _assetFuelNumber; }
            }

            public bool? IsTemplate
            {
                get { return _isTemplate; }
            }

            public bool? ExcludeIncomingAsset
            {
                get { return _excludeIncomingAsset; }
            }

            public int? UserID
            {
                get { return _userID; }
            }

            /// <summary>
            /// Status is cleared here, and the bool and int fields keep their defaults of null.
            /// Rows fetched through this constructor are built with the usage value when it is not
            /// empty.
            /// </summary>
            public Criteria(string organization, string department, string license, string assetNumber, string assetFuelNumber, string assetUsage)
            {
                _organization = organization;
                _department = department;
                _license = license;
                _assetNumber = assetNumber;
                _assetFuelNumber = assetFuelNumber;
                _assetStatus = null;
                _assetUsage = assetUsage;
            }

            public Criteria(string organization, string department, string license, string assetNumber, string assetFuelNumber, bool? isTemplate, bool? excludeIncomingAsset)
            {
                _organization = organization;
                _department = department;
                _license = license;
                _assetNumber = assetNumber;
                _assetFuelNumber = assetFuelNumber;
                _assetStatus = null;
                _isTemplate = isTemplate;
                _excludeIncomingAsset = excludeIncomingAsset;
            }

            /// <summary>
            /// The int is stored as a nullable value, so a UserID of zero is still sent as 0, not
            /// as null.
            /// </summary>
            public Criteria(string organization, string department, string license, string assetNumber, string assetFuelNumber, int userID)
            {
                _organization = organization;
                _department = department;
                _license = license;
                _assetNumber = assetNumber;
                _assetFuelNumber = assetFuelNumber;
                _assetStatus = null;
                _userID = userID;
            }

            /// <summary>
            /// Nothing shown calls this constructor. It leaves IsTemplate and ExcludeIncomingAsset
            /// null.
            /// </summary>
            public Criteria(string organization, string assetStatus)
            {
                _organization = organization;
                _department = null;
                _license = null;
                _assetNumber = null;
                _assetFuelNumber = null;
                _assetStatus = assetStatus;
            }

            /// <summary>
            /// Department, license, numbers, usage and UserID stay null. Only organization, status
            /// and the template flag filter the query.
            /// </summary>
            public Criteria(string organization, string assetStatus, bool isTemplate)
            {
                _organization = organization;
                _assetStatus = assetStatus;
                _isTemplate = isTemplate;
            }
        }

        /// <summary>
        /// Criteria object for AssetInfoList.
        /// </summary>
        [Serializable()]
        private class WebServiceCriteria
        {
            private readonly string _assetOrganization;
            private readonly string _assetNumber;
            private readonly string _serialNumber;
            private readonly DateTime? _transactionDate;
            private readonly bool? _includeIncomingAsset;
            private readonly bool? _includeTemplate;

            /// <summary>
            /// Gets the serial number.
            /// </summary>
            /// <value>The serial number.</value>
            public string SerialNumber
            {
                get { return _serialNumber; }
            }

            /// <summary>
            /// Gets the asset organization.
            /// </summary>
            /// <value>The asset organization.</value>
            public string AssetOrganization
            {
                get { return _assetOrganization; }
            }

            /// <summary>
            /// Gets the asset number.
            /// </summary>
            /// <value>The asset number.</value>
            public string AssetNumber
            {
                get { return _assetNumber; }
            }

            /// <summary>
            /// Gets the transaction date.
            /// </summary>
            /// <value>The transaction date.</value>
            public DateTime? TransactionDate
            {
                get { return _transactionDate; }
            }

            /// <summary>
            /// Gets the include incoming asset.
            /// </summary>
            /// <value>The include incoming asset.</value>
            public bool? IncludeIncomingAsset
            {
                get { return _includeIncomingAsset; }
            }

            /// <summary>
            /// Gets the include template.
            /// </summary>
            /// <value>The include template.</value>
            public bool? IncludeTemplate
            {
                get { return _includeTemplate; }
            }

            /// <summary>
            /// The serial number and include flags stay null here, so only the organization, asset
            /// number and date can reach the procedure.
            /// </summary>
            public WebServiceCriteria(string assetOrganization, string assetNumber, DateTime? transactionDate)
            {
                _assetOrganization = assetOrganization;
                _assetNumber = assetNumber;
                _transactionDate = transactionDate;
            }

            /// <summary>
            /// Organization, asset number and transaction date stay null here, so the fetch sends
            /// only the serial number and the include flags that have values.
            /// </summary>
            public WebServiceCriteria(string serialNumber, bool? includeIncomingAsset, bool? includeTemplate)
            {
                _serialNumber = serialNumber;
                _includeIncomingAsset = includeIncomingAsset;
                _includeTemplate = includeTemplate;
            }
        }

        /// <summary>
        /// Criteria object for Asset Due Date Info List.
        /// </summary>
        [Serializable()]
        private class AssetDueDateCriteria
        {
            private readonly bool _isPendingEmails;
            private readonly int _autoEmailTemplateID;
            private readonly DateTime? _previousOccurenceDate;
            private readonly DateTime _currentOccurenceDate;
            private readonly DateTime? _nextOccurenceDate;

            /// <summary>
            /// Gets the is pending emails.
            /// </summary>
            /// <value>The is pending emails.</value>
            public bool IsPendingEmails
            {
                get { return _isPendingEmails; }
            }

            /// <summary>
            /// Gets the auto email template ID.
            /// </summary>
            /// <value>The auto email template ID.</value>
            public int AutoEmailTemplateID
            {
                get { return _autoEmailTemplateID; }
            }

            /// <summary>
            /// Gets the previous occurence date.
            /// </summary>
            /// <value>The previous occurence date.</value>
            public DateTime? PreviousOccurenceDate
            {
                get { return _previousOccurenceDate; }
            }

            /// <summary>
            /// Gets the current occurence date.
            /// </summary>
            /// <value>The current occurence date.</value>
            public DateTime CurrentOccurenceDate
            {
                get { return _currentOccurenceDate; }
            }

            /// <summary>
            /// Gets the next occurence date.
            /// </summary>
            /// <value>The next occurence date.</value>
            public DateTime? NextOccurenceDate
            {
                get { return _nextOccurenceDate; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="AssetDueDateCriteria"/> class.
            /// </summary>
            /// <param name="isPendingEmails">if set to <c>true</c> [is pending emails].</param>
            /// <param name="autoEmailTemplateID">The auto email template ID.</param>
            /// <param name="previousOccurenceDate">The previous occurence date.</param>
            /// <param name="currentOccurenceDate">The current occurence date.</param>
            /// <param name="nextOccurenceDate">The next occurence date.</param>
            public AssetDueDateCriteria(bool isPendingEmails, int autoEmailTemplateID, DateTime? previousOccurenceDate, DateTime currentOccurenceDate, DateTime? nextOccurenceDate)
            {
                _isPendingEmails = isPendingEmails;
                _autoEmailTemplateID = autoEmailTemplateID;
                _previousOccurenceDate = previousOccurenceDate;
                _currentOccurenceDate = currentOccurenceDate;
                _nextOccurenceDate = nextOccurenceDate;
            }
        }

        /// <summary>
        /// Asset Info List Is template criteria.
        /// </summary>
        [Serializable()]
        private class IsTemplateCriteria
        {
            private readonly bool _isTemplate;

            /// <summary>
            /// Gets a value indicating whether the asset is template.
            /// </summary>
            /// <value><c>true</c> if the asset is template; otherwise, <c>false</c>.</value>
            public bool IsTemplate
            {
                get { return _isTemplate; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="IsTemplateCriteria"/> class.
            /// </summary>
            /// <param name="isTemplate">if set to <c>true</c> [is template].</param>
            public IsTemplateCriteria(bool isTemplate)
            {
                _isTemplate = isTemplate;
            }
        }

        #endregion

        #region API Methods

        /// <summary>
        /// Gets the info list for the web API.
        /// </summary>
        /// <param name="criteria">The Search criteria.</param>
        /// <returns>AssetInfoList.</returns>
        public static AssetInfoList GetInfoList(AssetApiCriteria criteria)
        {
            return DataPortal.Fetch<AssetInfoList>(criteria);
        }

        /// <summary>
        /// Requests the info.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(AssetApiCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = connectionManager.CreateCommand(CommandType.StoredProcedure, "webapi.AssetGet"))
                {
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_UserID", criteria.UserID));
                    // An empty or null status list adds no status filter.
                    if (!String.IsNullOrEmpty(criteria.AssetStatusList))
                        commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_StatusList", criteria.AssetStatusList));
                    // The API fetch always excludes templates and incoming assets and asks for no
                    // usage columns, whatever the caller sends. Only the user, the status list and
                    // the usage permission come from the criteria.
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_ReturnCUUsage", false));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_IsTemplate", false));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_ExcludeIncomingAsset", true));
                    commandWrapper.Parameters.Add(connectionManager.CreateParameter("@p_HasCUUsagePermission", criteria.HasCUUsagePermission));

                    using (NullableDataReader dataReader = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            Add(new AssetInfo(dataReader));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}

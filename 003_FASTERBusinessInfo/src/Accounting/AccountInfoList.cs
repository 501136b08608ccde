using System;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Read-only list of AccountInfo.
    /// </summary>
    ///
    /// <remarks>
    /// See ZENNOTIA_Solution\Reference Documentation\FASTER Service SDK Guide.docx\
    /// Section:\Business By Example\Business Framework\Editable Root Collections
    /// for info regarding the following implementation methods
    /// <list type="number">
    /// <item><description>
    ///     <see cref="AccountInfoList()">AccountInfoList()</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="CanGetObject()">CanGet, CanAdd, CanEdit, CanDelete etc.</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="GetInfoList()">Get()</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="DataPortal_Fetch()">Fetch()</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="GetSubAccountInfoList(int?)">GetSubAccountInfoList(int?)</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="DataPortal_Fetch(int?)">Fetch(int?)</see>
    /// </description></item>
    /// </list>
    /// </remarks>
    [Serializable()]
    public class AccountInfoList : ReadOnlyListBase<AccountInfoList, AccountInfo>
    {
        /// <summary>
        /// Initialize a new instance.
        /// </summary>
        private AccountInfoList()
        {
            //For a read-only list, this should be implemented as /* NOTHING */,
            // to override the default constructor, which is public, and prevent
            // direct instantiations
        }
        /// <summary>
        /// Determines whether the caller can execute the methods of the business object.
        /// </summary>
        public static bool CanGetObject()
        {
            // This always returns true, so the checks in the factory methods never throw as
            // written.
            return true;
        }
        /// <summary>
        /// Gets a list of AccountInfo object.
        /// </summary>
        public static AccountInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountInfoList"));

            // No criteria is given, which routes to the parameterless DataPortal_Fetch and loads
            // every account returned by AccountGet.
            return DataPortal.Fetch<AccountInfoList>();
        }
        /// <summary>
        /// Loads a AccountInfoList object from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are suppressed and the list is made writable only while rows are added. The
            // flags are restored only when the whole read succeeds; an exception leaves them as
            // set here.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AccountGet"))
                {
                    // AccountGet is called with no parameters, so its full result set is loaded,
                    // one fully populated AccountInfo per row.
                    using (NullableDataReader drEntireAccount = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (drEntireAccount.Read())
                        {
                            AccountInfo info = new AccountInfo(drEntireAccount);
                            this.Add(info);
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Gets the list of sub-accounts of the given account.
        /// </summary>
        public static AccountInfoList GetSubAccountInfoList(int? accountID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "SubAccountGetInfoList"));

            // A nullable int criteria routes to DataPortal_Fetch(int?). A null accountID is passed
            // on to the procedure unchanged.
            return DataPortal.Fetch<AccountInfoList>(accountID);
        }

        /// <summary>
        /// A string criteria routes to DataPortal_Fetch(string). That overload calls the same
        /// SubAccountGet procedure, filtered by status instead of parent account.
        /// </summary>
        public static AccountInfoList GetSubAccountInfoListByAccountStatus(string accountStatus)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "SubAccountGetInfoList"));

            return DataPortal.Fetch<AccountInfoList>(accountStatus);
        }

        private void DataPortal_Fetch(int? criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.SubAccountGet"))
                {
                    // Both branches of the conditional yield the same value as criteria, so a null
                    // is sent as a null parameter.
                    command.Parameters.Add(cm.CreateParameter("@p_AccountID", criteria.HasValue ? (int?)criteria.Value : criteria));
                    using (NullableDataReader drEntireAccount = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (drEntireAccount.Read())
                        {
                            // Each row goes through the full Fetch, so SubAccountGet must return
                            // every column AccountInfo.Fetch reads.
                            AccountInfo info = new AccountInfo(drEntireAccount);
                            this.Add(info);
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.SubAccountGet"))
                {
                    command.Parameters.Add(cm.CreateParameter("@p_AccountStatus", criteria));
                    using (NullableDataReader drEntireAccount = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (drEntireAccount.Read())
                        {
                            // The same full column set as the other overloads is required here.
                            this.Add(new AccountInfo(drEntireAccount));
                        }
                    }
                }
            }
            // Restored only on the success path, as in the other overloads.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
    }
}

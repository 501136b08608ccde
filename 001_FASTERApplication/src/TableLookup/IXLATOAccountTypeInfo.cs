/*
 * Loads one account type into a read-only CSLA object, looked up by integer AccountTypeID or by
 * description text. GetInfo(int) and GetInfo(string) hand their argument to the data portal, which
 * picks DataPortal_Fetch(int) or DataPortal_Fetch(string) by its type. Both run
 * faster.IXLATOAccountTypeGet and copy the first row through Fetch. The internal reader
 * constructor lets a caller holding an open reader build an instance with the same Fetch.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOAccountTypeInfo : ReadOnlyBase<IXLATOAccountTypeInfo>
    {
        #region Properities

        private static readonly PropertyInfo<Int32> AccountTypeIDProperty = RegisterProperty<Int32>(typeof(IXLATOAccountTypeInfo), new PropertyInfo<Int32>("AccountTypeID", "Account Type ID"));
        public Int32 AccountTypeID
        {
            get { return GetProperty(AccountTypeIDProperty); }
        }
        private static readonly PropertyInfo<string> AccountDescriptionProperty = RegisterProperty<string>(typeof(IXLATOAccountTypeInfo), new PropertyInfo<string>("Description", "Account Description"));
        public string AccountDescription
        {
            get { return GetProperty(AccountDescriptionProperty); }
        }
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(IXLATOAccountTypeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike the other lookup classes, identity here comes from the public AccountTypeID
        /// getter. That getter goes through GetProperty and its read authorization check, rather
        /// than through ReadProperty.
        /// </summary>
        protected override object GetIdValue()
        {
            return AccountTypeID;
        }


        #endregion

        #region Constructors

        private IXLATOAccountTypeInfo()
        { /* require use of factory methods */ }
        /// <summary>
        /// This reads the reader's current row, so the caller must position it with a Read that
        /// returned true.
        /// </summary>
        internal IXLATOAccountTypeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Authorization Rules

        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether the current user can get an object.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;

        }

        /// <summary>
        /// Gets a AccountType by AccountTypeID 
        /// </summary>
        /// <param Name="AccountTypeID">AccountTypeID</param>
        /// <returns>IXLATOAccountTypeInfo</returns>
        public static IXLATOAccountTypeInfo GetInfo(int accountTypeID)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountTypeInfo"));

            // An int argument routes to DataPortal_Fetch(int). For example, GetInfo(2) runs the
            // procedure with @p_AccountTypeID set to 2.
            return DataPortal.Fetch<IXLATOAccountTypeInfo>(accountTypeID);
        }
        public static IXLATOAccountTypeInfo GetInfo(string accountTypeDesc)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountTypeInfo"));

            // A string argument routes to DataPortal_Fetch(string), which matches on the
            // description through @p_Description rather than on the id.
            return DataPortal.Fetch<IXLATOAccountTypeInfo>(accountTypeDesc);
        }
        #endregion

        #region Server-side Code

        /// <summary>
        /// Load by AccountTypeID.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountTypeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AccountTypeID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The first row is loaded. If there is no row, a DataPortalException is
                        // raised with the AccountTypeGet resource message, the same message both
                        // lookups use.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AccountTypeGet, this);
                        }
                    }
                }
            }
        }
        private void DataPortal_Fetch(string criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountTypeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Description", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AccountTypeGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Load a IXLATOAccountTypeInfo object from the datastore.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // The description is read from the Description column into AccountDescriptionProperty.
            // All three column names must match the procedure's result set.
            LoadProperty<Int32>(AccountTypeIDProperty, dr.GetInt32("AccountTypeID"));
            LoadProperty<string>(AccountDescriptionProperty, dr.GetString("Description"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }

        #endregion

    }

}

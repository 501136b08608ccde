/*
 * Loads read-only add-on key records from the faster.IXLATOAddOnKeyGet stored procedure through
 * the CSLA data portal. GetInfo passes an integration name to DataPortal_Fetch(string), which
 * reads at most the first returned row into a single object. GetInfoList goes through
 * DataPortalCache to the parameterless DataPortal_Fetch, which runs the same procedure with no
 * parameter and builds one item per row through the internal reader constructor. Both paths share
 * the private Fetch column mapping, so a column change there affects single and list loads alike.
 */
using System;
using System.Data;
using System.Web.Security;
using Csla;
using Csla.Security;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class IXLATOAddOnKeyInfo : ReadOnlyBase<IXLATOAddOnKeyInfo>
    {
        #region Business Methods

        /// <summary>
        /// Each registered PropertyInfo is the key CSLA's field manager stores the value under. The
        /// private setters use LoadProperty, which sets the value without running rules or change
        /// tracking, so callers can read the values but only Fetch assigns them.
        /// </summary>
        public static readonly PropertyInfo<int> AddOnKeyIDProperty = RegisterProperty<int>(c => c.AddOnKeyID);
        public int AddOnKeyID
        {
            get { return GetProperty<int>(AddOnKeyIDProperty); }
            private set { LoadProperty(AddOnKeyIDProperty, value); }
        }

        public static readonly PropertyInfo<string> IntegrationNameProperty = RegisterProperty<string>(c => c.IntegrationName);
        public string IntegrationName
        {
            get { return GetProperty<string>(IntegrationNameProperty); }
            private set { LoadProperty(IntegrationNameProperty, value); }
        }

        public static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        public string Description
        {
            get { return GetProperty<string>(DescriptionProperty); }
            private set { LoadProperty(DescriptionProperty, value); }
        }

        public static readonly PropertyInfo<string> SerialKeyProperty = RegisterProperty<string>(c => c.SerialKey);
        public string SerialKey
        {
            get { return GetProperty<string>(SerialKeyProperty); }
            private set { LoadProperty(SerialKeyProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsPurchasedProperty = RegisterProperty<bool>(c => c.IsPurchased);
        public bool IsPurchased
        {
            get { return GetProperty<bool>(IsPurchasedProperty); }
            private set { LoadProperty(IsPurchasedProperty, value); }
        }

        public static readonly PropertyInfo<int> AddOnTypeIDProperty = RegisterProperty<int>(c => c.AddOnTypeID);
        public int AddOnTypeID
        {
            get { return GetProperty<int>(AddOnTypeIDProperty); }
            private set { LoadProperty(AddOnTypeIDProperty, value); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so instances come only from GetInfo through the data portal or from the list's
        /// reader constructor.
        /// </summary>
        private IXLATOAddOnKeyInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Receive
        /// </summary>
        /// <param name="dr"></param>
        internal IXLATOAddOnKeyInfo(SafeDataReader dr)
        {
            // Used by the list loader, whose while loop has already positioned the reader on a
            // row, so no Read is done here.
            Fetch(dr);
        }

        public static IXLATOAddOnKeyInfo GetInfo(string integrationName)
        {
            // The data portal creates the object and calls DataPortal_Fetch with this string as
            // criteria, so that method's parameter type must stay string for the call to be
            // matched.
            return DataPortal.Fetch<IXLATOAddOnKeyInfo>(integrationName);
        }

        #endregion

        #region Data Access
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAddOnKeyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationName", criteria));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. If the procedure returns no row, no property
                        // is loaded and the caller still gets an object, not null.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader dr)
        {
            // SafeDataReader turns database nulls into 0, an empty string or false, so a null
            // column shows up as that default instead of throwing.
            AddOnKeyID = dr.GetInt32("AddOnKeyID");
            IntegrationName = dr.GetString("IntegrationName");
            Description = dr.GetString("Description");
            SerialKey = dr.GetString("SerialKey");
            IsPurchased = dr.GetBoolean("IsPurchased");
            AddOnTypeID = dr.GetInt32("AddOnTypeID");
        }
        #endregion
    }

    public class IXLATOAddOnKeyInfoList : ReadOnlyListBase<IXLATOAddOnKeyInfoList, IXLATOAddOnKeyInfo>
    {
        #region Factory Methods

        private IXLATOAddOnKeyInfoList()
        { /* require use of factory methods */ }

        public static IXLATOAddOnKeyInfoList GetInfoList()
        {
            // The fetch goes through DataPortalCache rather than DataPortal directly, and it ends
            // in the parameterless DataPortal_Fetch below.
            return DataPortalCache.DataPortalFetch<IXLATOAddOnKeyInfoList>();
        }

        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // A read-only CSLA list rejects Add, so the list is unlocked and change events are
            // silenced while rows are added. Both are restored after the reader is disposed.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAddOnKeyGet"))
            using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
            {
                // No parameter is passed here, unlike GetInfo, so each row the procedure returns
                // becomes one item, in the order returned.
                while (dr.Read())
                {
                    this.Add(new IXLATOAddOnKeyInfo(dr));
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}

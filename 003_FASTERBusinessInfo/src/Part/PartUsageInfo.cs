using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Read-only row for one usage code linked to a part. It is built only from a reader row by the
    /// owning list's fetch.
    /// </summary>
    [Serializable]
    public class PartUsageInfo :
        ReadOnlyBase<PartUsageInfo>
    {
        #region Business Methods

        /// <summary>
        /// The parameterless constructor stays private so instances come from the list fetch or
        /// from deserialization, not from callers.
        /// </summary>
        private PartUsageInfo()
        { }

        /// <summary>
        /// Loads all three properties from the reader's current row. The caller must already have
        /// advanced the reader with Read.
        /// </summary>
        internal PartUsageInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #region Id Value Properties/Methods

        /// <summary>
        /// The registered name differs from the source column: Fetch fills this from the
        /// "PartUsage" column, not "PartUsageCode".
        /// </summary>
        private static readonly PropertyInfo<string> PartUsageCodeProperty = RegisterProperty<string>(typeof(PartUsageInfo), new PropertyInfo<string>("PartUsageCode", "Part Usage Code"));
        private static readonly PropertyInfo<string> PartUsageDescProperty = RegisterProperty<string>(typeof(PartUsageInfo), new PropertyInfo<string>("PartUsageDesc", "Part Usage Desc"));
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);

        /// <summary>
        /// Gets the PartUsage Code
        /// </summary>
        /// <value>The PartUsageCode </value>
        public string PartUsageCode
        {
            get { return GetProperty(PartUsageCodeProperty); }
        }

        /// <summary>
        /// Gets the PartUsage Desc
        /// </summary>
        /// <value>The PartUsageDesc </value>
        public string PartUsageDesc
        {
            get { return GetProperty(PartUsageDescProperty); }
        }

        /// <summary>
        /// Gets the Part ID
        /// </summary>
        /// <value>The PartID </value>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        /// <summary>
        /// Identity is the usage code alone, so two rows with the same code count as equal even
        /// when PartID differs.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PartUsageCodeProperty);
        }

        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can get a single PartUsageInfo object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the current user can create a single instance; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        #region Common

        void Fetch(NullableDataReader dr)
        {
            // The code and description may be null. PartID is read as a required int.
            LoadProperty(PartUsageCodeProperty, dr.GetNullableString("PartUsage"));
            LoadProperty(PartUsageDescProperty, dr.GetNullableString("PartUsageDesc"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// PartUsageInfoList (Dynamic)<br/>
    /// a Collection<br/>
    /// </summary>
    [Serializable]
    public class PartUsageInfoList :
        ReadOnlyListBase<PartUsageInfoList, PartUsageInfo>
    {
        #region Constructor

        /// <summary>
        /// Instances come only from the GetInfoList factories through the data portal.
        /// </summary>
        private PartUsageInfoList()
        { /* require use of factory method */ }

        #endregion

        #region Authorization

        /// <summary>
        /// Determines whether the current user can get the object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the current user can create a new object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="PartUsageInfoList"/> object.
        /// </summary>
        /// <param name="partID">Part ID.</param>
        /// <returns>A reference to the fetched <see cref="PartUsageInfoList"/> object or new object if part not found/</returns>
        public static PartUsageInfoList GetInfoList(int partID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartUsageInfoList"));

            // An int criteria makes the data portal pick the int overload of DataPortal_Fetch,
            // which filters by part.
            return DataPortal.Fetch<PartUsageInfoList>(partID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartUsageInfoList"/> object based upon part usage code.
        /// </summary>
        /// <param name="partUsageCode">The part usage code.</param>
        /// <returns>An instance of the requested <see cref="PartUsageInfoList"/>, or an empty list if not found.</returns>
        public static PartUsageInfoList GetInfoListForMassUpdate(string partUsageCode)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartUsageInfoList"));

            // A string criteria makes the data portal pick the string overload, which filters by
            // usage code. Both overloads call the same procedure.
            return DataPortal.Fetch<PartUsageInfoList>(partUsageCode);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Called when [data portal_ fetch].
        /// </summary>
        /// <param name="criteria">Part ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are switched off and the list is unlocked so Add works without
            // notifying bound consumers for every row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartUsageGet"))
                {
                    //Add the parameters
                    //*******************************
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_PartID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Rows are added in the order the procedure returns them. No rows
                            // gives an empty list, not an exception.
                            Add(new PartUsageInfo(dr));
                        }
                    }
                }

            }

            // The list is locked again and events are restored only after every row is loaded.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Called when [data portal_ fetch].
        /// </summary>
        /// <param name="criteria">Part Usage Code</param>
        protected void DataPortal_Fetch(string criteria)
        {
            // Same load pattern as the part overload, but only @p_PartUsage is sent, so the
            // procedure selects by code.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartUsageGet"))
                {
                    //Add the parameters
                    //*******************************
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_PartUsage", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PartUsageInfo(dr));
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

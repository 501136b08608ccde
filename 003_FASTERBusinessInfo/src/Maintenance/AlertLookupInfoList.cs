using System;
using Csla;
using System.Security;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using Csla.Configuration;
using Csla.Security;
using Csla.Server;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// A read-only collection of <see cref="AlertLookupInfo"/> objects.
	/// <para>Constains a static method to retrieve all alert lookups.</para>
	/// </summary>
	[System.Serializable()]
	public class AlertLookupInfoList: ReadOnlyListBase<AlertLookupInfoList, AlertLookupInfo>
	{
        #region Constructors
        /// <summary>
		/// This constructor is used for the CSLA Framework only. You must use the GetInfoList() method to retrieve a 
		/// valid AlertLookupInfoList object.
		/// </summary>
		private AlertLookupInfoList()
		{
			/* Require use of factory methods */
		}
        #endregion

        #region Security Methods
        /// <summary>
        /// This uses a different permission (GetAlertLookupList) from the single-item
        /// AlertLookupInfo.CanGetObject.
        /// </summary>
        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.GetAlertLookupList);
        }
        #endregion

        #region Factory Methods

        /// <summary>
		/// Factory method. Loads a <see cref="AlertLookupInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="AlertLookupInfoList"/> collection.</returns>
		public static AlertLookupInfoList GetInfoList()
		{
            // The permission check comes first, so a denied user gets a SecurityException before
            // any query runs.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "AlertLookupInfoList"));
			return  DataPortal.Fetch<AlertLookupInfoList>();
		}

        /// <summary>
		/// Factory method. Loads a <see cref="AlertLookupInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="AlertLookupInfoList"/> collection.</returns>
        public static AlertLookupInfoList GetAlertLookupInfoList(string alertCode)
        {
            // The string criteria routes to DataPortal_Fetch(string). Every row matching the code
            // is added, and no match gives an empty list.
            return DataPortal.Fetch<AlertLookupInfoList>(alertCode);
        }




		#endregion




		#region DataPortal Methods
		/// <summary>
		/// Loads a <see cref="AlertLookupInfoList"/> collection from the database.
		/// </summary>
		protected void DataPortal_Fetch()
		{
			// ReadOnlyListBase rejects Add while IsReadOnly is true, so the list is unlocked while
			// it is filled. Change events are suppressed so that adding rows does not notify bound
			// listeners one row at a time.
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                      "maint.AlertLookupGet"))
                {
                    
                    
                    // No parameters are sent, so every row the procedure returns is added.
                    using (SafeDataReader dr = new SafeDataReader(
                        cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each element copies the reader's current row in its constructor, so
                            // the reader must not advance until the constructor returns.
                            this.Add(new AlertLookupInfo(dr));
                        }
                    }
                }
			}
            // The lock and events are restored in reverse order, after the last row is added.
            IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

        /// <summary>
        /// Loads a <see cref="AlertLookupInfoList"/> collection, based on the given criteria. 
        /// </summary>
        /// <param name="criteria">The alert code</param>
        private void DataPortal_Fetch(string criteria)
        {
            // This uses the same unlock, fill and relock sequence as the parameterless fetch. An
            // unmatched code leaves the list empty.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                      "maint.AlertLookupGet"))
                {

                    cmd.Parameters.Add(cm.CreateParameter("@p_AlertCode", criteria));

                    using (SafeDataReader dr = new SafeDataReader(
                        cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AlertLookupInfo(dr));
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

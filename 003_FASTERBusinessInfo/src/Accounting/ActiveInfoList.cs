/*
 * Loads a read-only list of ActiveInfo rows from the Accounting.ActiveGet stored procedure, in
 * three variants that differ only in the parameters they send. Each public GetInfoList overload
 * checks CanGetObject and then passes one criteria value to the CSLA DataPortal. The DataPortal
 * calls the DataPortal_Fetch overload whose parameter type matches that value: no argument, a
 * bool, or the nested Criteria. Every fetch unlocks the list, adds one ActiveInfo per reader row,
 * and locks it again, so the list can only be changed while it is being filled.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting 
{
	[Serializable()]
    public class ActiveInfoList 
		: ReadOnlyListBase<ActiveInfoList, ActiveInfo>
	{

		#region Constructors

		/// <summary>
		/// Private so that callers must go through the GetInfoList factories; CSLA's DataPortal can
		/// still create the instance internally.
		/// </summary>
		private ActiveInfoList() { }

		#endregion

		#region Criteria

		/// <summary>
		/// DataPortal Criteria object
		/// </summary>
        [Serializable()]
        private class Criteria
		{
			private readonly bool _isObsolete;
            private readonly string _organization;

            /// <summary>
            /// Whether the A/R activities are obsolete or not
            /// </summary>
			public bool IsObsolete
			{ get { return _isObsolete; } }

            public string Organization
            { get { return _organization; } }
            
            /// <summary>
            /// Default criteria constructor
            /// </summary>
            /// <param name="isObsolete">Whether the A/R activities are obsolete or not</param>
			public Criteria(bool isObsolete, string organization)
			{
				_isObsolete = isObsolete;
                _organization = organization;
			}
        }
		#endregion

		#region Factory Methods

		/// <summary>
		/// Always returns true, so the SecurityException branches in the three factories cannot be
		/// reached as the code stands.
		/// </summary>
		public static bool CanGetObject()
		{
			// there are no restictions on viewing A/R activities
			return true;
        }
        public static ActiveInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ActiveInfoList"));
 
            // With no criteria, DataPortal routes to the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<ActiveInfoList>();
        }
		public static ActiveInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ActiveInfoList"));

			// A plain bool criteria routes to DataPortal_Fetch(bool); for example,
			// GetInfoList(true) sends @p_IsObsolete = true.
			return DataPortal.Fetch<ActiveInfoList>(isObsolete);
		}
        public static ActiveInfoList GetInfoList(bool isObsolete, string organization)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ActiveInfoList"));

            // The organization is passed through unchanged, including null; it reaches the
            // Criteria overload of DataPortal_Fetch.
            return DataPortal.Fetch<ActiveInfoList>(new Criteria(isObsolete, organization));
        }

		private void DataPortal_Fetch()
		{
			// ReadOnlyListBase rejects Add while IsReadOnly is true, so it is cleared for the
			// load. ListChanged events are turned off so that bound listeners are not notified
			// once per added row.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveGet"))
				{
                    // This variant sends only the current user's ID and no obsolete flag.
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
                            Add(new ActiveInfo(dr));
						}
					}
				}
			}
			// The list is locked again before events are turned back on, so no listener sees it in
			// the editable state; the other two fetches keep the same order.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveGet"))
                {
                    // The bool variant sends the obsolete flag together with the current user's
                    // ID.
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", criteria));                    
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new ActiveInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(Criteria criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveGet"))
				{
					// The Criteria variant sends the obsolete flag and the organization, but no
					// @p_UserID parameter.
					cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Organization", criteria.Organization));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							Add(new ActiveInfo(dr));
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

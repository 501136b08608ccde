/*
 * Loads credit card type lookup rows into a read-only list through the CSLA data portal. Each
 * public GetInfoList overload checks CanGetObject, then calls DataPortal.Fetch, which dispatches
 * to the private DataPortal_Fetch whose parameter matches the criteria: none, a bool, or the
 * nested Criteria. All three fetches run the same stored procedure and wrap each row in a
 * TLCreditCardTypeInfo. The bool and Criteria versions drop rows whose IsObsolete column differs
 * from the requested flag, and only the Criteria version sends the date-expiry parameter. The list
 * is unlocked while it loads and locked again afterward.
 */
namespace FASTER.Application.TableLookup
{
	using System;
	using System.Security;
	using Csla;
	using Csla.Core;
	using Csla.Rules;
	using Csla.Rules.CommonRules;
	using FASTER.Application.Common;
	using FASTER.Application.Security;
	#region - TLCreditCardTypeInfoList -

	/// <summary>
	/// Read-only list of <see cref="TLCreditCardTypeInfo"/> items.
	/// </summary>
	[Serializable]
	public class TLCreditCardTypeInfoList : ReadOnlyListBase<TLCreditCardTypeInfoList, TLCreditCardTypeInfo>
	{
		#region - Constructors -

		/// <summary>
		/// Private, so callers get instances only through the GetInfoList factories and the data
		/// portal.
		/// </summary>
		private TLCreditCardTypeInfoList()
		{ }

		#endregion

		#region - Query Methods -

		/// <summary>
		/// Determines whether this business object can get the requested object(s).
		/// </summary>
		public static bool CanGetObject()
		{
			// Returns true unconditionally, so the permission guards in the GetInfoList overloads
			// never throw as written.
			return true;
		}

		/// <summary>
		/// Gets the requested object, if the user has permission.
		/// </summary>
		public static TLCreditCardTypeInfoList GetInfoList()
		{
			if (!CanGetObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCreditCardInfoList"));
			}

			// The parameterless Fetch routes to DataPortal_Fetch() and returns every row, obsolete
			// or not.
			return DataPortal.Fetch<TLCreditCardTypeInfoList>();
		}

		public static TLCreditCardTypeInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCreditCardInfoList"));
			}

			// Passing a bool routes to DataPortal_Fetch(bool). For example, isObsolete false keeps
			// only rows whose IsObsolete column is false.
			return DataPortal.Fetch<TLCreditCardTypeInfoList>(isObsolete);
		}

		public static TLCreditCardTypeInfoList GetInfoList(bool isObsolete, bool isDateExpire)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCreditCardInfoList"));
			}

			// Both flags go into one serializable object because the data portal takes a single
			// criteria argument.
			Criteria criteria = new Criteria(isObsolete, isDateExpire);

			return DataPortal.Fetch<TLCreditCardTypeInfoList>(criteria);
		}

		#endregion

		#region - Data Access -

		/// <summary>
		/// Loads a <see cref="TLCreditCardTypeInfoList"/> collection.
		/// </summary>
		private void DataPortal_Fetch()
		{
			// Suppresses one change notification per Add and lifts the read-only lock, since
			// ReadOnlyListBase rejects Add while IsReadOnly is true.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeGet"))
			using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true))) 
			{
				while (dr.Read())
				{
					this.Add(new TLCreditCardTypeInfo(dr));
				}
			}

			// The lock is restored before events are re-enabled, so listeners are notified only
			// about a list that is read-only again.
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

        /// <summary>
        /// Loads a <see cref="TLCreditCardTypeInfoList"/> collection.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeGet"))
            using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
            {
                while (dr.Read())
                {
                    // Filtering happens here, row by row, and not in the stored procedure: this
                    // command sends no parameters, and every returned row is tested against the
                    // flag.
                    if (dr.GetBoolean("IsObsolete").Equals(criteria))
                        this.Add(new TLCreditCardTypeInfo(dr));
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLCreditCardTypeInfoList"/> collection.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeGet"))
			{
				// Only this overload sends @p_IsDateExpire. IsObsolete is still applied on the
				// client below, exactly as in the bool overload.
				cmd.Parameters.Add(ctx.CreateParameter("@p_IsDateExpire", criteria.IsDateExpire));

				using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
				{
					while (dr.Read())
					{
						if (dr.GetBoolean("IsObsolete").Equals(criteria.IsObsolete))
							this.Add(new TLCreditCardTypeInfo(dr));
					}
				}
			}

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion

        #region - Helper class -
        /// <summary>
        /// Serializable because the criteria object travels through the data portal to wherever
        /// DataPortal_Fetch runs.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly bool _isObsolete;
            private readonly bool _isDateExpire;

            public bool IsObsolete
            {
                get { return _isObsolete; }
            }
            public bool IsDateExpire
            {
                get { return _isDateExpire; }
            }

            public Criteria(bool isObsolete, bool isDateExpire)
            {
                _isObsolete = isObsolete;
                _isDateExpire = isDateExpire;
            }
        }

        #endregion
    }
	#endregion
}

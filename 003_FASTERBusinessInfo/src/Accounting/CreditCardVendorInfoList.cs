/*
 * Read-only collection of CreditCardVendorInfo objects, each built from one row of the
 * Accounting.CreditCardVendorGet stored procedure. Four GetInfoList overloads pass one of three
 * criteria to the data portal: a credit card ID, a CreditCardVendorSearchCriteria or the nested
 * Criteria. The data portal picks the DataPortal_Fetch overload that matches the criteria's type.
 * Each fetch unlocks the list, adds one item per row and locks it again; the overloads differ only
 * in which procedure parameters they send. A query with no rows gives an empty list, not an error.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	[Serializable()]
	public class CreditCardVendorInfoList : ReadOnlyListBase<CreditCardVendorInfoList, CreditCardVendorInfo>
	{

		#region AuthorizationRules

		public static bool CanGetObject()
        {
            return true;
        }
		#endregion

		#region Factory Methods
		/// <summary>
		/// Private so instances come only from the data portal, by way of the GetInfoList
		/// factories.
		/// </summary>
		private CreditCardVendorInfoList()
        { /* require use of factory methods */ }

		// Return a complete list based on the CreditCardID
		public static CreditCardVendorInfoList GetInfoList(int creditCardID)
		{
			if( ! CanGetObject() )
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardVendorInfoList"));

			return DataPortal.Fetch<CreditCardVendorInfoList>( creditCardID );
		}

		// Return a complete list based on the search criteria
		public static CreditCardVendorInfoList GetInfoList( CreditCardVendorSearchCriteria searchCreditCardVendorCriteria )
		{
			if( ! CanGetObject() )
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardVendorInfoList"));

			return DataPortal.Fetch<CreditCardVendorInfoList>( searchCreditCardVendorCriteria );
		}

        /// <summary>
        /// Passes no outstanding-orders flag, so Criteria leaves it null and the fetch does not
        /// send that parameter.
        /// </summary>
        public static CreditCardVendorInfoList GetInfoList(int vendorID, DateTime? filterDate, bool? isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardVendorInfoList"));

            return DataPortal.Fetch<CreditCardVendorInfoList>(new Criteria(vendorID, filterDate, isObsolete));
        }

        /// <summary>
        /// The same vendor query as the overload above, plus an optional outstanding-orders filter
        /// that is sent only when it has a value.
        /// </summary>
        public static CreditCardVendorInfoList GetInfoList(int vendorID, DateTime? filterDate, bool? isObsolete, bool? havingOutstandingOrders)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardVendorInfoList"));

            return DataPortal.Fetch<CreditCardVendorInfoList>(new Criteria(vendorID, filterDate, isObsolete, havingOutstandingOrders));
        }
		#endregion

		#region Data Access

		/// <summary>
		/// Criteria for the vendor-based queries. Its type is what routes DataPortal.Fetch to
		/// DataPortal_Fetch(Criteria), and a null field means no filter for that field.
		/// </summary>
		[Serializable()]
		class Criteria
		{
			private readonly int _vendorID;
            private readonly DateTime? _filterDate;
			private readonly bool? _isObsolete;
            private readonly bool? _havingOutstandingOrders;

			public int VendorID
			{
				get
				{
					return _vendorID;
				}
			}

			public DateTime? FilterDate
			{
				get
				{
					return _filterDate;
				}
			}

			public bool? IsObsolete
			{
				get
				{
					return _isObsolete;
				}
			}

            public bool? HavingOutstandingOrders
            {
                get
                {
                    return _havingOutstandingOrders;
                }
            }

			public Criteria(int vendorID, DateTime? filterDate, bool? isObsolete)
			{
				_vendorID = vendorID;
                // The filter date is passed through Function.ToUtc before it is stored, so the
                // fetch sends the converted value rather than the caller's.
                _filterDate = Function.ToUtc(filterDate);
				_isObsolete = isObsolete;
			}

			public Criteria(int vendorID, DateTime? filterDate, bool? isObsolete, bool? havingOutstandingOrders)
			{
                _vendorID = vendorID;
                _filterDate = Function.ToUtc(filterDate);
				_isObsolete = isObsolete;
                _havingOutstandingOrders = havingOutstandingOrders;
			}
		}

		private void DataPortal_Fetch( int criteria )
		{
			// ReadOnlyListBase refuses Add while IsReadOnly is true, so the list is unlocked for
			// the load. List-changed events are switched off so none fires per added row. Both
			// settings are restored after the reader is done.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManagerObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using( CommandWrapper cmd = connectionManagerObject.CreateCommand( CommandType.StoredProcedure, "Accounting.CreditCardVendorGet" ) )
				{
					// Here the int criteria is a credit card ID, so the list holds every row the
					// procedure returns for that card.
					cmd.Parameters.Add( connectionManagerObject.CreateParameter( "@p_CreditCardID", criteria ) );

					using( NullableDataReader dr = new NullableDataReader( cmd.ExecuteReader() ) )
					{
						while( dr.Read() )
						{
							// Each row becomes an item through the internal constructor, which
							// copies the reader's current row.
							Add( new CreditCardVendorInfo( dr ) );
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Loads a <see cref="CreditCardVendorInfo"/> object from the database, based on given search criteria.
		/// </summary>
		/// <param name="searchCreditCardVendorCriteria">The search criteria.</param>
		private void DataPortal_Fetch( CreditCardVendorSearchCriteria searchCreditCardVendorCriteria )
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManagerObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using( CommandWrapper cmd = connectionManagerObject.CreateCommand( CommandType.StoredProcedure, "Accounting.CreditCardVendorGet" ) )
				{
					// Both IDs are always sent; a vendor ID of 0 in the search criteria goes to
					// the procedure as 0 rather than being left out.
					cmd.Parameters.Add( connectionManagerObject.CreateParameter( "@p_CreditCardID", searchCreditCardVendorCriteria.CreditCardID ) );
					cmd.Parameters.Add( connectionManagerObject.CreateParameter( "@p_VendorID", searchCreditCardVendorCriteria.VendorID ) );

					using( NullableDataReader dr = new NullableDataReader( cmd.ExecuteReader() ) )
					{
						while( dr.Read() )
						{
							Add( new CreditCardVendorInfo( dr ) );
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Loads a <see cref="CreditCardVendorInfo"/> object from the database, based on given search criteria.
		/// </summary>
		/// <param name="criteria">The search criteria.</param>
		private void DataPortal_Fetch( Criteria criteria )
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManagerObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using( CommandWrapper cmd = connectionManagerObject.CreateCommand( CommandType.StoredProcedure, "Accounting.CreditCardVendorGet" ) )
				{
					cmd.Parameters.Add( connectionManagerObject.CreateParameter( "@p_VendorID", criteria.VendorID ) );
					// Optional filters are added only when they have a value, so a null leaves
					// that parameter out of the call; the vendor ID is always sent.
					if( criteria.FilterDate != null )
					{
						cmd.Parameters.Add( connectionManagerObject.CreateParameter( "@p_FilterDate", criteria.FilterDate ) );
					}
                    if (criteria.HavingOutstandingOrders != null)
                    {
                        cmd.Parameters.Add(connectionManagerObject.CreateParameter("@p_HavingOutstandingOrders", criteria.HavingOutstandingOrders));
                    }
					if( criteria.IsObsolete != null )
					{
						cmd.Parameters.Add( connectionManagerObject.CreateParameter( "@p_IsObsolete", criteria.IsObsolete ) );
					}

					using( NullableDataReader dr = new NullableDataReader( cmd.ExecuteReader() ) )
					{
						while( dr.Read() )
						{
							Add( new CreditCardVendorInfo( dr ) );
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

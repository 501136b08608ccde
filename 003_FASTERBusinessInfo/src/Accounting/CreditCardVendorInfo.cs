/*
 * Read-only view of one link between a credit card and a vendor. It holds the link's own IDs and
 * obsolete flag, vendor details, the card type, the card holder name and the card's last four
 * digits. GetInfo loads a single object through the CSLA data portal into DataPortal_Fetch, which
 * runs the Accounting.CreditCardVendorGet stored procedure. CreditCardVendorInfoList instead
 * builds many objects through the internal reader constructor. Both routes end in Fetch, the one
 * place that copies columns into the registered properties, so every value is set there and only
 * read back afterwards.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	/// <summary>
	/// Serializable so the data portal can carry fetched instances between its server and client
	/// sides.
	/// </summary>
	[Serializable()]
	public class CreditCardVendorInfo : ReadOnlyBase<CreditCardVendorInfo>
	{
		#region Business Properties And Methods

		/// <summary>
		/// Each value pairs a static PropertyInfo, registered once for the type, with a getter-only
		/// wrapper that reads through GetProperty. Values enter only through LoadProperty in Fetch,
		/// so the class exposes no setters.
		/// </summary>
		private static readonly PropertyInfo<int> CreditCardVendorIDProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<int>("CreditCardVendorID", "Credit Card Vendor ID"));
		public int CreditCardVendorID
		{
            get
            {
                return GetProperty(CreditCardVendorIDProperty);
            }
        }

		private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
		public int VendorID
		{
            get
            {
                return GetProperty(VendorIDProperty);
            }
        }

		private static readonly PropertyInfo<int> CreditCardIDProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<int>("CreditCardID", "Credit Card ID"));
		public int CreditCardID
		{
            get
            {
                return GetProperty(CreditCardIDProperty);
            }
        }

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }


        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        public string VendorName
        {
            get
            {
                return GetProperty(VendorNameProperty);
            }
        }

        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        public string VendorCode
        {
            get
            {
                return GetProperty(VendorCodeProperty);
            }
        }

        /// <summary>
        /// NameCodeEx has no column of its own; Fetch builds it from VendorName and VendorCode
        /// after both are loaded.
        /// </summary>
        private static readonly PropertyInfo<string> NameCodeExProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<string>("NameCodeEx", "Name Code Extended"));
        public string NameCodeEx
        {
            get
            {
                return GetProperty(NameCodeExProperty);
            }
        }

		private static readonly PropertyInfo<string> VendorCityProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<string>("VendorCity", "Vendor City"));
		public string VendorCity
		{
            get
            {
                return GetProperty(VendorCityProperty);
            }
        }

		private static readonly PropertyInfo<string> VendorStateProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<string>("VendorState", "Vendor State"));
		public string VendorState
		{
            get
            {
                return GetProperty(VendorStateProperty);
            }
        }

		private static readonly PropertyInfo<string> VendorPhoneProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<string>("VendorPhone", "Vendor Phone"));
		public string VendorPhone
		{
            get
            {
                return GetProperty(VendorPhoneProperty);
            }
        }

		private static readonly PropertyInfo<string> VendorStatusProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<string>("VendorStatus", "Vendor Status"));
		public string VendorStatus
		{
            get
            {
                return GetProperty(VendorStatusProperty);
            }
        }

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		public int CreatedUserID
		{
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		public int ModifiedUserID
		{
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

		/// <summary>
		/// The date is stored exactly as read from the database. Each call to the getter passes it
		/// through Function.ToLocalTime, instead of converting it once at load.
		/// </summary>
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		public DateTime CreatedDate
		{
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		public DateTime ModifiedDate
		{
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

		private static readonly PropertyInfo<int> CreditCardTypeIDProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<int>("CreditCardTypeID", "Credit Card Type ID"));
		public int CreditCardTypeID
		{
            get
            {
                return GetProperty(CreditCardTypeIDProperty);
            }
        }

		private static readonly PropertyInfo<string> CreditCardTypeProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<string>("CreditCardType", "Credit Card Type"));
		public string CreditCardType
		{
            get
            {
                return GetProperty(CreditCardTypeProperty);
            }
        }

		/// <summary>
		/// Card holder name and last four digits are copied straight from the stored procedure
		/// result with GetString.
		/// </summary>
		private static readonly PropertyInfo<string> CardHolderNameProperty = RegisterProperty(typeof(CreditCardVendorInfo), new PropertyInfo<string>("CardHolderName", "CardHolderName"));
		public string CardHolderName
		{
            get
            {
                return GetProperty(CardHolderNameProperty);
            }
        }

		/// <summary>
		/// Registered through a lambda rather than a string name, so the property name is taken
		/// from the LastFourDigits member itself and follows it if the member is renamed.
		/// </summary>
		private static readonly PropertyInfo<string> LastFourDigitsProperty =
			RegisterProperty<string>(c => c.LastFourDigits);

		/// <summary>
		/// Kept as a string, so a value such as "0042" keeps its leading zeros.
		/// </summary>
		public string LastFourDigits
		{
			get
			{
				return GetProperty(LastFourDigitsProperty);
			}
		}


		#endregion

        #region  Authorization Rules 
        /// <summary>
        /// Returns true with no conditions, so the SecurityException in GetInfo is not reached
        /// while this body stays as it is.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Private constructor to restrict it's use to internal only
        /// </summary>
        private CreditCardVendorInfo()
		{

		}

		/// <summary>
		/// Internal constructor to restrict it's use to the framwork only
		/// </summary>
		internal CreditCardVendorInfo( NullableDataReader dr )
		{
			// Used by CreditCardVendorInfoList once per row. The caller has already advanced the
			// reader with Read, so Fetch only copies the current row.
			Fetch( dr );
		}
		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Gets a <see cref="CreditCardVendorInfo"/> object, based on <see cref="CreditCardVendorInfo"/>.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="CreditCardVendorInfo"/> object.</returns>
        public static CreditCardVendorInfo GetInfo( int creditCardVendorID )
        {
            // Checked before any database work, so a refused caller gets a SecurityException
            // naming this type rather than a partial fetch.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardVendorInfo"));

            // The data portal picks DataPortal_Fetch(int) because the criteria is an int. Here the
            // int is a credit card vendor ID, whereas in CreditCardVendorInfoList an int criteria
            // is sent as a credit card ID.
            return DataPortal.Fetch<CreditCardVendorInfo>( creditCardVendorID );
        }
		#endregion
		#region Data Access

		/// <summary>
		/// Loads a <see cref="CreditCardVendorInfo"/> object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria"> The credit Card Vendor ID.</param>
		private void DataPortal_Fetch( int criteria )
		{
			// The connection manager, command and reader are disposed by their using blocks,
			// innermost first, whether Fetch succeeds or throws.
			using( ZennotiaConnectionManager connectionManagerObject = ZennotiaConnectionManager.GetMultiTennantManager(null) )
			{
				using( CommandWrapper cmd = connectionManagerObject.CreateCommand( CommandType.StoredProcedure, "Accounting.CreditCardVendorGet" ) )
				{
					// The single parameter selects the row by credit card vendor ID; the list
					// calls the same procedure with other parameters instead.
					cmd.Parameters.Add( connectionManagerObject.CreateParameter( "@p_CreditCardVendorID", criteria ) );

					using( NullableDataReader dr = new NullableDataReader( cmd.ExecuteReader() ) )
					{
						// Only the first row is used and any further rows are ignored. If the
						// procedure returns no row, a DataPortalException is thrown rather than
						// returning an object with default values.
						if( dr.Read() )
						{
							Fetch( dr );
						}
                        else
                        {
                            throw new DataPortalException(ExceptionResources.CreditCardVendorInfoGet, this);
                        }
					}
				}
			}
		}

		/// <summary>
		/// Loads a <see cref="CreditCardVendorInfo"/> object from the given <see cref="NullableDataReader"/>.
		/// </summary>
		/// <param name="dr">The <see cref="NullableDataReader"/> to use.</param>
		private void Fetch( NullableDataReader dr )
		{
			// LoadProperty stores values without the authorization and rule checks a setter would
			// run, which suits loading a read-only object.
			LoadProperty(CreditCardVendorIDProperty, dr.GetInt32("CreditCardVendorID"));
			LoadProperty(CreditCardIDProperty, dr.GetInt32("CreditCardID"));
			LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
			LoadProperty(IsObsoleteProperty,dr.GetBoolean("IsObsolete"));
            // Vendor phone, city, state and status are read with GetNullableString, while the
            // vendor name and code below are read with GetString.
            LoadProperty(VendorPhoneProperty, dr.GetNullableString("VendorPhone"));
            LoadProperty(VendorCityProperty, dr.GetNullableString("VendorCity"));
            LoadProperty(VendorStateProperty, dr.GetNullableString("VendorState"));
            LoadProperty(VendorStatusProperty, dr.GetNullableString("VendorStatus"));
            LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            LoadProperty(VendorCodeProperty, dr.GetString("VendorCode"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            // Must stay after the VendorName and VendorCode loads, because ReadProperty returns
            // whatever is already loaded. For example, name "Acme" and code "AC1" give "Acme
            // [AC1]"; moved earlier, it would format unloaded values instead.
            LoadProperty(NameCodeExProperty, string.Format("{0} [{1}]", ReadProperty(VendorNameProperty), ReadProperty(VendorCodeProperty)));
			LoadProperty(CreditCardTypeIDProperty, dr.GetInt32("CreditCardTypeID"));
			LoadProperty(CreditCardTypeProperty, dr.GetString("CreditCardType"));
			LoadProperty(CardHolderNameProperty, dr.GetString("CardHolderName"));
			LoadProperty(LastFourDigitsProperty, dr.GetString("LastFourDigits"));
		}

		#endregion
	}
}

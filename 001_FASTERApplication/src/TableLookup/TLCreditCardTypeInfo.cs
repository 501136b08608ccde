using System;
using System.Data.SqlTypes;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Serialization;
using Security = FASTER.Application.Security;
using Common = FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLCreditCardTypeInfo (read only object).<br />
	/// This is a generated <see cref="TLCreditCardTypeInfo"/> business object.<br />
	/// This class has 4 properties.
	/// </summary>
	[Serializable]
	#pragma warning disable CA1001 // Types that own disposable fields should be disposable
	public class TLCreditCardTypeInfo : ReadOnlyBase<TLCreditCardTypeInfo>
	#pragma warning restore CA1001 // Types that own disposable fields should be disposable
	{
		#region Business Properties
		/// <summary>
		/// <value>The CreditCardType type ID.</value>
		/// </summary>
		private static readonly PropertyInfo<int> CreditCardTypeIDProperty = RegisterProperty<int>(typeof(TLCreditCardTypeInfo), new PropertyInfo<int>("CreditCardTypeID", "Credit Card Type ID"));
		public int CreditCardTypeID
		{
			get { return GetProperty(CreditCardTypeIDProperty); }
		}

		/// <summary>
		/// <value>The CreditCardType type.</value>
		/// </summary>
		private static readonly PropertyInfo<string> CreditCardTypeProperty = RegisterProperty<string>(typeof(TLCreditCardTypeInfo), new PropertyInfo<string>("CreditCardType", "Credit Card Type"));
		public string CreditCardType
		{
			get { return GetProperty(CreditCardTypeProperty); }
		}

		/// <summary>
		/// <value>Indicates the record is obsolete.</value>
		/// </summary>
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLCreditCardTypeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		/// <summary>
		/// <value>CreditCardType Extended</value>
		/// </summary>
		private static readonly PropertyInfo<string> CreditCardTypeExProperty = RegisterProperty<string>(typeof(TLCreditCardTypeInfo), new PropertyInfo<string>("CreditCardTypeEx", "Credit Card Type Extended"));
		public string CreditCardTypeEx
		{
			get { return GetProperty(CreditCardTypeExProperty); }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Prevent direct creation of the object using the new keyword.
		/// </summary>
		private TLCreditCardTypeInfo()
		{
		}

		/// <summary>
		/// Constructor that takes a NullableDataReader
		/// </summary>
		internal TLCreditCardTypeInfo(Common.NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Identity is the ID, so two info objects with the same ID count as the same object.
		/// </summary>
		protected override Object GetIdValue()
		{
			return ReadProperty(CreditCardTypeIDProperty);
		}

		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Factory method. Creates a new <see cref="TLCreditCardTypeInfo"/> object, based on given parameters of CreditCardTypeInfo.
		/// </summary>
		/// <param name="creditCardTypeID">The CreditCardType ID parameter of the KeyValueInfo to fetch.</param>
		/// <returns>A reference to the created <see cref="TLCreditCardTypeInfo"/> object.</returns>
		public static TLCreditCardTypeInfo GetInfo(int creditCardTypeID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLCreditCardTypeInfo"));
			return Csla.DataPortal.Fetch<TLCreditCardTypeInfo>(creditCardTypeID);
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLCreditCardTypeInfo"/> object, based on given parameters of CreditCardTypeInfo.
		/// </summary>
		/// <param name="creditCardType">The CreditCardType parameter of the TLCreditCardTypeInfo to fetch.</param>
		/// <returns>A reference to the created <see cref="TLCreditCardTypeInfo"/> object.</returns>
		public static TLCreditCardTypeInfo GetInfo(string creditCardType)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLCreditCardTypeInfo"));
			// Fetches by name; the data portal routes this to DataPortal_Fetch(string).
			return Csla.DataPortal.Fetch<TLCreditCardTypeInfo>(creditCardType);
		}

		//Fetch method
		private void DataPortal_Fetch(int criteria)
		{
			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardTypeID", criteria));

					using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							Fetch(dr);
							return;
						}
					}
				}
			}
			throw new DataPortalException(Common.ExceptionResources.TLCreditCardTypeInfoGet, this);
		}

		//Fetch method
		private void DataPortal_Fetch(string criteria)
		{
			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeGet"))
				{
					// Looks the type up by name with the same procedure used by ID. Only the first
					// returned row is used.
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardType", criteria));

					using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							Fetch(dr);
							return;
						}
					}
				}
			}
			// Reached when no type has that name; a missing name is reported as an error, not as
			// null.
			throw new DataPortalException(Common.ExceptionResources.TLCreditCardTypeInfoGet, this);
		}

		private void Fetch(Common.NullableDataReader dr)
		{
			// Value properties
			LoadProperty(CreditCardTypeIDProperty, dr.GetInt32("CreditCardTypeID"));
			LoadProperty(CreditCardTypeProperty, dr.GetString("CreditCardType"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// The label puts the ID after the name, with a space before the bracket. For example,
			// "Visa" with ID 3 becomes "Visa [3]".
			LoadProperty(CreditCardTypeExProperty, string.Format("{0} [{1}]", ReadProperty(CreditCardTypeProperty), ReadProperty(CreditCardTypeIDProperty)));
		}

		#endregion
	}
}

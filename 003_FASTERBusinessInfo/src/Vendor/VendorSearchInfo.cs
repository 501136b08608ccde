/*
 * Represents one vendor row from a search result as a read-only CSLA object. Code holding a
 * NullableDataReader positioned on a row calls the internal constructor, which copies that row's
 * columns into registered properties through Fetch; afterwards the values are exposed only through
 * getters. NameCodeEx is not a column but is composed from the loaded name and code.
 */
namespace FASTER.BusinessInfo.Vendor
{
	using System;

	using Csla;
	using FASTER.Application.Common;

	[Serializable]
	public class VendorSearchInfo : ReadOnlyBase<VendorSearchInfo>
	{
		#region Business Methods

		/// <summary>
		/// Each property is registered against VendorSearchInfo with a display name; the public
		/// getters use GetProperty, which applies CSLA's read authorization, while Fetch writes
		/// with LoadProperty, which does not.
		/// </summary>
		private static readonly PropertyInfo<int> VendorIDProperty =
			RegisterProperty<int>( typeof( VendorSearchInfo ), new PropertyInfo<int>( "VendorID", "Vendor ID" ) );
		public int VendorID
		{
			get { return GetProperty( VendorIDProperty ); }
		}

		private static readonly PropertyInfo<string> VendorNameProperty =
			RegisterProperty<string>( typeof( VendorSearchInfo ), new PropertyInfo<string>( "VendorName", "Vendor Name" ) );
		public string VendorName
		{
			get { return GetProperty( VendorNameProperty ); }
		}

		private static readonly PropertyInfo<string> VendorCodeProperty =
			RegisterProperty<string>( typeof( VendorSearchInfo ), new PropertyInfo<string>( "VendorCode", "Vendor Code" ) );
		public string VendorCode
		{
			get { return GetProperty( VendorCodeProperty ); }
		}

		private static readonly PropertyInfo<string> VendorPhoneProperty =
			RegisterProperty<string>( typeof( VendorSearchInfo ), new PropertyInfo<string>( "VendorPhone", "Vendor Phone" ) );
		public string VendorPhone
		{
			get { return GetProperty( VendorPhoneProperty ); }
		}

		private static readonly PropertyInfo<string> VendorCityProperty =
			RegisterProperty<string>( typeof( VendorSearchInfo ), new PropertyInfo<string>( "VendorCity", "Vendor City" ) );
		public string VendorCity
		{
			get { return GetProperty( VendorCityProperty ); }
		}

		private static readonly PropertyInfo<string> VendorStateProperty =
			RegisterProperty<string>( typeof( VendorSearchInfo ), new PropertyInfo<string>( "VendorState", "Vendor State" ) );
		public string VendorState
		{
			get { return GetProperty( VendorStateProperty ); }
		}

		private static readonly PropertyInfo<string> VendorStatusProperty =
			RegisterProperty<string>(typeof(VendorSearchInfo), new PropertyInfo<string>("VendorStatus", "Vendor Status"));
		public string VendorStatus
		{
			get { return GetProperty( VendorStatusProperty ); }
		}

		private static readonly PropertyInfo<string> VendorCategoryProperty =
			 RegisterProperty<string>(typeof(VendorSearchInfo), new PropertyInfo<string>("VendorCategory", "Vendor Category"));
		public string VendorCategory
		{
			get { return GetProperty( VendorCategoryProperty ); }
		}

		/// <summary>
		/// Derived display value that is never read from the data reader; Fetch builds it from name
		/// and code.
		/// </summary>
		private static readonly PropertyInfo<string> NameCodeExProperty =
			RegisterProperty<string>( typeof( VendorSearchInfo ), new PropertyInfo<string>( "NameCodeEx", "Vendor Code Extended" ) );
		public string NameCodeEx
		{
			get { return GetProperty( NameCodeExProperty ); }
		}
		#endregion

		#region Factory Methods

		private VendorSearchInfo() 
		{ }

		internal VendorSearchInfo( NullableDataReader dr )
		{
			Fetch( dr );
		}
		#endregion

		static public bool CanGetObject()
		{
			return true;
		}

		private void Fetch( NullableDataReader dr )
		{
			LoadProperty<int>(VendorIDProperty, dr.GetInt32("VendorID"));
			LoadProperty( VendorNameProperty, dr.GetString( "VendorName" ) );
			// Phone, city, state and category are read with GetNullableString, whereas ID, name,
			// status and code use the non-nullable getters.
			LoadProperty<string>(VendorPhoneProperty, dr.GetNullableString("VendorPhone"));
			LoadProperty(VendorCityProperty, dr.GetNullableString("VendorCity"));
			LoadProperty(VendorStateProperty, dr.GetNullableString("VendorState"));
			LoadProperty(VendorStatusProperty, dr.GetString("VendorStatus"));
			LoadProperty(VendorCategoryProperty, dr.GetNullableString("VendorCategory"));
			LoadProperty(VendorCodeProperty, dr.GetString("VendorCode"));
			// Must run after name and code are loaded, since it reads them back; for name Blue and
			// code B7 it stores "Blue [B7]".
			this.LoadProperty(NameCodeExProperty, string.Format("{0} [{1}]", this.ReadProperty(VendorNameProperty), this.ReadProperty(VendorCodeProperty)));
		}
	}
}

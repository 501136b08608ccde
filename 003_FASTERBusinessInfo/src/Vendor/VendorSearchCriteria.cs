/*
 * Holds mutable vendor search filters: a search string with an exact-match flag, category and
 * status IDs, and city and state. With the parameterless constructor the strings start empty, the
 * IDs zero and the flag false; the six-argument constructor stores its arguments as given, so a
 * null string replaces the empty default.
 */
namespace FASTER.BusinessInfo.Vendor
{
	using System;

	[Serializable]
	public class VendorSearchCriteria
	{
		#region Members / Properties

		/// <summary>
		/// The setters accept null as well, so callers cannot rely on the empty-string default
		/// surviving.
		/// </summary>
		private string _searchString = string.Empty;
		public string SearchString
		{
			get { return _searchString; }
			set { _searchString = value; }
		}

		private bool _exactMatchFlag;
		public bool ExactMatchFlag
		{
			get { return _exactMatchFlag; }
			set { _exactMatchFlag = value; }
		}

		private int _vendorCategoryID;
		public int VendorCategoryID
		{
			get { return _vendorCategoryID; }
			set { _vendorCategoryID = value; }
		}

		private string _vendorCity = string.Empty;
		public string VendorCity
		{
			get { return _vendorCity; }
			set { _vendorCity = value; }
		}

		private string _vendorState = string.Empty;
		public string VendorState
		{
			get { return _vendorState; }
			set { _vendorState = value; }
		}

		private int _vendorStatusID;
		public int VendorStatusID
		{
			get { return _vendorStatusID; }
			set { _vendorStatusID = value; }
		}

		#endregion

		#region Constructors
		/// <summary>
		/// Constructs an instance of this class.
		/// </summary>
		public VendorSearchCriteria() { }

		public VendorSearchCriteria( string searchString, bool exactMatchFlag, int vendorCategoryID, string vendorCity,
			string vendorState, int vendorStatusID )
		{
			_searchString = searchString;
			_exactMatchFlag = exactMatchFlag;
			_vendorCategoryID = vendorCategoryID;
			_vendorCity = vendorCity;
			_vendorState = vendorState;
			_vendorStatusID = vendorStatusID;
		}
		#endregion
    }
}

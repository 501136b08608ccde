using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// IXLATODateFormatInfo (read only object).<br />
	/// This is a generated base class of <see cref="IXLATODateFormatInfo"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is an item of <see cref="IXLATODateFormatInfoList"/> collection.
	/// </remarks>
  [Serializable]
  public class IXLATODateFormatInfo : ReadOnlyBase<IXLATODateFormatInfo>
	{
		#region Business Properties

		/// <summary>
		/// Maintains metadata about <see cref="DateFormatID"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> DateFormatIDProperty = RegisterProperty<int>(a => a.DateFormatID);
		/// <summary>
		/// Gets the Date Format I D value.
		/// </summary>
		/// <value>The Date Format I D.</value>
		public int DateFormatID
		{
			get { return GetProperty(DateFormatIDProperty); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="DateFormat"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> DateFormatProperty = RegisterProperty<string>(a => a.DateFormat);
		/// <summary>
		/// Gets the Date Format value.
		/// </summary>
		/// <value>The Date Format.</value>
		public string DateFormat
		{
			get { return GetProperty(DateFormatProperty); }
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Loads a <see cref="IXLATODateFormatInfo"/> object from the given SafeDataReader.
		/// </summary>
		/// <param name="dr">The SafeDataReader to use.</param>
		private IXLATODateFormatInfo()
		{ /* Require use of factory methods */ }
		internal IXLATODateFormatInfo(Csla.Data.SafeDataReader dr)
		{
			// The row is copied as the reader currently holds it. Items are built only by the list
			// fetch.
			Fetch(dr);
		}

		#endregion

		#region Data Access

		private void Fetch(SafeDataReader dr)
		{
			// SafeDataReader gives 0 for a null ID and an empty string for a null format.
			LoadProperty(DateFormatIDProperty, dr.GetInt32("DateFormatID"));
			// The format text is stored exactly as the database holds it; nothing here parses or
			// checks it.
			LoadProperty(DateFormatProperty, dr.GetString("DateFormat"));
		}

		#endregion
	}
}

/*
 * Holds one read-only result row of a certification search.
 * PersonCertificationSearchInfoList.DataPortal_Fetch creates one per row through the internal
 * constructor, which hands the current reader row to Fetch. Fetch copies the columns into managed
 * properties, builds the full name from the first and last names, and loads the certificate bytes
 * only when the column is not null. The two date properties pass the stored value through
 * Common.Function.ToLocalTime on every read, so the stored value itself is never changed.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.TableLookup;
using Common = FASTER.Application.Common;
using FASTER.Data.Caching;
using FASTER.Application;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// Person Certification Search Info Read-Only object.
	/// </summary>
	[Serializable()]
	public class PersonCertificationSearchInfo : ReadOnlyBase<PersonCertificationSearchInfo>
	{

		#region Static Fields
		private static readonly PropertyInfo<int> PersonCertificationIDProperty = RegisterProperty<int>(typeof(PersonCertificationSearchInfo), new PropertyInfo<int>("PersonCertificationID", "Person Certification ID"));
		private static readonly PropertyInfo<int> CertificationIDProperty = RegisterProperty<int>(typeof(PersonCertificationSearchInfo), new PropertyInfo<int>("CertificationID", "Certification ID"));
		private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(typeof(PersonCertificationSearchInfo), new PropertyInfo<int>("PersonID", "Person ID"));
		private static readonly PropertyInfo<string> PersonFirstNameProperty = RegisterProperty<string>(typeof(PersonCertificationSearchInfo), new PropertyInfo<string>("PersonFirstName", "Person First Name"));
		private static readonly PropertyInfo<string> PersonLastNameProperty = RegisterProperty<string>(typeof(PersonCertificationSearchInfo), new PropertyInfo<string>("PersonLastName", "Person Last Name"));
		private static readonly PropertyInfo<string> PersonFullNameProperty = RegisterProperty<string>(typeof(PersonCertificationSearchInfo), new PropertyInfo<string>("PersonFullName", "Person Full Name"));
		private static readonly PropertyInfo<string> CertificationNameProperty = RegisterProperty<string>(typeof(PersonCertificationSearchInfo), new PropertyInfo<string>("CertificationName", "Certification Name"));
		private static readonly PropertyInfo<string> CertificationClassNameProperty = RegisterProperty<string>(typeof(PersonCertificationSearchInfo), new PropertyInfo<string>("CertificationClassName", "Certification Class Name"));
		private static readonly PropertyInfo<DateTime> CertificationDateProperty = RegisterProperty<DateTime>(typeof(PersonCertificationSearchInfo), new PropertyInfo<DateTime>("CertificationDate", "Certification Date"));
		/// <summary>
		/// These three use the lambda form of RegisterProperty, which takes the property name from
		/// the expression; the other registrations give the name and friendly name as strings.
		/// </summary>
		public static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(c => c.FileExtension);
		public static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(c => c.FileName);
		public static readonly PropertyInfo<byte[]> CertificateProperty = RegisterProperty<byte[]>(c => c.Certificate);
		private static readonly PropertyInfo<DateTime?> ExpiryDateProperty = RegisterProperty<DateTime?>(typeof(PersonCertificationSearchInfo), new PropertyInfo<DateTime?>("ExpiryDate", "Expiry Date"));

		#endregion

		#region Property Definitions
		public int PersonCertificationID
		{
			get { return GetProperty(PersonCertificationIDProperty); }
		}
		public int CertificationID
		{
			get { return GetProperty(CertificationIDProperty); }
		}
		public int PersonID
		{
			get { return GetProperty(PersonIDProperty); }
		}
		public string PersonFirstName
		{
			get { return GetProperty(PersonFirstNameProperty); }
		}
		public string PersonLastName
		{
			get { return GetProperty(PersonLastNameProperty); }
		}
		public string PersonFullName
		{
			get { return GetProperty(PersonFullNameProperty); }
		}
		public string CertificationName
		{
			get { return GetProperty(CertificationNameProperty); }
		}
		public string CertificationClassName
		{
			get { return GetProperty(CertificationClassNameProperty); }
		}

		public DateTime CertificationDate
		{
			// The conversion runs on each get, so reading the property twice never converts twice.
			get { return Common.Function.ToLocalTime(GetProperty(CertificationDateProperty)); }
		}

		public string FileExtension
		{
			get { return GetProperty(FileExtensionProperty); }
			// LoadProperty sets the value without running the CSLA authorization and rule checks,
			// so only Fetch can write these through the private setters.
			private set { LoadProperty(FileExtensionProperty, value); }
		}

		public string FileName
		{
			get { return GetProperty(FileNameProperty); }
			private set { LoadProperty(FileNameProperty, value); }
		}

		public byte[] Certificate
		{
			get { return GetProperty(CertificateProperty); }
			private set { LoadProperty(CertificateProperty, value); }
		}

		public DateTime? ExpiryDate
		{
			get { return Common.Function.ToLocalTime(GetProperty(ExpiryDateProperty)); }
		}
		#endregion


		#region Constructors
		/// <summary>
		/// Instances are created only through the internal reader constructor or the data portal.
		/// </summary>
		private PersonCertificationSearchInfo() { /* require use of factory method */ }
		#endregion

		#region Internal Constructors

		/// <summary>
		/// Initialize a new instance of the <see cref="PersonCertificationSearchInfo"/> class.
		/// </summary>
		/// <param name="rdr">Reader.</param>
		internal PersonCertificationSearchInfo(Common.NullableDataReader rdr)
		{
			// The reader must already sit on a row; the list calls dr.Read() before constructing
			// each item.
			Fetch(rdr);
		}
		#endregion

		#region CanGetObject

		/// <summary>
		/// Method to check if the current user has permissions for the operation.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Loads properties from the current data reader.
		/// </summary>
		/// <param name="dr">
		/// The open <see cref="Common.NullableDataReader"/>.
		/// </param>
		private void Fetch(Common.NullableDataReader dr)
		{
			LoadProperty<int>(PersonCertificationIDProperty, dr.GetInt32("PersonCertificationID"));
			LoadProperty<int>(CertificationIDProperty, dr.GetInt32("CertificationID"));
			LoadProperty<int>(PersonIDProperty, dr.GetInt32("PersonID"));
			LoadProperty<string>(PersonFirstNameProperty, dr.GetString("FirstName"));
			LoadProperty<string>(PersonLastNameProperty, dr.GetString("LastName"));
			// This relies on the first and last names being loaded just above; string.Format turns
			// a null part into an empty string, so a null last name after "Ann" gives "Ann " with
			// a trailing space.
			LoadProperty<string>(PersonFullNameProperty, string.Format("{0} {1}", ReadProperty(PersonFirstNameProperty), ReadProperty(PersonLastNameProperty)));
			LoadProperty<string>(CertificationNameProperty, dr.GetString("CertificationName"));
			LoadProperty<string>(CertificationClassNameProperty, dr.GetString("CertificationClassName"));

			FileName = dr.GetNullableString("FileName");
			FileExtension = dr.GetNullableString("FileExtension");
			

			// The column is compared with DBNull before the cast, because casting DBNull.Value to
			// byte[] would throw; on null the property keeps its unloaded default.
			if (dr["Certificate"] != DBNull.Value)
				LoadProperty<byte[]>(PersonCertificationSearchInfo.CertificateProperty, (byte[])dr["Certificate"]);

			// CertificationDate is read with the non-nullable getter, while ExpiryDate below may
			// be absent.
			LoadProperty<DateTime>(CertificationDateProperty, dr.GetDateTime("CertificationDate"));
			LoadProperty<DateTime?>(ExpiryDateProperty, dr.GetNullableDateTime("ExpiryDate"));
		}
		#endregion
	}
}

using System;
using Common = FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// Certification Search Filtering
	/// </summary>
	[Serializable]
	public class CertificationSearchCriteria
	{
		/// <summary>
		/// The parameterless constructor with public setters lets callers fill fields
		/// independently, so ExpirationDate and LocalExpirationDate can then disagree.
		/// </summary>
		private int? _personID;
		private int? _certificationID;
		private int? _certificationClassID;
		private DateTime? _expirationDate;
		private DateTime? _localExpirationDate;
		private bool _showExpiredCertifications;

		/// <summary>
		/// Gets or sets the Person ID.
		/// </summary>
		public int? PersonID
		{
			get { return _personID; }
			set { _personID = value; }
		}

		/// <summary>
		/// Gets or sets the Certification ID.
		/// </summary>
		public int? CertificationID
		{
			get { return _certificationID; }
			set { _certificationID = value; }
		}

		/// <summary>
		/// Gets or sets the Certification Class ID.
		/// </summary>
		public int? CertificationClassID
		{
			get { return _certificationClassID; }
			set { _certificationClassID = value; }
		}

		/// <summary>
		/// Gets or sets the Expiration Date.
		/// </summary>
		public DateTime? ExpirationDate
		{
			get { return _expirationDate; }
			set { _expirationDate = value; }
		}

		/// <summary>
		/// Gets or sets the Local Expiration Date.
		/// </summary>
		public DateTime? LocalExpirationDate
		{
			get { return _localExpirationDate; }
			set { _localExpirationDate = value; }
		}

		/// <summary>
		/// Gets or sets whether expired certifications are shown.
		/// </summary>
		public bool ShowExpiredCertifications
		{
			get { return _showExpiredCertifications; }
			set { _showExpiredCertifications = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificationSearchCriteria"/> class. Default constructor.
		/// </summary>
		public CertificationSearchCriteria()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificationSearchCriteria"/> with the specified Person ID, Certification ID and Certification Class ID.
		/// </summary>
		public CertificationSearchCriteria(int? personID, int? certificationID, int? certificationClassID, DateTime? expirationDate, bool showExpiredCertifications)
		{
			// The HasValue checks only skip assigning null to fields that are already null, so the
			// result is the same as assigning directly.
			if (personID.HasValue)
				_personID = personID;
			if (certificationID.HasValue)
				_certificationID = certificationID;
			if (certificationClassID.HasValue)
				_certificationClassID = certificationClassID;
			if (expirationDate.HasValue)
			{
				// The UTC form is for comparison in the database and the local form keeps the
				// caller's original value, e.g. a local midnight and its UTC equivalent.
				_expirationDate = Common.Function.ToUtc(expirationDate);
				_localExpirationDate = expirationDate;
			}

			_showExpiredCertifications = showExpiredCertifications;
		}
	}
}

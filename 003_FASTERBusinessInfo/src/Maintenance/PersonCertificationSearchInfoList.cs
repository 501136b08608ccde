using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Data.Caching;
using Application = FASTER.Application;
using Common = FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// PersonCertification Search Info List read-only object.
	/// </summary>
	[Serializable()]
	public class PersonCertificationSearchInfoList : ReadOnlyListBase<PersonCertificationSearchInfoList, PersonCertificationSearchInfo>
	{
		#region Constructors

		/// <summary>
		/// Initialize a new instance of the <see cref="PersonCertificationSearchInfoList"/> class.
		/// </summary>
		private PersonCertificationSearchInfoList() {/* Require use of factory method */}

		#endregion

		#region CanGet

		/// <summary>
		/// Method to check if the current user has permissions for the operation.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}
		#endregion

		#region Factory Methods
		/// <summary>
		/// Get instance of <see cref="PersonCertificationSearchInfoList"/> by PersonID.
		/// </summary>
		/// <param name="certificationSearchCriteria">Person Certification Search Criteria</param>
		/// <returns>Created <see cref="PersonCertificationSearchInfoList"/>.</returns>
		public static PersonCertificationSearchInfoList GetInfoList(CertificationSearchCriteria certificationSearchCriteria)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "PersonCertificationSearchInfoList"));

			// Runs DataPortal_Fetch with these criteria; a null criteria object fails there when
			// its properties are read.
			return DataPortal.Fetch<PersonCertificationSearchInfoList>(certificationSearchCriteria);
		}

		#endregion

		#region Data Access Methods

		/// <summary>
		/// Load <see cref="PersonCertificationSearchInfoList"/>
		/// </summary>
		/// <param name="certificationSearchCriteria">Person Certification Search Criteria</param>
		protected void DataPortal_Fetch(CertificationSearchCriteria certificationSearchCriteria)
		{
			// List-changed events are suppressed and the read-only lock lifted so rows can be
			// added during the fetch; both are restored at the end.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			// The connection and command are disposed when the block exits, including when the
			// reader throws.
			using (var zennotia = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
			{

				using (var cmd = zennotia.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.CertificationSearchGet"))
				{
					// Null criteria values are passed as parameters; how the procedure treats them
					// as filters is up to the procedure.
					cmd.Parameters.Add(zennotia.CreateParameter("@p_PersonID", certificationSearchCriteria.PersonID));
					cmd.Parameters.Add(zennotia.CreateParameter("@p_CertificationID", certificationSearchCriteria.CertificationID));
					cmd.Parameters.Add(zennotia.CreateParameter("@p_CertificationClassID", certificationSearchCriteria.CertificationClassID));
					// Both the UTC and the local form of the expiry date are sent; they are set
					// together by the criteria constructor, so both are null or both set.
					cmd.Parameters.Add(zennotia.CreateParameter("@p_ExpirationDate", certificationSearchCriteria.ExpirationDate));
					cmd.Parameters.Add(zennotia.CreateParameter("@p_LocalExpirationDate", certificationSearchCriteria.LocalExpirationDate));
					cmd.Parameters.Add(zennotia.CreateParameter("@p_IsShowExpiredCertifications", certificationSearchCriteria.ShowExpiredCertifications));
					using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
					{
						// An empty result leaves the list empty rather than null.
						while (dr.Read())
						{
							Add(new PersonCertificationSearchInfo(dr));
						}
					}
				}
			}
			// Restored only on success; if the fetch throws, the partly built list is discarded by
			// the data portal.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
	}
}

/*
 * Carries the filter values for a customer appointment lookup as a CSLA criteria object: an asset,
 * a shop, a status, a date window, two flags and a user. Each value lives in a registered managed
 * property held by the framework's field manager. The object travels as one serializable unit
 * through the data portal. The class does no work of its own; it only stores what callers set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Principal;
using Csla;

using Csla.Core;
using Csla.Rules;

namespace FASTER.Application.Common
{
	[Serializable]
	public class CustomerAppointmentCriteria : CriteriaBase<CustomerAppointmentCriteria>
	{
		/// <summary>
		/// The properties are read and written with ReadProperty and LoadProperty. These only fetch
		/// and store the value in the field manager, so whatever is assigned is kept as given,
		/// without validation.
		/// </summary>
		public static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
		public int? AssetID
		{
			get { return ReadProperty(AssetIDProperty); }
			set { LoadProperty(AssetIDProperty, value); }
		}

		public static readonly PropertyInfo<string> MaintShopIDProperty = RegisterProperty<string>(c => c.MaintShopID);
		public string MaintShopID
		{
			get { return ReadProperty(MaintShopIDProperty); }
			set { LoadProperty(MaintShopIDProperty, value); }
		}

		public static readonly PropertyInfo<int?> CustomerAppointmentStatusIDProperty = RegisterProperty<int?>(c => c.CustomerAppointmentStatusID);
		public int? CustomerAppointmentStatusID
		{
			get { return ReadProperty(CustomerAppointmentStatusIDProperty); }
			set { LoadProperty(CustomerAppointmentStatusIDProperty, value); }
		}

		/// <summary>
		/// Non-nullable bools default to false, so unless they are set, canceled appointments are
		/// not excluded and past ones are not included.
		/// </summary>
		public static readonly PropertyInfo<bool> ExcludeCanceledAppointmentProperty = RegisterProperty<bool>(c => c.ExcludeCanceledAppointment);
		public bool ExcludeCanceledAppointment
		{
			get { return ReadProperty(ExcludeCanceledAppointmentProperty); }
			set { LoadProperty(ExcludeCanceledAppointmentProperty, value); }
		}

		public static readonly PropertyInfo<DateTime?> StartDateTimeProperty = RegisterProperty<DateTime?>(c => c.StartDateTime);
		public DateTime? StartDateTime
		{
			get { return ReadProperty(StartDateTimeProperty); }
			set { LoadProperty(StartDateTimeProperty, value); }
		}

		public static readonly PropertyInfo<DateTime?> EndDateTimeProperty = RegisterProperty<DateTime?>(c => c.EndDateTime);
		public DateTime? EndDateTime
		{
			get { return ReadProperty(EndDateTimeProperty); }
			set { LoadProperty(EndDateTimeProperty, value); }
		}

		public static readonly PropertyInfo<bool> IncludePastAppointmentsProperty = RegisterProperty<bool>(c => c.IncludePastAppointments);
		public bool IncludePastAppointments
		{
			get { return ReadProperty(IncludePastAppointmentsProperty); }
			set { LoadProperty(IncludePastAppointmentsProperty, value); }
		}
		/// <summary>
		/// Unlike the ID filters above, UserID is a plain int, so it can't be null and reads 0
		/// until it is set.
		/// </summary>
		public static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
		public int UserID
		{
			get { return ReadProperty(UserIDProperty); }
			set { LoadProperty(UserIDProperty, value); }
		}
		
		public CustomerAppointmentCriteria() { }
	}
}

/*
 * Holds two text values, a shop ID list and a labor shift ID list, as a serializable CSLA criteria
 * object for an employee-arrival query. Both are managed properties stored through LoadProperty
 * without validation.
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
	public class EmployeeArrivedCriteria : CriteriaBase<EmployeeArrivedCriteria>
	{
		/// <summary>
		/// Each list is a single string, and its format is not fixed here.
		/// </summary>
		private static readonly PropertyInfo<string> MaintShopIDListProperty = RegisterProperty<string>(c => c.MaintShopIDList);
		public string MaintShopIDList
		{
			get { return ReadProperty(MaintShopIDListProperty); }
			set { LoadProperty(MaintShopIDListProperty, value); }
		}

		private static readonly PropertyInfo<string> LaborShiftIDListProperty = RegisterProperty<string>(c => c.LaborShiftIDList);
		public string LaborShiftIDList
		{
			get { return ReadProperty(LaborShiftIDListProperty); }
			set { LoadProperty(LaborShiftIDListProperty, value); }
		}

		public EmployeeArrivedCriteria() { }
	}
}

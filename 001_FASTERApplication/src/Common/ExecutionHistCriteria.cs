/*
 * Packages an integration ID and a string of execution statuses as serializable CSLA criteria for
 * an execution-history query.
 */
using Csla;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlTypes;
using System.Security.Principal;

using Csla.Data;
using Csla.Core;
using Csla.Rules;

namespace FASTER.Application.Common
{
	[Serializable]
	public class ExecutionHistCriteria : CriteriaBase<ExecutionHistCriteria>
	{
		/// <summary>
		/// IntegrationID is a non-nullable int, so an unset criteria carries 0, while the status
		/// list starts as null. Both values are stored through LoadProperty without validation.
		/// </summary>
		public static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);
		public int IntegrationID
		{
			get { return ReadProperty(IntegrationIDProperty); }
			set { LoadProperty(IntegrationIDProperty, value); }
		}

		public static readonly PropertyInfo<string> IntegrationExecutionStatusListProperty = RegisterProperty<string>(c => c.IntegrationExecutionStatusList);
		public string IntegrationExecutionStatusList
		{
			get { return ReadProperty(IntegrationExecutionStatusListProperty); }
			set { LoadProperty(IntegrationExecutionStatusListProperty, value); }
		}

		public ExecutionHistCriteria() { }
	}
}

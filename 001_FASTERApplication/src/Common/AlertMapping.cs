/*
 * Defines two serializable CSLA criteria objects that carry lookup keys to data portal fetches.
 * One identifies an alert by its alert ID and alert code ID. The other scopes an alert count by an
 * optional pending repair ID and a cleared flag. Each value lives in a registered managed
 * property, so CSLA can serialize it across the data portal.
 */
using System;
using System.Net.Http;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;

using Csla;

using FASTER.Host.View;

namespace FASTER.Application.Common
{
    [Serializable]
    public class AlertMappingCriteria : CriteriaBase<AlertMappingCriteria>
    {
        /// <summary>
        /// The setters use LoadProperty, which stores the value directly without running
        /// authorization or business rules, as suits a plain key holder.
        /// </summary>
        public static readonly PropertyInfo<int> AlertIDProperty = RegisterProperty<int>(c => c.AlertID);
        public int AlertID
        {
            get { return ReadProperty(AlertIDProperty); }
            set
            {
                LoadProperty(AlertIDProperty, value);
            }
        }

        public static readonly PropertyInfo<int> AlertCodeIDProperty = RegisterProperty<int>(c => c.AlertCodeID);
        public int AlertCodeID
        {
            get { return ReadProperty(AlertCodeIDProperty); }
            set
            {
                LoadProperty(AlertCodeIDProperty, value);
            }
        }
    }

    [Serializable]
    public class AlertCountCriteria : CriteriaBase<AlertCountCriteria>
    {
        /// <summary>
        /// This property is nullable, so the criteria can be sent with no pending repair ID set.
        /// </summary>
        public static readonly PropertyInfo<int?> PendingRepairIDProperty = RegisterProperty<int?>(c => c.PendingRepairID);
        public int? PendingRepairID
        {
            get { return ReadProperty(PendingRepairIDProperty); }
            set
            {
                LoadProperty(PendingRepairIDProperty, value);
            }
        }
        
        public static readonly PropertyInfo<bool> IsClearedProperty = RegisterProperty<bool>(c => c.IsCleared);
        public bool IsCleared
        {
            get { return ReadProperty(IsClearedProperty); }
            // The setter is private, so code outside the class cannot change the flag; it keeps
            // its default of false unless the class sets it.
            private set { LoadProperty(IsClearedProperty, value); }
        }
    }
}

/*
 * Carries an alert ID, a status string, a repair group component action ID and a document ID as a
 * serializable CSLA criteria object. The registrations are public and readonly, so other code can
 * name them, and each property reads and writes its managed field through ReadProperty and
 * LoadProperty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Csla;
using Csla.Core;
using Csla.Rules;

namespace FASTER.Application.Common
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable()]
    public class RepairInfoCriteria : CriteriaBase<RepairInfoCriteria>
    {
        #region Business Methods

        /// <summary>
        /// The three IDs are nullable, so each stays null until set and a missing ID is never
        /// confused with 0.
        /// </summary>
        public static readonly PropertyInfo<int?> AlertIDProperty = RegisterProperty<int?>(c => c.AlertID);
        /// <summary>
        /// Status is free text; no list of allowed values is enforced here.
        /// </summary>
        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public static readonly PropertyInfo<int?> RepairGroupComponentActionIDProperty = RegisterProperty<int?>(c => c.RepairGroupComponentActionID);
        public static readonly PropertyInfo<int?> DocumentIDProperty = RegisterProperty<int?>(c => c.DocumentID);
        #endregion
        #region Properties
        public int? AlertID
        {
            get { return ReadProperty(AlertIDProperty); }
            set { LoadProperty(AlertIDProperty, value); }
        }

        public string Status
        {
            get { return ReadProperty(StatusProperty); }
            set { LoadProperty(StatusProperty, value); }
        }

        public int? RepairGroupComponentActionID
        {
            get { return ReadProperty(RepairGroupComponentActionIDProperty); }
            set { LoadProperty(RepairGroupComponentActionIDProperty, value); }
        }

        public int? DocumentID
        {
            get { return ReadProperty(DocumentIDProperty); }
            set { LoadProperty(DocumentIDProperty, value); }
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// 
        /// </summary>
        public RepairInfoCriteria()
        { }

        #endregion Factory Methods
    }
}

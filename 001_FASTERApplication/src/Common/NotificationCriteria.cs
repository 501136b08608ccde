/*
 * Carries notification lookup keys as a serializable CSLA criteria object: a person, a category, a
 * reference and a settings record. Three of the keys are nullable ints and the reference is a
 * string. Each is held in a managed field registered through a private static PropertyInfo and
 * read or written through ReadProperty and LoadProperty, with no rules tying the keys together.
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
    public class NotificationCriteria : CriteriaBase<NotificationCriteria>
    {
        #region Business Methods

        /// <summary>
        /// A nullable key reads as null until set, keeping a key that was not given distinct from
        /// an ID of 0.
        /// </summary>
        private static PropertyInfo<int?> PersonIDProperty = RegisterProperty<int?>(c => c.PersonID);
        /// <summary>
        /// 
        /// </summary>
        public int? PersonID
        {
            get { return ReadProperty(PersonIDProperty); }
            set { LoadProperty(PersonIDProperty, value); }
        }

        private static PropertyInfo<int?> NotificationCategoryIDProperty = RegisterProperty<int?>(c => c.NotificationCategoryID);
        /// <summary>
        /// 
        /// </summary>
        public int? NotificationCategoryID
        {
            get { return ReadProperty(NotificationCategoryIDProperty); }
            set { LoadProperty(NotificationCategoryIDProperty, value); }
        }

        /// <summary>
        /// ReferenceID is a string, not a number, so it can carry identifiers that are not
        /// integers.
        /// </summary>
        private static PropertyInfo<string> ReferenceIDProperty = RegisterProperty<string>(c => c.ReferenceID);
        /// <summary>
        /// 
        /// </summary>
        public string ReferenceID
        {
            get { return ReadProperty(ReferenceIDProperty); }
            set { LoadProperty(ReferenceIDProperty, value); }
        }

        private static PropertyInfo<int?> PersonNotificationSettingsIDProperty = RegisterProperty<int?>(c => c.PersonNotificationSettingsID);
        /// <summary>
        /// 
        /// </summary>
        public int? PersonNotificationSettingsID
        {
            get { return ReadProperty(PersonNotificationSettingsIDProperty); }
            set { LoadProperty(PersonNotificationSettingsIDProperty, value); }
        }

        #endregion Business Methods

        #region Factory Methods

        /// <summary>
        /// 
        /// </summary>
        public NotificationCriteria()
        { }

        #endregion Factory Methods
    }
}

/*
 * Carries alert search filters through CSLA as a serializable criteria object: two nullable IDs,
 * three text fields, an exact-match flag, a nullable cleared flag and four include flags. Each
 * property is backed by a PropertyInfo registered once per type, and its accessors go through
 * ReadProperty and LoadProperty, which keep the value in CSLA's managed field storage. Nothing in
 * the class validates or links the values, so any combination a caller sets is passed on as it
 * stands.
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
    public class AlertCriteria : CriteriaBase<AlertCriteria>
    {
        #region Business Methods
        /// <summary>
        /// The lambda ties each registration to its property by name; these fields are public and
        /// readonly, so other code can hand them to CSLA calls that reach the managed values, but
        /// cannot replace them.
        /// </summary>
        public static readonly PropertyInfo<int?> AlertIDProperty = RegisterProperty<int?>(c => c.AlertID);
        public static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
        public static readonly PropertyInfo<string> AlertProperty = RegisterProperty<string>(c => c.Alert);
        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
		public static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
		public static readonly PropertyInfo<bool> ExactMatchProperty = RegisterProperty<bool>(c => c.ExactMatch);
		/// <summary>
		/// Unlike the other flags, IsCleared is nullable, so null stays distinct from false when a
		/// caller leaves it unset.
		/// </summary>
		public static readonly PropertyInfo<bool?> IsClearedProperty = RegisterProperty<bool?>(c => c.IsCleared);
		/// <summary>
		/// The four include flags are plain bools, so an unset flag reads as false.
		/// </summary>
		public static readonly PropertyInfo<bool> IncludePendingAlertsProperty = RegisterProperty<bool>(c => c.IncludePendingAlerts);
		public static readonly PropertyInfo<bool> IncludePendingRepairProperty = RegisterProperty<bool>(c => c.IncludePendingRepair);
		public static readonly PropertyInfo<bool> IncludeServiceRequestProperty = RegisterProperty<bool>(c => c.IncludeServiceRequest);
		public static readonly PropertyInfo<bool> IncludeAssetHistoryProperty = RegisterProperty<bool>(c => c.IncludeAssetHistory);
        #endregion
        #region Properties
        /// <summary>
        /// 
        /// </summary>
		public int? AlertID
		{
			get { return ReadProperty(AlertIDProperty); }
			// LoadProperty writes straight to the managed field; the same getter and setter
			// pattern repeats for every property below.
			set { LoadProperty(AlertIDProperty, value); }
		}

        public int? AssetID
        {
            get { return ReadProperty(AssetIDProperty); }
            set { LoadProperty(AssetIDProperty, value); }
        }

        public string Alert
        {
            get { return ReadProperty(AlertProperty); }
            set { LoadProperty(AlertProperty, value); }
        }

        public string AssetNumber
        {
            get { return ReadProperty(AssetNumberProperty); }
            set { LoadProperty(AssetNumberProperty, value); }
        }

		public string Description
		{
			get { return ReadProperty(DescriptionProperty); }
			set { LoadProperty(DescriptionProperty, value); }
		}

		public bool ExactMatch
		{
			get { return ReadProperty(ExactMatchProperty); }
			set { LoadProperty(ExactMatchProperty, value); }
		}

        public bool? IsCleared
        {
            get { return ReadProperty(IsClearedProperty); }
            set { LoadProperty(IsClearedProperty, value); }
        }

		public bool IncludePendingAlerts
		{
			get { return ReadProperty(IncludePendingAlertsProperty); }
			set { LoadProperty(IncludePendingAlertsProperty, value); }
		}

		public bool IncludePendingRepair
		{
			get { return ReadProperty(IncludePendingRepairProperty); }
			set { LoadProperty(IncludePendingRepairProperty, value); }
		}

		public bool IncludeServiceRequest
		{
			get { return ReadProperty(IncludeServiceRequestProperty); }
			set { LoadProperty(IncludeServiceRequestProperty, value); }
		}

		public bool IncludeAssetHistory
		{
			get { return ReadProperty(IncludeAssetHistoryProperty); }
			set { LoadProperty(IncludeAssetHistoryProperty, value); }
		}
        #endregion
        #region Factory Methods

        /// <summary>
        /// 
        /// </summary>
        public AlertCriteria()
        { }

        #endregion Factory Methods
    }
}

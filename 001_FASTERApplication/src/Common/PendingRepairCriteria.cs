/*
 * Carries a repair reason ID, a repair group component action ID and an asset ID as a serializable
 * CSLA criteria object, each in a managed field registered through a private static PropertyInfo.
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
    public class PendingRepairCriteria : CriteriaBase<PendingRepairCriteria>
    {
        #region Business Methods
        /// <summary>
        /// All three IDs are non-nullable ints, so an ID the caller never sets reads as 0 rather
        /// than null.
        /// </summary>
        private static PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(c => c.RepairReasonID);
        private static PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
        private static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        #endregion Business Methods

        #region Properties
        public int RepairReasonID
        {
            get { return ReadProperty(RepairReasonIDProperty); }
            set { LoadProperty(RepairReasonIDProperty, value); }
        }

        public int RepairGroupComponentActionID
        {
            get { return ReadProperty(RepairGroupComponentActionIDProperty); }
            set { LoadProperty(RepairGroupComponentActionIDProperty, value); }
        }

        public int AssetID
        {
            get { return ReadProperty(AssetIDProperty); }
            // Each setter uses LoadProperty, which stores the value as given; no range or
            // positivity check applies.
            set { LoadProperty(AssetIDProperty, value); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// 
        /// </summary>
        public PendingRepairCriteria()
        { }

        #endregion Factory Methods
    }
}

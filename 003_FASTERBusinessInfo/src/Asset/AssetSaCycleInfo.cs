/*
 * Read-only view of one SA cycle of an asset: its type and length, previous and next values, usage
 * remaining until due, a type description and the IsUseCurrent flag. AssetSaCyclesInfoList builds
 * instances by passing a NullableDataReader on each result row to the internal constructor, and
 * Fetch copies eight columns into registered properties. The identity combines AssetSaID with
 * SaCycleType, so rows for the same asset SA differ only by cycle type.
 */
using System;
using Csla;
using Csla.Core;
using Csla.Serialization;
using Csla.Data;
using System.Data;
using System.Web;
using Csla.Validation;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetSaCycleInfo : ReadOnlyBase<AssetSaCycleInfo>
    {
        #region Properties

        public int SaCycleType
        {
            get { return this.GetProperty(SaCycleTypeProperty); }
        }
        public int SaCycleLength
        {
            get { return this.GetProperty(SaCycleLengthProperty); }
        }
        public int AssetSaID
        {
            get { return this.GetProperty(AssetSaIDProperty); }
        }
        public string Previous
        {
            get { return this.GetProperty(PreviousProperty); }
        }
        public string Next
        {
            get { return this.GetProperty(NextProperty); }
        }
        public string UsageRemainingtillDue
        {
            get { return this.GetProperty(UsageRemainingtillDueProperty); }
        }
        public string SaCycleTypeDesc
        {
            get { return this.GetProperty(SaCycleTypeDescProperty); }
        }
        public bool IsUseCurrent
        {
            get { return this.GetProperty(IsUseCurrentProperty); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// These static fields sit below the getters that use them, which is harmless: the getters
        /// read them only at call time, after static initialization has run.
        /// </summary>
        private static readonly PropertyInfo<int> SaCycleTypeProperty =
            RegisterProperty<int>(typeof(AssetSaCycleInfo), new PropertyInfo<int>("SaCycleType", "Sa Cycle Type"));
        private static readonly PropertyInfo<int> SaCycleLengthProperty =
            RegisterProperty<int>(typeof(AssetSaCycleInfo), new PropertyInfo<int>("SaCycleLength", "Sa Cycle Length"));
        private static readonly PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(
                    typeof(AssetSaCycleInfo), new PropertyInfo<int>("AssetSaID", "Asset Sa ID"));
        private static readonly PropertyInfo<string> PreviousProperty =
            RegisterProperty<string>(typeof(AssetSaCycleInfo), new PropertyInfo<string>("Previous", "Previous"));
        private static readonly PropertyInfo<string> NextProperty =
            RegisterProperty<string>(typeof(AssetSaCycleInfo), new PropertyInfo<string>("Next", "Next"));
        private static readonly PropertyInfo<string> UsageRemainingtillDueProperty =
            RegisterProperty<string>(typeof(AssetSaCycleInfo), new PropertyInfo<string>("UsageRemainingtillDue", "Usage Remainingtill Due"));
        private static readonly PropertyInfo<string> SaCycleTypeDescProperty =
            RegisterProperty<string>(typeof(AssetSaCycleInfo), new PropertyInfo<string>("SaCycleTypeDesc", "Sa Cycle Type Description"));
        private static readonly PropertyInfo<bool> IsUseCurrentProperty =
            RegisterProperty<bool>(c => c.IsUseCurrent);

        /// <summary>
        /// Private so that loaded instances are made through the reader constructor below.
        /// </summary>
        private AssetSaCycleInfo() { }

        internal AssetSaCycleInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Base Override Methods
        /// <summary>
        /// The identity is AssetSaID and SaCycleType joined by a colon. For example, AssetSaID 12
        /// with SaCycleType 3 gives "12:3", and two rows with the same pair share an identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", this.ReadProperty(AssetSaIDProperty), this.ReadProperty(SaCycleTypeProperty));
        }
        #endregion

        #region Individual Object Retrieval
        /// <summary>
        /// Returns true; this class has no fetch of its own, and the permission check happens in
        /// AssetSaCyclesInfoList.GetInfoList.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Data Access
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(SaCycleTypeProperty, rdr.GetInt32("SaCycleType"));
            LoadProperty(SaCycleLengthProperty, rdr.GetInt32("SaCycleLength"));
            LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            // Previous and Next go through GetNullableString, while SaCycleTypeDesc and
            // UsageRemainingtillDue use GetString. The row must carry all eight columns named
            // here.
            LoadProperty(PreviousProperty, rdr.GetNullableString("Previous"));
            LoadProperty(NextProperty, rdr.GetNullableString("Next"));
            LoadProperty(SaCycleTypeDescProperty, rdr.GetString("SaCycleTypeDesc"));
            LoadProperty(IsUseCurrentProperty, rdr.GetBoolean("IsUseCurrent"));
            LoadProperty(UsageRemainingtillDueProperty, rdr.GetString("UsageRemainingtillDue"));
        }
        #endregion
    }
}

/*
 * Holds one read-only row that describes a PM cycle of an asset: the cycle type code and its
 * description, the cycle length, the owning asset PM ID, the PM value, and string-typed previous,
 * next and usage-remaining values. Instances are built only inside the assembly, through the
 * internal constructor that takes a data reader. That constructor copies the current row into the
 * CSLA managed properties with LoadProperty, and nothing changes them afterwards. Identity joins
 * the asset PM ID with the cycle type, so rows of one PM that differ in cycle type count as
 * distinct objects.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Used to store PM cycle details
    /// </summary>
    [Serializable]
    public class AssetPmCyclesInfo : ReadOnlyBase<AssetPmCyclesInfo>
    {
        /// <summary>
        /// Registered with an explicit name string and a display label, unlike PmProperty, which
        /// takes its name from a lambda; a rename of the public property does not update this
        /// string.
        /// </summary>
        private static readonly PropertyInfo<string> PmCycleTypeDescProperty =
             RegisterProperty<string>(
                 typeof(AssetPmCyclesInfo), new PropertyInfo<string>(
                     "PmCycleTypeDesc", "Pm Cycle Type Description"));
        public string PmCycleTypeDesc
        {
            get { return GetProperty(PmCycleTypeDescProperty); }
        }

        private static readonly PropertyInfo<int> PmCycleLengthProperty =
             RegisterProperty<int>(
                 typeof(AssetPmCyclesInfo), new PropertyInfo<int>(
                     "PmCycleLength", "Pm Cycle Length"));
        /// <summary>
        /// Kept as an int; the unit of the length is not stated here and depends on the cycle type.
        /// </summary>
        public int PmCycleLength
        {
            get { return GetProperty(PmCycleLengthProperty); }
        }

        private static readonly PropertyInfo<int> AssetPmIDProperty =
             RegisterProperty<int>(
                 typeof(AssetPmCyclesInfo), new PropertyInfo<int>(
                     "AssetPmID", "Asset Pm ID"));
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
        }

        /// <summary>
        /// Stored as a string, not a date or a number, so callers get whatever text the stored
        /// procedure returns for this column.
        /// </summary>
        private static readonly PropertyInfo<string> PreviousProperty =
             RegisterProperty<string>(
                 typeof(AssetPmCyclesInfo), new PropertyInfo<string>(
                     "Previous", "Previous"));
        public string Previous
        {
            get { return GetProperty(PreviousProperty); }
        }

        private static readonly PropertyInfo<string> NextProperty =
             RegisterProperty<string>(
                 typeof(AssetPmCyclesInfo), new PropertyInfo<string>(
                     "Next", "Next"));
        public string Next
        {
            get { return GetProperty(NextProperty); }
        }

        private static readonly PropertyInfo<int> PmCycleTypeProperty =
             RegisterProperty<int>(
                 typeof(AssetPmCyclesInfo), new PropertyInfo<int>(
                     "PmCycleType", "Pm Cycle Type"));
        public int PmCycleType
        {
            get { return GetProperty(PmCycleTypeProperty); }
        }

        /// <summary>
        /// Registered through a lambda, so the property name comes from Pm itself and follows a
        /// rename.
        /// </summary>
        private static readonly PropertyInfo<string> PmProperty =
             RegisterProperty<string>(c => c.Pm);
        public string Pm
        {
            get { return GetProperty(PmProperty); }
        }

        /// <summary>
        /// Kept as text like Previous and Next, and loaded through the nullable string getter, so
        /// it may be absent for a given cycle.
        /// </summary>
        private static readonly PropertyInfo<string> UsageRemainingtillDueProperty =
             RegisterProperty<string>(
                 typeof(AssetPmCyclesInfo), new PropertyInfo<string>(
                     "UsageRemainingtillDue", "Usage Remainingtill Due"));
        public string UsageRemainingtillDue
        {
            get { return GetProperty(UsageRemainingtillDueProperty); }
        }

        #region Business methods/Constructors

        private AssetPmCyclesInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// The reader must already be positioned on a row; Fetch reads only that row and never
        /// calls Read, so the caller's loop owns the advancing.
        /// </summary>
        internal AssetPmCyclesInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Example: AssetPmID 15 with PmCycleType 2 gives the ID "15:2", so one PM can appear once
        /// for each cycle type without clashing.
        /// </summary>
        protected override object GetIdValue()
        {
            return String.Format("{0}:{1}", ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(PmCycleTypeProperty));
        }

        /// <summary>
        /// Always true; the permission check for these rows sits on
        /// AssetPmCyclesInfoList.CanGetObject instead.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Pm, the three integer columns and PmCycleTypeDesc are read with the plain getters, while
        /// Previous, Next and UsageRemainingtillDue use the nullable string getter, so the result
        /// set must include every one of these eight columns.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {

            LoadProperty<string>(PmProperty, rdr.GetString("Pm"));
            LoadProperty<int>(PmCycleTypeProperty, rdr.GetInt32("PmCycleType"));
            LoadProperty<int>(PmCycleLengthProperty, rdr.GetInt32("PmCycleLength"));
            LoadProperty<int>(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty<string>(PreviousProperty, rdr.GetNullableString("Previous"));
            LoadProperty<string>(NextProperty, rdr.GetNullableString("Next"));
            LoadProperty<string>(PmCycleTypeDescProperty, rdr.GetString("PmCycleTypeDesc"));
            LoadProperty<string>(UsageRemainingtillDueProperty, rdr.GetNullableString("UsageRemainingtillDue"));
        }

        #endregion
    }
}

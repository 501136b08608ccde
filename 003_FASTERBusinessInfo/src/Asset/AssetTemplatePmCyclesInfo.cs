/*
 * Holds one PM cycle row of an asset as a read-only CSLA object whose values come only from a
 * NullableDataReader row. The internal constructor hands the reader to Fetch, which copies each
 * column into a registered property with LoadProperty. The getters then return those values
 * through GetProperty. GetIdValue joins the asset PM id and the cycle type, so two rows for the
 * same PM with different cycle types get different ids.
 */
using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplatePmCyclesInfo : ReadOnlyBase<AssetTemplatePmCyclesInfo>
    {
        #region Business Properties

        /// <summary>
        /// Gets the Pm Cycle Type description.
        /// </summary>
        public string PmCycleTypeDesc
        {
            get { return GetProperty(PmCycleTypeDescProperty); }
        }


        /// <summary>
        /// Gets the Pm Cycle num of days.
        /// </summary>
        public int PmCycleLength
        {
            get { return GetProperty(PmCycleLengthProperty); }
        }

        /// <summary>
        /// Gets the Asset Pm ID.
        /// </summary>
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
        }

        /// <summary>
        /// Gets the Previous date for this Pm Cycle.
        /// </summary>
        public string Previous
        {
            get { return GetProperty(PreviousProperty); }
        }

        /// <summary>
        /// Gets the Next date for this Pm Cycle.
        /// </summary>
        public string Next
        {
            get { return GetProperty(NextProperty); }
        }

        /// <summary>
        /// Gets the Pm Cycle Type.
        /// </summary>
        public int PmCycleType
        {
            get { return GetProperty(PmCycleTypeProperty); }
        }

        /// <summary>
        /// Gets the Pm.
        /// </summary>
        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(c => c.Pm);
        public string Pm
        {
            get { return GetProperty(PmProperty); }
        }

        #endregion

        #region Property Info

        /// <summary>
        /// The first string is the property name CSLA keys the value by, and the second is its
        /// friendly display name.
        /// </summary>
        private static readonly PropertyInfo<string> PmCycleTypeDescProperty = RegisterProperty<string>(typeof(AssetTemplatePmCyclesInfo), new PropertyInfo<string>("PmCycleTypeDesc", "Pm Cycle Type Description"));
        private static readonly PropertyInfo<int> PmCycleLengthProperty = RegisterProperty<int>(typeof(AssetTemplatePmCyclesInfo), new PropertyInfo<int>("PmCycleLength", "Pm Cycle Length"));
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmCyclesInfo), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        private static readonly PropertyInfo<string> PreviousProperty = RegisterProperty<string>(typeof(AssetTemplatePmCyclesInfo), new PropertyInfo<string>("Previous", "Previous"));
        private static readonly PropertyInfo<string> NextProperty = RegisterProperty<string>(typeof(AssetTemplatePmCyclesInfo), new PropertyInfo<string>("Next", "Next"));
        private static readonly PropertyInfo<int> PmCycleTypeProperty = RegisterProperty<int>(typeof(AssetTemplatePmCyclesInfo), new PropertyInfo<int>("PmCycleType", "Pm Cycle Type"));
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so outside code cannot create an empty item; instances come from CSLA or from
        /// the reader constructor below.
        /// </summary>
        private AssetTemplatePmCyclesInfo() { }

        /// <summary>
        /// Builds an item from the current row of an already-open reader, so a list can load many
        /// rows in one data portal call. The caller must already have called Read and got true.
        /// </summary>
        internal AssetTemplatePmCyclesInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// Joins the two values with a colon, so AssetPmID 12 with PmCycleType 3 gives the id
        /// "12:3". ReadProperty reads the values without the authorization checks that GetProperty
        /// applies.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(AssetPmIDProperty),
                ReadProperty(PmCycleTypeProperty));
        }

        /// <summary>
        /// Columns are looked up by name, so the order of these calls does not matter. Previous and
        /// Next use the nullable string accessor and are kept as text with no date parsing, while
        /// Pm and the type description use GetString.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PmProperty, dr.GetString("Pm"));
            LoadProperty(PmCycleTypeProperty, dr.GetInt32("PmCycleType"));
            LoadProperty(PmCycleLengthProperty, dr.GetInt32("PmCycleLength"));
            LoadProperty(AssetPmIDProperty, dr.GetInt32("AssetPmID"));
            LoadProperty(PreviousProperty, dr.GetNullableString("Previous"));
            LoadProperty(NextProperty, dr.GetNullableString("Next"));
            LoadProperty(PmCycleTypeDescProperty, dr.GetString("PmCycleTypeDesc"));
        }

        #endregion

    }
}

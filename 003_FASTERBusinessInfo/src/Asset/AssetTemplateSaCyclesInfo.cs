/*
 * Holds one SA cycle row of an asset as a read-only CSLA object. Only the internal constructor
 * builds it, from an open NullableDataReader row. Fetch copies the six columns into registered
 * properties, and the getters return them unchanged. It has the same shape as the PM cycle item
 * but has no Pm value.
 */
using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplateSaCyclesInfo : ReadOnlyBase<AssetTemplateSaCyclesInfo>
    {
        #region Business Properties

        /// <summary>
        /// Gets the Sa Cycle Type.
        /// </summary>
        public int SaCycleType
        {
            get { return GetProperty(SaCycleTypeProperty); }
        }

        /// <summary>
        /// Gets the Sa Cycle num of days.
        /// </summary>
        public int SaCycleLength
        {
            get { return GetProperty(SaCycleLengthProperty); }
        }

        /// <summary>
        /// Gets the assa sa ID.
        /// </summary>
        public int AssetSaID
        {
            get { return GetProperty(AssetSaIDProperty); }
        }

        /// <summary>
        /// Gets the Previous date for this Sa Cycle.
        /// </summary>
        public string Previous
        {
            get { return GetProperty(PreviousProperty); }
        }

        /// <summary>
        /// Gets the Next date for this Sa Cycle.
        /// </summary>
        public string Next
        {
            get { return GetProperty(NextProperty); }
        }

        /// <summary>
        /// Gets the Sa Cycle Type description.
        /// </summary>
        public string SaCycleTypeDesc
        {
            get { return GetProperty(SaCycleTypeDescProperty); }
        }

        #endregion

        #region Property Info

        private static readonly PropertyInfo<int> SaCycleTypeProperty = RegisterProperty<int>(typeof(AssetTemplateSaCyclesInfo), new PropertyInfo<int>("SaCycleType", "Sa Cycle Type"));
        private static readonly PropertyInfo<int> SaCycleLengthProperty = RegisterProperty<int>(typeof(AssetTemplateSaCyclesInfo), new PropertyInfo<int>("SaCycleLength", "Sa Cycle Length"));
        private static readonly PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(typeof(AssetTemplateSaCyclesInfo), new PropertyInfo<int>("AssetSaID", "Asset Sa ID"));
        private static readonly PropertyInfo<string> PreviousProperty = RegisterProperty<string>(typeof(AssetTemplateSaCyclesInfo), new PropertyInfo<string>("Previous", "Previous"));
        private static readonly PropertyInfo<string> NextProperty = RegisterProperty<string>(typeof(AssetTemplateSaCyclesInfo), new PropertyInfo<string>("Next", "Next"));
        private static readonly PropertyInfo<string> SaCycleTypeDescProperty = RegisterProperty<string>(typeof(AssetTemplateSaCyclesInfo), new PropertyInfo<string>("SaCycleTypeDesc", "Sa Cycle Type Description"));

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so items are built only from a reader row or by CSLA.
        /// </summary>
        private AssetTemplateSaCyclesInfo() { }

        /// <summary>
        /// The reader must already be on a row; Fetch reads that row and does not advance the
        /// reader.
        /// </summary>
        internal AssetTemplateSaCyclesInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// Joins AssetSaID and SaCycleType with a colon, so AssetSaID 5 with SaCycleType 2 gives
        /// "5:2", and two cycle types of one SA get different ids. ReadProperty reads the values
        /// without authorization checks.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(AssetSaIDProperty),
                ReadProperty(SaCycleTypeProperty));
        }

        /// <summary>
        /// Columns are read by name. Previous and Next use the nullable string accessor and stay as
        /// text, while the type description uses GetString.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(SaCycleTypeProperty, dr.GetInt32("SaCycleType"));
            LoadProperty(SaCycleLengthProperty, dr.GetInt32("SaCycleLength"));
            LoadProperty(AssetSaIDProperty, dr.GetInt32("AssetSaID"));
            LoadProperty(PreviousProperty, dr.GetNullableString("Previous"));
            LoadProperty(NextProperty, dr.GetNullableString("Next"));
            LoadProperty(SaCycleTypeDescProperty, dr.GetString("SaCycleTypeDesc"));
        }

        #endregion
    }
}

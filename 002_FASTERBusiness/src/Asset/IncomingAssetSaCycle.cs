/*
 * Read-only child object for one cycle row of an Sa record: its type, length, owning AssetSaID,
 * previous and next values as text, and a type description. IncomingAssetSaCycleList.Fetch builds
 * one per reader row through the internal constructor. No property has a setter, so after loading
 * the object only reports values.
 */
using System;
using System.Data;
using System.Net;
using System.Security;
using System.Text;

using Csla.Data;
using Csla;

using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class IncomingAssetSaCycle : BusinessBase<IncomingAssetSaCycle>
    {
        #region Attributes
        private static PropertyInfo<int> SaCycleTypeProperty = RegisterProperty<int>(typeof(IncomingAssetSaCycle), new PropertyInfo<int>("SaCycleType", "Sa Cycle Type"));
        private static PropertyInfo<int> SaCycleLengthProperty = RegisterProperty<int>(typeof(IncomingAssetSaCycle), new PropertyInfo<int>("SaCycleLength", "Sa Cycle Length"));
        private static PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(typeof(IncomingAssetSaCycle), new PropertyInfo<int>("AssetSaID", "Asset Sa ID"));
        /// <summary>
        /// Previous and Next are strings and may be null, since Fetch reads them with
        /// GetNullableString.
        /// </summary>
        private static PropertyInfo<string> PreviousProperty = RegisterProperty<string>(typeof(IncomingAssetSaCycle), new PropertyInfo<string>("Previous", "Previous"));
        private static PropertyInfo<string> NextProperty = RegisterProperty<string>(typeof(IncomingAssetSaCycle), new PropertyInfo<string>("Next", "Next"));
        private static PropertyInfo<string> SaCycleTypeDescProperty = RegisterProperty<string>(typeof(IncomingAssetSaCycle), new PropertyInfo<string>("SaCycleTypeDesc", "Sa Cycle Type Description"));
        #endregion
        #region Properties

        public int SaCycleType
        {
            get { return GetProperty(SaCycleTypeProperty); }
        }

        public int SaCycleLength
        {
            get { return GetProperty(SaCycleLengthProperty); }
        }

        public int AssetSaID
        {
            get { return GetProperty(AssetSaIDProperty); }
        }

        public string Previous
        {
            get { return GetProperty(PreviousProperty); }
        }

        public string Next
        {
            get { return GetProperty(NextProperty); }
        }

        public string SaCycleTypeDesc
        {
            get { return GetProperty(SaCycleTypeDescProperty); }
        }

        #endregion

        #region Constructor
        private IncomingAssetSaCycle()
        { }

        /// <summary>
        /// Loads the reader's current row, and MarkOld after loading makes the object report as
        /// existing and unchanged.
        /// </summary>
        internal IncomingAssetSaCycle(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkOld();
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Composite identity, e.g. AssetSaID 12 and SaCycleType 3 give "12:3"; a newly created
        /// object has both at 0, so it yields "0:0".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(AssetSaIDProperty), ReadProperty(SaCycleTypeProperty));
        }
        #endregion

        #region Authorization Rules

        #region CanGetObject

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Goes through DataPortal.Create, which runs DataPortal_Create; unlike the reader
        /// constructor it does not call MarkAsChild.
        /// </summary>
        public static IncomingAssetSaCycle NewAssetSaCycle()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetSaCycle"));
            return DataPortal.Create<IncomingAssetSaCycle>();
        }



        #region Data Access

        #region DataPortal Methods


        /// <summary>
        /// Loads no fields, so every property of a created cycle keeps its default.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {

            CheckObjectRules();
        }

        #endregion

        #region Fetch
        /// <summary>
        /// Previous and Next allow database nulls; the other four columns are read with
        /// non-nullable getters.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(SaCycleTypeProperty, rdr.GetInt32("SaCycleType"));
            LoadProperty(SaCycleLengthProperty, rdr.GetInt32("SaCycleLength"));
            LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            LoadProperty(PreviousProperty, rdr.GetNullableString("Previous"));
            LoadProperty(NextProperty, rdr.GetNullableString("Next"));
            LoadProperty(SaCycleTypeDescProperty, rdr.GetString("SaCycleTypeDesc"));

        }

        #endregion


        #endregion

        #endregion
    }
}

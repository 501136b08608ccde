using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Security;
using System.Data.SqlClient;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Read-only child row for one scheduled service cycle of an asset. It is filled only from a
    /// data reader, so every property has a getter and no setter.
    /// </summary>
    [Serializable]
    public class AssetSaCycleFromTemplate : BusinessBase<AssetSaCycleFromTemplate>
    {
        #region Business Properties

        //Registered Properties
        private static readonly PropertyInfo<string> SaCycleTypeProperty = RegisterProperty<string>(typeof(AssetSaCycleFromTemplate), new PropertyInfo<string>("SaCycleType", "Sa Cycle Type"));
        /// <summary>
        /// Gets the Sa Cycle Type value.
        /// </summary>
        public string SaCycleType
        {
            get { return GetProperty<string>(SaCycleTypeProperty); }
        }

        private static readonly PropertyInfo<int> SaCycleLengthProperty = RegisterProperty<int>(typeof(AssetSaCycleFromTemplate), new PropertyInfo<int>("SaCycleLength", "Sa Cycle Length"));
        /// <summary>
        /// Gets the Sa Cycle Length value.
        /// </summary>
        public int SaCycleLength
        {
            get { return GetProperty<int>(SaCycleLengthProperty); }
        }

        private static readonly PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(typeof(AssetSaCycleFromTemplate), new PropertyInfo<int>("AssetSaID", "Asset Sa ID"));
        /// <summary>
        /// Gets the Asset Sa ID value.
        /// </summary>
        public int AssetSaID
        {
            get { return GetProperty<int>(AssetSaIDProperty); }
        }

        private static readonly PropertyInfo<string> PreviousProperty = RegisterProperty<string>(typeof(AssetSaCycleFromTemplate), new PropertyInfo<string>("Previous", "Previous"));
        /// <summary>
        /// Gets the Previous value.
        /// </summary>
        public string Previous
        {
            get { return GetProperty<string>(PreviousProperty); }
        }

        private static readonly PropertyInfo<string> NextProperty = RegisterProperty<string>(typeof(AssetSaCycleFromTemplate), new PropertyInfo<string>("Next", "Next"));
        /// <summary>
        /// Gets the Next value.
        /// </summary>
        public string Next
        {
            get { return GetProperty<string>(NextProperty); }
        }

        private static readonly PropertyInfo<string> SaCycleTypeDescProperty = RegisterProperty<string>(typeof(AssetSaCycleFromTemplate), new PropertyInfo<string>("SaCycleTypeDesc", "Sa Cycle Type Description"));
        /// <summary>
        /// Gets the Sa Cycle Type Description value.
        /// </summary>
        public string SaCycleTypeDesc
        {
            get { return GetProperty<string>(SaCycleTypeDescProperty); }
        }

        #endregion 

        #region Object Authorization

        /// <summary>
        /// Determine if the user can create a new object.
        /// </summary>
        public static bool CanAddObject()
        {
            // Every authorization check returns true, so the factory guards never throw.
            return true;
        }

        /// <summary>
        /// Determine if the user can retrieve the object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determine if the user can delete the object.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determine if the user can edit the object.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }


        #endregion

        #region Web Service Factory
        /// <summary>
        /// Creates a new AssetSaCycle object.
        /// </summary>
        public static AssetSaCycleFromTemplate NewAssetSaCycle()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetSaCycleFromTemplate"));
            }
            // The object is created through the data portal, so DataPortal_Create runs and checks
            // the rules before the caller gets it.
            AssetSaCycleFromTemplate item = DataPortal.Create<AssetSaCycleFromTemplate>();
            item.MarkAsChild();
            return item;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client, because a new object needs no database access.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // create new object

            // check all object rules and property rules
            CheckObjectRules();
        }
       
        #endregion

        #region Private Constructors
        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        private AssetSaCycleFromTemplate()
        { /* Require use of factory methods */ }

        internal AssetSaCycleFromTemplate(NullableDataReader dr)
        {
            // The object is marked as a child before fetching, so it is saved through its parent
            // list and not on its own.
            MarkAsChild();
            Fetch(dr);
            // Marking it old after the load means a fetched row counts as existing and unchanged,
            // not as a new insert.
            this.MarkOld();
        }

        #endregion

        #region Business Methods

        protected override object GetIdValue()
        {
            // The identity combines the asset ID and the cycle type, so two rows for the same
            // asset with different cycle types count as different items. For example, asset 42
            // with type "M" gives "42:M".
            return (string.Format("{0}:{1}", ReadProperty<int>(AssetSaIDProperty), ReadProperty<string>(SaCycleTypeProperty)));
        }

        /// <summary>
        /// Loads the object with data from the data reader.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // SaCycleType, SaCycleLength, AssetSaID and SaCycleTypeDesc are read as non-nullable,
            // so the procedure must never return null in those columns.
            LoadProperty<string>(SaCycleTypeProperty, rdr.GetString("SaCycleType"));
            LoadProperty<int>(SaCycleLengthProperty, rdr.GetInt32("SaCycleLength"));
            LoadProperty<int>(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            // Previous and Next may be null in the result set, and they load as null strings.
            LoadProperty<string>(PreviousProperty, rdr.GetNullableString("Previous"));
            LoadProperty<string>(NextProperty, rdr.GetNullableString("Next"));
            LoadProperty<string>(SaCycleTypeDescProperty, rdr.GetString("SaCycleTypeDesc"));
        }
        #endregion

    }
}

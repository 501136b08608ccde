/*
 * Read-only CSLA object describing one substitute entry for a part: number, storeroom, name,
 * description and an available quantity. It can be loaded alone through GetInfo, which sends a
 * Criteria holding the part ID and substitute ID to DataPortal_Fetch. It can also be built row by
 * row by PartSubstituteInfoList through the internal reader constructor. Both paths end in Fetch,
 * which copies the row and then asks PartIdentificationInfo for the available quantity keyed by
 * the substitute ID.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartSubstituteInfo : ReadOnlyBase<PartSubstituteInfo>
    {
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartSubstituteInfo), new PropertyInfo<int>("PartID", "Part ID"));
        private static readonly PropertyInfo<int> PartSubstituteIDProperty = RegisterProperty<int>(typeof(PartSubstituteInfo), new PropertyInfo<int>("PartSubstituteID", "Part Substitute ID"));
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(PartSubstituteInfo), new PropertyInfo<string>("PartNumber", "Part Number"));
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(PartSubstituteInfo), new PropertyInfo<string>("Storeroom", "Storeroom"));
        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(typeof(PartSubstituteInfo), new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(PartSubstituteInfo), new PropertyInfo<string>("PartName", "Part Name"));
        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(typeof(PartSubstituteInfo), new PropertyInfo<string>("PartDesc", "Part Description"));
        /// <summary>
        /// AvailableQty has no column in the row; Fetch fills it through a separate lookup.
        /// </summary>
        private static readonly PropertyInfo<decimal> AvailableQtyProperty = RegisterProperty<decimal>(typeof(PartSubstituteInfo), new PropertyInfo<decimal>("AvailableQty", "Available Quantity"));
        #region Properties

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        public int PartSubstituteID
        {
            get { return GetProperty(PartSubstituteIDProperty); }
        }

        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        public string PartDesc
        {
            get { return GetProperty(PartDescProperty); }
        }

        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so the data portal can create an empty instance before calling
        /// DataPortal_Fetch.
        /// </summary>
        private PartSubstituteInfo()
        {
        }

        /// <summary>
        /// Used by the list to build a child from its own reader. The reader must already be
        /// positioned on a row, and this constructor neither advances nor closes it.
        /// </summary>
        internal PartSubstituteInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        #region Methods
        /// <summary>
        /// The identity value is PartID alone; PartSubstituteID does not enter it.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PartIDProperty);
        }

        /// <summary>
        /// Returns true for every caller, so the SecurityException branch in GetInfo is not taken
        /// as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Wraps both IDs in a Criteria because the data portal passes a single criteria object.
        /// The Criteria type is what selects DataPortal_Fetch(Criteria).
        /// </summary>
        public static PartSubstituteInfo GetInfo(int partID, int partSubstituteID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartSubstituteInfo"));
            }
            return DataPortal.Fetch<PartSubstituteInfo>(new Criteria(partID, partSubstituteID));
        }

        #endregion
        #region Data Access
        #region Criteria

        /// <summary>
        /// Fetch Criteria
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// Criteria is serializable and immutable, so it can travel through the data portal
            /// unchanged.
            /// </summary>
            private readonly int _partID;
            private readonly int _partSubstituteID;

            public int PartID
            {
                get { return _partID; }
            }

            public int PartSubstituteID
            {
                get { return _partSubstituteID; }
            }

            public Criteria(int partID, int partSubstituteID)
            {
                _partID = partID;
                _partSubstituteID = partSubstituteID;
            }
        }
        #endregion
        #region Fetch
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager mngr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mngr.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteGet"))
                {
                    // Both IDs are sent here. The list fetch reuses this same procedure with a
                    // null substitute ID.
                    cmd.Parameters.Add(mngr.CreateParameter("@p_PartID", criteria.PartID));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_PartSubstituteID", criteria.PartSubstituteID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. An empty result throws DataPortalException
                        // instead of returning an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartSubstituteInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both load paths; it reads columns from the reader's current row.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartSubstituteIDProperty, dr.GetInt32("PartSubstituteID"));
            LoadProperty(PartNumberProperty, dr.GetNullableString("PartNumber"));
            LoadProperty(StoreroomProperty, dr.GetNullableString("Storeroom"));
            LoadProperty(StoreroomDescProperty, dr.GetNullableString("StoreroomDesc"));
            LoadProperty(PartNameProperty, dr.GetNullableString("PartName"));
            LoadProperty(PartDescProperty, dr.GetNullableString("PartDesc"));
            // Must follow the load of PartSubstituteIDProperty above, because ReadProperty
            // supplies the lookup key. It issues one extra lookup per substitute loaded, including
            // every row of a list.
            LoadProperty(AvailableQtyProperty, PartIdentificationInfo.GetAvailableQty(ReadProperty(PartSubstituteIDProperty)));
        }

        #endregion
        #endregion

    }
}

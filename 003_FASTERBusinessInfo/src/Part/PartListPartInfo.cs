/*
 * Represents one part within a part list: IDs, quantity, name, number, bin location, storeroom
 * with a formatted description, stock type ID and markup. It is filled two ways.
 * PartListPartInfoList builds items from reader rows through the internal constructor. The static
 * GetInfo fetches a single item by part list ID and part ID through the data portal. Both paths
 * end in Fetch, which copies the columns into CSLA-registered properties.
 */
using System;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartListPartInfo : ReadOnlyBase<PartListPartInfo>
    {
        /// <summary>
        /// The ID properties are typed int?, but Fetch fills them with GetInt32, so after a fetch
        /// both hold a value.
        /// </summary>
        private static readonly PropertyInfo<int?> PartListIDProperty = RegisterProperty<int?>(c => c.PartListID);

        public int? PartListID
        {
            get { return GetProperty(PartListIDProperty); }
        }


        private static readonly PropertyInfo<int?> PartIDProperty = RegisterProperty<int?>(c => c.PartID);

        public int? PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(c => c.Qty);

        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
        }

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);

        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);

        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(c => c.BinLocation);

        public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        /// <summary>
        /// StoreroomDesc is not the raw column. Fetch combines the storeroom code and its
        /// description into one display string.
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(c => c.StoreroomDesc);

        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        private static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty<int>(c => c.PartStockTypeID);

        public int PartStockTypeID
        {
            get { return GetProperty(PartStockTypeIDProperty); }
        }

        private static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(c => c.Markup);

        public decimal Markup
        {
            get { return GetProperty(MarkupProperty); }
        }

        private PartListPartInfo()
        { }

        /// <summary>
        /// The reader must already be on a row. The list classes call this once for each row they
        /// read.
        /// </summary>
        internal PartListPartInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The check cannot fail because CanGetObject returns true. The data portal creates the
        /// instance and calls DataPortal_Fetch with the private Criteria.
        /// </summary>
        public static PartListPartInfo GetInfo(int partListID, int partID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListPartInfo"));
            return DataPortal.Fetch<PartListPartInfo>(new Criteria(partListID, partID));
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartListIDProperty, rdr.GetInt32("PartListID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            // GetString is used for columns that are expected to be present. Only BinLocation is
            // read with GetNullableString and may be NULL.
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            LoadProperty(BinLocationProperty, rdr.GetNullableString("BinLocation"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            // The storeroom code is read a second time to build the text. For example, code "A1"
            // with description "Main" gives "A1 [Main]".
            LoadProperty(StoreroomDescProperty, string.Format("{0} [{1}]", rdr.GetString("Storeroom"), rdr.GetString("StoreroomDesc")));
            LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty(MarkupProperty, rdr.GetDecimal("Markup"));
            LoadProperty(PartStockTypeIDProperty, rdr.GetInt32("PartStockTypeID"));
        }

        /// <summary>
        /// Unlike the list fetches, nothing here touches RaiseListChangedEvents or IsReadOnly,
        /// because this is a single object.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // PartListPartInfoList's single-ID fetch calls the same procedure, without
                // @p_PartID, to get every part in the list.
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartListPartGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartListID", criteria.PartListID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartID", criteria.PartID));
                    // The user ID comes from the current session through
                    // Function.GetCurrentUserID, not from GetInfo's arguments.
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.PartListPartInfoGet, this);
                    }
                }
            }
        }

        #region Criteria

        [Serializable]
        private class Criteria
        {
            private readonly int _partID;
            private readonly int _partListID;

            public int PartID
            { get { return _partID; } }

            public int PartListID
            { get { return _partListID; } }

            /// <summary>
            /// The argument order, part list first and then part, matches the call in GetInfo.
            /// </summary>
            public Criteria(int partListID, int partID)
            {
                _partListID = partListID;
                _partID = partID;
            }
        }
        #endregion




    }

}

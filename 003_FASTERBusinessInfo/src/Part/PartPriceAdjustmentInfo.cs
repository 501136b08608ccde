/*
 * Read-only CSLA object for one part price adjustment: quantity, old and new unit price, shipping
 * and tax cost, a reason and audit fields. GetInfo checks CanGetObject, then DataPortal.Fetch
 * sends control to DataPortal_Fetch, which runs a stored procedure with the part ID and hands the
 * row to Fetch. The internal reader constructor reuses the same Fetch for a caller that already
 * holds a reader. Fetch sets Crc32 last, as a checksum over the loaded field values. There are no
 * setters, so values change only through LoadProperty inside Fetch.
 */
using System;
using System.Security.Principal;
using Csla;
using Csla.DataPortalClient;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Serializable is needed because CSLA's data portal serializes the object when it moves it
    /// between client and server.
    /// </summary>
    [Serializable]
    public class PartPriceAdjustmentInfo : ReadOnlyBase<PartPriceAdjustmentInfo>
    {
        #region Business methods

        /// <summary>
        /// Each registration gives CSLA's field manager a typed slot, read by GetProperty in the
        /// getters below and filled by LoadProperty in Fetch; a property added here needs both a
        /// getter and a LoadProperty line.
        /// </summary>
        private static readonly PropertyInfo<int> PartPriceAdjustmentIDProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentID);
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(c => c.Qty);
        private static readonly PropertyInfo<decimal> OldUnitPriceProperty = RegisterProperty<decimal>(c => c.OldUnitPrice);
        private static readonly PropertyInfo<decimal> NewUnitPriceProperty = RegisterProperty<decimal>(c => c.NewUnitPrice);
        private static readonly PropertyInfo<decimal> OldUnitShippingProperty = RegisterProperty<decimal>(c => c.OldUnitShipping);
        private static readonly PropertyInfo<decimal> NewUnitShippingProperty = RegisterProperty<decimal>(c => c.NewUnitShipping);
        private static readonly PropertyInfo<decimal> NewUnitTaxCostProperty = RegisterProperty<decimal>(c => c.NewUnitTaxCost);
        private static readonly PropertyInfo<decimal> OldUnitTaxCostProperty = RegisterProperty<decimal>(c => c.OldUnitTaxCost);
        private static readonly PropertyInfo<int> PartPriceAdjustmentReasonIDProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentReasonID);
        private static readonly PropertyInfo<string> PartPriceAdjustmentReasonProperty = RegisterProperty<string>(c => c.PartPriceAdjustmentReason);
        private static readonly PropertyInfo<string> AdditionalCommentsProperty = RegisterProperty<string>(c => c.AdditionalComments);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        public int PartPriceAdjustmentID
        {
            get { return GetProperty(PartPriceAdjustmentIDProperty); }
        }

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        public Decimal Qty
        {
            get { return GetProperty(QtyProperty); }
        }

        public Decimal OldUnitPrice
        {
            get { return GetProperty(OldUnitPriceProperty); }
        }

        public Decimal NewUnitPrice
        {
            get { return GetProperty(NewUnitPriceProperty); }
        }

        public Decimal OldUnitShipping
        {
            get { return GetProperty(OldUnitShippingProperty); }
        }

        public Decimal NewUnitShipping
        {
            get { return GetProperty(NewUnitShippingProperty); }
        }

        public Decimal NewUnitTaxCost
        {
            get { return GetProperty(NewUnitTaxCostProperty); }
        }

        public Decimal OldUnitTaxCost
        {
            get { return GetProperty(OldUnitTaxCostProperty); }
        }

        public int PartPriceAdjustmentReasonID
        {
            get { return GetProperty(PartPriceAdjustmentReasonIDProperty); }
        }

        public string PartPriceAdjustmentReason
        {
            get { return GetProperty(PartPriceAdjustmentReasonProperty); }
        }

        public string AdditionalComments
        {
            get { return GetProperty(AdditionalCommentsProperty); }
        }

        public DateTime CreatedDate
        {
            // The raw stored value is kept as read and only converted by Function.ToLocalTime on
            // each get, so the checksum in Fetch covers the unconverted value.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// NotUndoable keeps Crc32 out of CSLA's undo snapshots, so it stays tied to the loaded
        /// data rather than being restored with other fields.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branch in GetInfo cannot be
        /// reached with this implementation.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Gets the <see cref="PartPriceAdjustmentInfo"/> object of the specified part.
        /// </summary>
        /// <param name="partID">Unique part identification value</param>
        /// <returns>A <see cref="PartPriceAdjustmentInfo"/> object</returns>
        public static PartPriceAdjustmentInfo GetInfo(int partID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartPriceAdjustmentInfo"));

            // The partID becomes the criteria argument of DataPortal_Fetch; CSLA builds the
            // instance through the private constructor before calling it.
            return DataPortal.Fetch<PartPriceAdjustmentInfo>(partID);
        }

        #endregion

        #region Constructors

        // prevent direct creation
        private PartPriceAdjustmentInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// The caller must already have advanced the reader to a row, because this constructor
        /// calls Fetch directly without calling Read.
        /// </summary>
        internal PartPriceAdjustmentInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// The criteria is the part ID, not a PartPriceAdjustmentID, so the stored procedure picks
        /// which adjustment row comes back for that part.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceAdjustmentGet"))
                {
                    cmd.Parameters.Add(
                        connectionManager.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only one Read is made, so only the first returned row is loaded and any
                        // further rows are ignored.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // With no row, this exception carries the half-built object and
                            // reaches whoever called GetInfo instead of a null result.
                            throw new DataPortalException(ExceptionResources.PartPriceAdjustmentInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartPriceAdjustmentIDProperty, rdr.GetInt32("PartPriceAdjustmentID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(PartPriceAdjustmentReasonIDProperty, rdr.GetInt32("PartPriceAdjustmentReasonID"));
            // Reason and comments use GetNullableString, so these two properties may be null; the
            // other columns use non-nullable getters.
            LoadProperty(PartPriceAdjustmentReasonProperty, rdr.GetNullableString("PartPriceAdjustmentReason"));
            LoadProperty(AdditionalCommentsProperty, rdr.GetNullableString("AdditionalComments"));
            // CreatedDate is loaded untouched here; local-time conversion happens only in the
            // property getter.
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty(OldUnitPriceProperty, rdr.GetDecimal("OldUnitPrice"));
            LoadProperty(NewUnitPriceProperty, rdr.GetDecimal("NewUnitPrice"));
            LoadProperty(OldUnitShippingProperty, rdr.GetDecimal("OldUnitShipping"));
            LoadProperty(NewUnitShippingProperty, rdr.GetDecimal("NewUnitShipping"));
            LoadProperty(NewUnitTaxCostProperty, rdr.GetDecimal("NewUnitTaxCost"));
            LoadProperty(OldUnitTaxCostProperty, rdr.GetDecimal("OldUnitTaxCost"));
            // This must stay the last load: the checksum is taken from FieldManager as it stands,
            // so any field loaded after this line would not be reflected in Crc32.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion
    }
}

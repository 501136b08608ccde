using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Security;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.BusinessInfo.Parts.PartDetail
{
    /// <summary>
    /// One extra charge recorded for a part, holding the charge's unit price, tax and type.
    /// </summary>
    [Serializable()]
    public class PartOtherChargeInfo : ReadOnlyBase<PartOtherChargeInfo>
    {
        #region Properties

        internal static PropertyInfo<int> OtherChargeIDProperty = RegisterProperty<int>(typeof(PartOtherChargeInfo), new PropertyInfo<int>("OtherChargeID", "Other Charge ID"));
        /// <summary>
        /// Gets the Other Charge ID.
        /// </summary>
        /// <value></value>
        public int OtherChargeID
        {
            get { return GetProperty(OtherChargeIDProperty); }
        }

        internal static PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartOtherChargeInfo), new PropertyInfo<int>("PartID", "Part ID"));
        /// <summary>
        /// Gets the part ID.
        /// </summary>
        /// <value></value>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        internal static PropertyInfo<int> OtherChargeTypeIDProperty = RegisterProperty<int>(typeof(PartOtherChargeInfo), new PropertyInfo<int>("OtherChargeTypeID", "Other Charge Type ID"));
        /// <summary>
        /// Gets the other charge type ID.
        /// </summary>
        /// <value></value>
        public int OtherChargeTypeID
        {
            get { return GetProperty(OtherChargeTypeIDProperty); }
        }

        internal static PropertyInfo<decimal> OtherChargeUnitPriceProperty = RegisterProperty<decimal>(typeof(PartOtherChargeInfo), new PropertyInfo<decimal>("OtherChargeUnitPrice", "Other Charge Unit Price"));
        /// <summary>
        /// Gets the unit price/amount
        /// </summary>
        /// <value></value>
        public decimal OtherChargeUnitPrice
        {
            get { return GetProperty(OtherChargeUnitPriceProperty); }
        }

        internal static PropertyInfo<decimal> OtherChargeTaxProperty = RegisterProperty<decimal>(typeof(PartOtherChargeInfo), new PropertyInfo<decimal>("OtherChargeTax", "Other Charge Tax"));
        /// <summary>
        /// Gets the tax amount.
        /// </summary>
        /// <value></value>
        public decimal OtherChargeTax
        {
            get { return GetProperty(OtherChargeTaxProperty); }
        }

        internal static PropertyInfo<string> OtherChargeTypeProperty = RegisterProperty<string>(typeof(PartOtherChargeInfo), new PropertyInfo<string>("OtherChargeType", "Other Charge Type"));
        /// <summary>
        /// Gets the other charge type.
        /// </summary>
        public string OtherChargeType
        {
            get { return GetProperty(OtherChargeTypeProperty); }
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PartOtherChargeInfo"/> class.
        /// </summary>
        private PartOtherChargeInfo()
        {
            /* force use of factory methods */
        }

        /// <summary>
        /// Used by PartOtherChargeInfoList to build each item straight from the current reader row,
        /// skipping the data portal.
        /// </summary>
        internal PartOtherChargeInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Gets the part other charge object.
        /// </summary>
        /// <param name="otherChargeID">The other charge ID.</param>
        public static PartOtherChargeInfo GetInfo(int otherChargeID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartOtherChargeInfo"));
            }

            return DataPortal.Fetch<PartOtherChargeInfo>(otherChargeID);
        }

        /// <summary>
        /// Gets the part other charge object.
        /// </summary>
        /// <param name="partID">The part ID.</param>
        /// <param name="otherChargeType">The other charge Type.</param>
        public static PartOtherChargeInfo GetInfo(int partID, string otherChargeType)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartOtherChargeInfo"));
            }

            return DataPortal.Fetch<PartOtherChargeInfo>(new Criteria(partID, otherChargeType));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a CSLA read-only object from the database by OtherChargeID.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = zennotia.CreateCommand(CommandType.StoredProcedure, "Inventory.PartOtherChargeGet"))
                {
                    cm.Parameters.Add(zennotia.CreateParameter("@p_OtherChargeID", criteria));
                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // Only the first row is read; if the procedure returns no row, a
                        // DataPortalException is thrown instead of returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartOtherChargeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a CSLA read-only object from the database, based on the Criteria.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = zennotia.CreateCommand(CommandType.StoredProcedure, "Inventory.PartOtherChargeGet"))
                {
                    cm.Parameters.Add(zennotia.CreateParameter("@p_PartID", criteria.PartID));
                    // The same procedure is called with a part and charge type instead of a charge
                    // ID. If several rows match, only the first is used.
                    cm.Parameters.Add(zennotia.CreateParameter("@p_OtherChargeType", criteria.OtherChargeType));
                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartOtherChargeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column names must match the procedure's result set; a missing column makes the reader
        /// throw and the load fails.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(OtherChargeIDProperty, rdr.GetInt32("OtherChargeID"));
            LoadProperty<int>(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty<int>(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty<decimal>(OtherChargeUnitPriceProperty, rdr.GetDecimal("OtherChargeUnitPrice"));
            LoadProperty<decimal>(OtherChargeTaxProperty, rdr.GetDecimal("OtherChargeTax"));
            LoadProperty<string>(OtherChargeTypeProperty, rdr.GetString("OtherChargeType"));
        }

        #region Criteria Class

        [Serializable()]
        private class Criteria
        {
            private readonly int _partID = 0;
            private readonly string _otherChargeType = string.Empty;

            /// <summary>
            /// Gets the part ID.
            /// </summary>
            public int PartID
            {
                get { return _partID; }
            }

            /// <summary>
            /// Gets the other charge type.
            /// </summary>
            public string OtherChargeType
            {
                get { return _otherChargeType; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="partID">The part ID.</param>
            /// <param name="otherChargeType">The other charge type.</param>
            public Criteria(int partID, string otherChargeType)
            {
                _partID = partID;
                _otherChargeType = otherChargeType;
            }
        }


        #endregion

        #endregion
    }
}

/*
 * Turns rows from one of two vendor credit search stored procedures into a read-only list of
 * display records. A caller builds an immutable VendorCreditSearchCriteria and passes it to
 * VendorCreditSearchInfoList.GetInfoList, which goes through the CSLA DataPortal to
 * DataPortal_Fetch. That method picks a procedure from the exact-match flag, adds a parameter only
 * for each filter that is set, and builds one VendorCreditSearchInfo per returned row. Each item
 * copies its columns in Fetch, skips text columns holding "undefined", and composes combined
 * display strings from the values it has just loaded.
 */
using System;
using System.Data;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// One read-only search result row, filled only through the internal reader constructor, since
    /// every property setter is private.
    /// </summary>
    [Serializable]
    public class VendorCreditSearchInfo : ReadOnlyBase<VendorCreditSearchInfo>
    {
        public static readonly PropertyInfo<String> VendorNameProperty =
            RegisterProperty<String>(c => c.VendorName);

        public String VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            private set { LoadProperty(VendorNameProperty, value); }
        }

        public static readonly PropertyInfo<String> VendorCodeProperty =
            RegisterProperty<String>(c => c.VendorCode);

        public String VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            private set { LoadProperty(VendorCodeProperty, value); }
        }

        public static readonly PropertyInfo<String> ReturnTypeProperty =
            RegisterProperty<String>(c => c.ReturnType);

        public String ReturnType
        {
            get { return GetProperty(ReturnTypeProperty); }
            private set { LoadProperty(ReturnTypeProperty, value); }
        }

        public static readonly PropertyInfo<String> ReturnTypeDescProperty =
            RegisterProperty<String>(c => c.ReturnTypeDesc);

        public String ReturnTypeDesc
        {
            get { return GetProperty(ReturnTypeDescProperty); }
            private set { LoadProperty(ReturnTypeDescProperty, value); }
        }

        public static readonly PropertyInfo<String> FasterPartNumberProperty =
            RegisterProperty<String>(c => c.FasterPartNumber);

        public String FasterPartNumber
        {
            get { return GetProperty(FasterPartNumberProperty); }
            private set { LoadProperty(FasterPartNumberProperty, value); }
        }

        public static readonly PropertyInfo<String> InvoiceNumberProperty =
            RegisterProperty<String>(c => c.InvoiceNumber);

        public String InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
            private set { LoadProperty(InvoiceNumberProperty, value); }
        }

        public static readonly PropertyInfo<String> PartNameProperty =
            RegisterProperty<String>(c => c.PartName);

        public String PartName
        {
            get { return GetProperty(PartNameProperty); }
            private set { LoadProperty(PartNameProperty, value); }
        }

        public static readonly PropertyInfo<String> PartDescProperty =
            RegisterProperty<String>(c => c.PartDesc);

        public String PartDesc
        {
            get { return GetProperty(PartDescProperty); }
            private set { LoadProperty(PartDescProperty, value); }
        }

        public static readonly PropertyInfo<String> StoreroomProperty =
            RegisterProperty<String>(c => c.Storeroom);

        public String Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            private set { LoadProperty(StoreroomProperty, value); }
        }

        public static readonly PropertyInfo<String> StoreroomDescProperty =
            RegisterProperty<String>(c => c.StoreroomDesc);

        public String StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
            private set { LoadProperty(StoreroomDescProperty, value); }
        }

        public static readonly PropertyInfo<Decimal> ReturnQuantityProperty =
            RegisterProperty<Decimal>(c => c.ReturnQuantity);

        public Decimal ReturnQuantity
        {
            get { return GetProperty(ReturnQuantityProperty); }
            private set { LoadProperty(ReturnQuantityProperty, value); }
        }

        /// <summary>
        /// Holds the row's estimated credit with its sign flipped by Fetch, so a positive column
        /// value is shown here as a negative amount.
        /// </summary>
        public static readonly PropertyInfo<Decimal> EstimatedCreditProperty =
            RegisterProperty<Decimal>(c => c.EstimatedCredit);

        public Decimal EstimatedCredit
        {
            get { return GetProperty(EstimatedCreditProperty); }
            private set { LoadProperty(EstimatedCreditProperty, value); }
        }

        public static readonly PropertyInfo<String> ReturnReasonDescProperty =
            RegisterProperty<String>(c => c.ReturnReasonDesc);

        public String ReturnReasonDesc
        {
            get { return GetProperty(ReturnReasonDescProperty); }
            private set { LoadProperty(ReturnReasonDescProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// The stored value is kept exactly as read from the CreatedDate column, and each get
        /// passes it through Function.ToLocalTime instead of converting it once at load.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<Int32> SourceRecordIDProperty =
            RegisterProperty<Int32>(c => c.SourceRecordID);

        public Int32 SourceRecordID
        {
            get { return GetProperty(SourceRecordIDProperty); }
            private set { LoadProperty(SourceRecordIDProperty, value); }
        }

        /// <summary>
        /// Composite display text "VendorName [VendorCode]", set only when both source columns are
        /// something other than "undefined".
        /// </summary>
        public static readonly PropertyInfo<String> VendorExProperty =
            RegisterProperty<String>(c => c.VendorEx);

        public String VendorEx
        {
            get { return GetProperty(VendorExProperty); }
            private set { LoadProperty(VendorExProperty, value); }
        }

        /// <summary>
        /// Composite display text of part name and description, or the part name alone, built in
        /// Fetch from the already loaded part properties.
        /// </summary>
        public static readonly PropertyInfo<String> PartExProperty =
            RegisterProperty<String>(c => c.PartEx);

        public String PartEx
        {
            get { return GetProperty(PartExProperty); }
            private set { LoadProperty(PartExProperty, value); }
        }

        public static readonly PropertyInfo<String> StoreroomExProperty =
            RegisterProperty<String>(c => c.StoreroomEx);

        public String StoreroomEx
        {
            get { return GetProperty(StoreroomExProperty); }
            private set { LoadProperty(StoreroomExProperty, value); }
        }

        /// <summary>
        /// Nullable because the reader value is read with GetNullableInt32, so a row with no other
        /// charge gives null rather than zero.
        /// </summary>
        public static readonly PropertyInfo<Nullable<Int32>> RCOtherChargeIDProperty =
            RegisterProperty<Nullable<Int32>>(c => c.RCOtherChargeID);

        public Nullable<Int32> RCOtherChargeID
        {
            get { return GetProperty(RCOtherChargeIDProperty); }
            private set { LoadProperty(RCOtherChargeIDProperty, value); }
        }

        public static readonly PropertyInfo<String> RCOtherChargeTypeProperty =
            RegisterProperty<String>(c => c.RCOtherChargeType);

        public String RCOtherChargeType
        {
            get { return GetProperty(RCOtherChargeTypeProperty); }
            private set { LoadProperty(RCOtherChargeTypeProperty, value); }
        }

        /// <summary>
        /// Nullable and, unlike most properties, filled through its private setter, which stores
        /// the value with LoadProperty just as the other loads do.
        /// </summary>
        public static readonly PropertyInfo<Nullable<Decimal>> ReturnedToInventoryQtyProperty =
            RegisterProperty<Nullable<Decimal>>(c => c.ReturnedToInventoryQty);

        public Nullable<Decimal> ReturnedToInventoryQty
        {
            get { return GetProperty(ReturnedToInventoryQtyProperty); }
            private set { LoadProperty(ReturnedToInventoryQtyProperty, value); }
        }

        public static readonly PropertyInfo<Int32> CreditIDProperty =
            RegisterProperty<Int32>(c => c.CreditID);

        public Int32 CreditID
        {
            get { return GetProperty(CreditIDProperty); }
            private set { LoadProperty(CreditIDProperty, value); }
        }

        /// <summary>
        /// Filled from the CEstimatedCredit column without negation, unlike EstimatedCredit, which
        /// comes from EstCredit and is negated.
        /// </summary>
        public static readonly PropertyInfo<decimal> CreditEstimatedCreditProperty =
            RegisterProperty<decimal>(c => c.CreditEstimatedCredit);

        public decimal CreditEstimatedCredit
        {
            get { return GetProperty(CreditEstimatedCreditProperty); }
            private set { LoadProperty(CreditEstimatedCreditProperty, value); }
        }
    
        /// <summary>
        /// Parameterless constructor kept private so instances come only from the reader
        /// constructor.
        /// </summary>
        private VendorCreditSearchInfo() { }

        /// <summary>
        /// Called once per reader row by VendorCreditSearchInfoList.DataPortal_Fetch while the
        /// reader is positioned on that row.
        /// </summary>
        internal VendorCreditSearchInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns true unconditionally, so the permission check always passes.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Expects every named column to exist on the current row. Text columns whose value is
        /// "undefined" are not loaded and keep their registered defaults. The composite Ex
        /// properties near the end read back earlier loads with ReadProperty, so those loads must
        /// stay above them.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            if (!dr.GetString("VendorName").Equals("undefined"))
            {
                LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            }

            if (!dr.GetString("VendorCode").Equals("undefined"))
            {
                LoadProperty(VendorCodeProperty, dr.GetString("VendorCode"));
            }

            // ReturnType, Storeroom and the numeric and date columns below are loaded without the
            // "undefined" check.
            LoadProperty(ReturnTypeProperty, dr.GetString("ReturnType"));

            if (!dr.GetString("ReturnTypeDesc").Equals("undefined"))
            {
                LoadProperty(ReturnTypeDescProperty, dr.GetString("ReturnTypeDesc"));
            }

            // The PartNumber column lands in FasterPartNumber, so the column and property names
            // differ.
            if (!dr.GetString("PartNumber").Equals("undefined"))
            {
                LoadProperty(FasterPartNumberProperty, dr.GetString("PartNumber"));
            }

            // Decides on GetString but loads through GetNullableString, so a null column value
            // reaches InvoiceNumber as whatever GetNullableString returns.
            if (!dr.GetString("IInvoiceNumber").Equals("undefined"))
            {
                LoadProperty(InvoiceNumberProperty, dr.GetNullableString("IInvoiceNumber"));
            }

            if (!dr.GetString("PartName").Equals("undefined"))
            {
                LoadProperty(PartNameProperty, dr.GetString("PartName"));
            }

            if (!dr.GetString("PartDesc").Equals("undefined"))
            {
                LoadProperty(PartDescProperty, dr.GetString("PartDesc"));
            }

            LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            LoadProperty(ReturnQuantityProperty, dr.GetDecimal("ReturnQty"));
            // EstCredit is negated, so the list shows credits as negative amounts. For example,
            // 12.50 from the reader becomes -12.50. CreditEstimatedCredit keeps the same kind of
            // value unnegated.
            LoadProperty(EstimatedCreditProperty, -dr.GetDecimal("EstCredit"));
            LoadProperty(ReturnReasonDescProperty, dr.GetString("ReturnReasonDesc"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(SourceRecordIDProperty, dr.GetInt32("SourceRecordID"));


            // Re-reads both columns rather than the properties. For example, VendorName "North"
            // and VendorCode "N1" give "North [N1]". If either column is "undefined", VendorEx is
            // left unset.
            if (!dr.GetString("VendorName").Equals("undefined") && !dr.GetString("VendorCode").Equals("undefined"))
            {
                LoadProperty(VendorExProperty, string.Format("{0} [{1}]", ReadProperty(VendorNameProperty), ReadProperty(VendorCodeProperty)));
            }

            // PartName "Bolt" with PartDesc "M6 steel" gives "Bolt, M6 steel". With PartDesc
            // "undefined", PartEx is just PartName, which is itself the default if PartName was
            // "undefined".
            if (!dr.GetString("PartDesc").Equals("undefined"))
            {
                LoadProperty(PartExProperty, string.Format("{0}, {1}", ReadProperty(PartNameProperty), ReadProperty(PartDescProperty)));
            }
            else
            {
                LoadProperty(PartExProperty, ReadProperty(PartNameProperty));
            }

            // StoreroomDesc is loaded only here, together with StoreroomEx. Description "Main" and
            // storeroom "S1" give "Main [S1]". Otherwise StoreroomEx falls back to the bare
            // storeroom code.
            if (!dr.GetString("StoreroomDesc").Equals("undefined"))
            {
                LoadProperty(StoreroomDescProperty, dr.GetString("StoreroomDesc"));
                LoadProperty(StoreroomExProperty, string.Format("{0} [{1}]", ReadProperty(StoreroomDescProperty), ReadProperty(StoreroomProperty)));
            }
            else
            {
                LoadProperty(StoreroomExProperty, ReadProperty(StoreroomProperty));
            }

            LoadProperty(RCOtherChargeIDProperty, dr.GetNullableInt32("RCOtherChargeID"));
            LoadProperty(RCOtherChargeTypeProperty, dr.GetNullableString("RCOtherChargeType"));
            ReturnedToInventoryQty = dr.GetNullableDecimal("ReturnedToInventoryQty");

            CreditID = dr.GetInt32("CreditID");
            CreditEstimatedCredit = dr.GetDecimal("CEstimatedCredit");
        }
    }

    /// <summary>
    /// Read-only collection of search rows, created only through GetInfoList and the DataPortal.
    /// </summary>
    [Serializable]
    public class VendorCreditSearchInfoList : ReadOnlyListBase<VendorCreditSearchInfoList, VendorCreditSearchInfo>
    {

        private VendorCreditSearchInfoList() { }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The permission check cannot fail as written, since CanGetObject returns true. The
        /// criteria object is handed to the DataPortal, which calls the matching DataPortal_Fetch
        /// overload.
        /// </summary>
        public static VendorCreditSearchInfoList GetInfoList(VendorCreditSearchCriteria vendorCreditSearchCriteria)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorCreditSearchInfoList"));

            return DataPortal.Fetch<VendorCreditSearchInfoList>(vendorCreditSearchCriteria);
        }

        /// <summary>
        /// List-changed events are muted and the read-only lock lifted so that Add works silently
        /// for each row. Both are restored once the reader and connection are disposed.
        /// </summary>
        private void DataPortal_Fetch(VendorCreditSearchCriteria vendorCreditSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // Connection, command and reader are nested in using blocks, so each is disposed in
            // reverse order even when reading stops early.
            using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = cn.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(vendorCreditSearchCriteria.ExactMatchFlag)))
                {

                    // Each filter is sent only when set. Zero IDs, null or empty strings and null
                    // dates leave their parameter off the command entirely.
                    if (!vendorCreditSearchCriteria.VendorID.Equals(0))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_VendorID", vendorCreditSearchCriteria.VendorID));
                    }

                    if (!string.IsNullOrEmpty(vendorCreditSearchCriteria.POOrCardNumber))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_POOrCardNumber", vendorCreditSearchCriteria.POOrCardNumber));
                    }

                    if (!string.IsNullOrEmpty(vendorCreditSearchCriteria.InvoiceNumber))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_InvoiceNumber", vendorCreditSearchCriteria.InvoiceNumber));
                    }

                    if (!vendorCreditSearchCriteria.OrderReceiveStatusID.Equals(0))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_OrderReceiveStatusID", vendorCreditSearchCriteria.OrderReceiveStatusID));
                    }

                    // The dates were passed through ToUtc when the criteria were built, so the
                    // procedure receives those converted values.
                    if (vendorCreditSearchCriteria.StartingDateCreated != null)
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_StartingDateCreated", vendorCreditSearchCriteria.StartingDateCreated));
                    }

                    if (vendorCreditSearchCriteria.EndingDateCreated != null)
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_EndingDateCreated", vendorCreditSearchCriteria.EndingDateCreated));
                    }

                    if (!string.IsNullOrEmpty(vendorCreditSearchCriteria.ReturnType))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_ReturnType", vendorCreditSearchCriteria.ReturnType));
                    }

                    if (!string.IsNullOrEmpty(vendorCreditSearchCriteria.Storeroom))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_Storeroom", vendorCreditSearchCriteria.Storeroom));
                    }

                    // When pending-only is requested, @p_CreditID is sent as 0. With the flag off,
                    // no CreditID parameter is added at all.
                    if (vendorCreditSearchCriteria.ShowPendingCreditsOnly)
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_CreditID", 0));
                    }

                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // One item per row in reader order. An empty result leaves the list empty
                        // but still switches it back to read-only.
                        while (dr.Read())
                            Add(new VendorCreditSearchInfo(dr));
                    }
                }

            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// A true flag selects the exact-match procedure. A false flag selects the contains
        /// procedure.
        /// </summary>
        private string GetStoredProcedure(bool exactMatchFlag)
        {
            if (exactMatchFlag)
                return "Accounting.VendorCreditSearchExactGet";
            return "Accounting.VendorCreditSearchContainsGetAll";
        }

        
    }

    /// <summary>
    /// Immutable search filter: every field is readonly and set only by the constructor, and the
    /// class is serializable so it can cross the DataPortal.
    /// </summary>
    [Serializable]
    public class VendorCreditSearchCriteria
    {
        private readonly Int32 _vendorID;
        public Int32 VendorID { get { return _vendorID; } }

        /// <summary>
        /// The string.Empty initializers are replaced by the constructor arguments, so these fields
        /// can still end up null. The fetch code uses IsNullOrEmpty, which treats null and empty
        /// the same.
        /// </summary>
        private readonly string _poOrCardNumber = string.Empty;
        public string POOrCardNumber { get { return _poOrCardNumber; } }

        private readonly string _invoiceNumber = string.Empty;
        public string InvoiceNumber { get { return _invoiceNumber; } }

        private readonly string _returnType = string.Empty;



        /// <summary>
        /// Zero means no status filter, because DataPortal_Fetch omits the parameter for that
        /// value.
        /// </summary>
        private readonly Int32 _orderReceiveStatusID;
        public Int32 OrderReceiveStatusID { get { return _orderReceiveStatusID; } }

        /// <summary>
        /// Chooses between the exact and contains stored procedures in GetStoredProcedure rather
        /// than being sent as a parameter.
        /// </summary>
        private readonly bool _exactMatchFlag;
        public bool ExactMatchFlag { get { return _exactMatchFlag; } }

        /// <summary>
        /// Null means no lower bound, since the parameter is then omitted.
        /// </summary>
        private readonly DateTime? _startingDateCreated;
        public DateTime? StartingDateCreated { get { return _startingDateCreated; } }

        private readonly DateTime? _endingDateCreated;
        public DateTime? EndingDateCreated { get { return _endingDateCreated; } }

        public string ReturnType { get { return _returnType; } }

        private readonly string _storeroom = string.Empty;
        public string Storeroom { get { return _storeroom; } }

        private readonly bool _showPendingCreditsOnly;
        public bool ShowPendingCreditsOnly { get { return _showPendingCreditsOnly; } }

        /// <summary>
        /// Arguments are stored as given, except both dates, which go through ToUtc here, once,
        /// before any fetch uses them.
        /// </summary>
        public VendorCreditSearchCriteria(Int32 vendorID, string poOrCardNumber, string invoiceNumber, Int32 orderReceiveStatusID, bool exactMatchFlag, DateTime? startingDateCreated, DateTime? endingDateCreated, string returnType, string storeroom, bool showPendingCreditsOnly)
        {
            _vendorID = vendorID;
            _poOrCardNumber = poOrCardNumber;
            _invoiceNumber = invoiceNumber;
            _orderReceiveStatusID = orderReceiveStatusID;
            _exactMatchFlag = exactMatchFlag;
            _startingDateCreated = startingDateCreated.ToUtc();
            _endingDateCreated = endingDateCreated.ToUtc();
            _returnType = returnType;
            _storeroom = storeroom;
            _showPendingCreditsOnly = showPendingCreditsOnly;
        }
    }
}

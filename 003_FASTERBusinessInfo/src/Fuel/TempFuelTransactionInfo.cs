/*
 * Represents one temp fuel transaction row as a read-only CSLA object whose getter-only properties
 * are filled by LoadProperty. The GetInfo methods check FuelPermission, then call
 * DataPortal.Fetch, which creates the object through the private constructor and runs the
 * DataPortal_Fetch overload that matches the criteria type. Both overloads run
 * Inventory.TempFuelTransactionGet and load the first row. The internal constructors take a reader
 * already on a row and pick one of three loaders: a full load with the child error list, a wider
 * load that adds the meter difference columns, or the ID alone. GetAllTransactionID collects a
 * vendor's transaction IDs through a nested command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// Derives from CSLA ReadOnlyBase, so every property below has only a getter, and values reach
    /// the managed store only through the LoadProperty calls in this class's loaders. Serializable
    /// lets the data portal move an instance between tiers.
    /// </summary>
    [Serializable]
    public class TempFuelTransactionInfo : ReadOnlyBase<TempFuelTransactionInfo>
    {
        #region Properties

        /// <summary>
        /// Each property is registered once in a static PropertyInfo field, with the column-style
        /// name and a display name. GetProperty reads the value CSLA keeps under that key, so a
        /// property that no loader touched returns the default CSLA holds for it rather than
        /// throwing.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<int>("TransactionID", "Transaction ID"));

        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
        }

        private static readonly PropertyInfo<string> TransactionNumberProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("TransactionNumber", "Transaction Number"));

        public string TransactionNumber
        {
            get { return GetProperty(TransactionNumberProperty); }
        }

        private static readonly PropertyInfo<string> AssetIDProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("AssetID", "Asset ID"));

        public string AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<string> FuelNumberProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("FuelNumber", "Fuel Number"));

        public string FuelNumber
        {
            get { return GetProperty(FuelNumberProperty); }
        }

        /// <summary>
        /// Held as a string, as are Qty, CalculatedUnitCost and Tax below. The loaders copy the
        /// column through GetNullableString, and nothing in this class parses it into a date or
        /// number.
        /// </summary>
        private static readonly PropertyInfo<string> TransactionDateProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("TransactionDate", "Transaction Date"));

        public string TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
        }

        private static readonly PropertyInfo<string> DisbursementIDProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("DisbursementID", "Disbursement ID"));

        public string DisbursementID
        {
            get { return GetProperty(DisbursementIDProperty); }
        }

        private static readonly PropertyInfo<string> DisbursementDetailProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("DisbursementDetail", "Disbursement Detail"));

        public string DisbursementDetail
        {
            get { return GetProperty(DisbursementDetailProperty); }
        }

        private static readonly PropertyInfo<string> QtyProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("Qty", "Quantity"));

        public string Qty
        {
            get { return GetProperty(QtyProperty); }
        }

        private static readonly PropertyInfo<string> CalculatedUnitCostProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("CalculatedUnitCost", "Calculated Unit Cost"));

        public string CalculatedUnitCost
        {
            get { return GetProperty(CalculatedUnitCostProperty); }
        }

        private static readonly PropertyInfo<string> TaxProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("Tax", "Tax"));

        public string Tax
        {
            get { return GetProperty(TaxProperty); }
        }

        private static readonly PropertyInfo<string> FuelMarkupIDProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("FuelMarkupID", "Fuel Markup ID"));

        public string FuelMarkupID
        {
            get { return GetProperty(FuelMarkupIDProperty); }
        }

        private static readonly PropertyInfo<string> FuelSiteIDProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("FuelSiteID", "Fuel Site ID"));

        public string FuelSiteID
        {
            get { return GetProperty(FuelSiteIDProperty); }
        }

        private static readonly PropertyInfo<string> FuelPumpIDProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("FuelPumpID", "Fuel Pump ID"));

        public string FuelPumpID
        {
            get { return GetProperty(FuelPumpIDProperty); }
        }

        private static readonly PropertyInfo<string> FuelProductIDProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("FuelProductID", "Fuel Product ID"));

        public string FuelProductID
        {
            get { return GetProperty(FuelProductIDProperty); }
        }

        private static readonly PropertyInfo<string> FuelTypeProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("FuelType", "Fuel Type"));

        public string FuelType
        {
            get { return GetProperty(FuelTypeProperty); }
        }

        private static readonly PropertyInfo<string> ApplyMarkupProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("ApplyMarkup", "Apply Markup"));

        public string ApplyMarkup
        {
            get { return GetProperty(ApplyMarkupProperty); }
        }

        private static readonly PropertyInfo<string> TransactionPostedDateProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("TransactionPostedDate", "Transaction Posted Date"));

        public string TransactionPostedDate
        {
            get { return GetProperty(TransactionPostedDateProperty); }
        }

        private static readonly PropertyInfo<string> TransactionTypeProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("TransactionType", "Transaction Type"));

        public string TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
        }

        /// <summary>
        /// Registered through a lambda rather than an explicit name string, so CSLA takes the name
        /// from the expression itself. MeterType1 through MeterReading3 form three type/reading
        /// pairs, and both full loaders read all six.
        /// </summary>
        private static readonly PropertyInfo<string> MeterType1Property = RegisterProperty<string>(c => c.MeterType1);
        public string MeterType1
        {
            get { return GetProperty(MeterType1Property); }
        }

        private static readonly PropertyInfo<string> MeterReading1Property = RegisterProperty<string>(c => c.MeterReading1);
        public string MeterReading1
        {
            get { return GetProperty(MeterReading1Property); }
        }

        private static readonly PropertyInfo<string> MeterType2Property = RegisterProperty<string>(c => c.MeterType2);
        public string MeterType2
        {
            get { return GetProperty(MeterType2Property); }
        }

        private static readonly PropertyInfo<string> MeterReading2Property = RegisterProperty<string>(c => c.MeterReading2);
        public string MeterReading2
        {
            get { return GetProperty(MeterReading2Property); }
        }

        private static readonly PropertyInfo<string> MeterType3Property = RegisterProperty<string>(c => c.MeterType3);
        public string MeterType3
        {
            get { return GetProperty(MeterType3Property); }
        }


        private static readonly PropertyInfo<string> MeterReading3Property = RegisterProperty<string>(c => c.MeterReading3);
        public string MeterReading3
        {
            get { return GetProperty(MeterReading3Property); }
        }

        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        /// <summary>
        /// Read with GetInt32 rather than a nullable read in both full loaders, so every row those
        /// loaders see is expected to carry a vendor value.
        /// </summary>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<string>("Organization", "Organization"));
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        /// <summary>
        /// Filled by GetGuid in both full loaders; after FetchForThreshold it keeps its default.
        /// </summary>
        private static readonly PropertyInfo<Guid> GuidProperty = RegisterProperty<Guid>(c => c.Guid);
        public Guid Guid
        {
            get { return GetProperty(GuidProperty); }
        }


        /// <summary>
        /// IsValid and IsRejected come from non-nullable GetBoolean reads in both full loaders.
        /// </summary>
        private static readonly PropertyInfo<bool> IsValidProperty = RegisterProperty<bool>(c => c.IsValid);
        public bool IsValid
        {
            get { return GetProperty(IsValidProperty); }
        }


        private static readonly PropertyInfo<bool> IsRejectedProperty = RegisterProperty<bool>(c => c.IsRejected);
        public bool IsRejected
        {
            get { return GetProperty(IsRejectedProperty); }
        }


        /// <summary>
        /// Set only by LoadProperties, so an instance built through FetchForProcessError or
        /// FetchForThreshold keeps its default here.
        /// </summary>
        private static readonly PropertyInfo<int> ReasonIDProperty = RegisterProperty<int>(c => c.ReasonID);
        public int ReasonID
        {
            get { return GetProperty(ReasonIDProperty); }
        }


        private static readonly PropertyInfo<int> RejectedKeyProperty = RegisterProperty<int>(c => c.RejectedKey);
        public int RejectedKey
        {
            get { return GetProperty(RejectedKeyProperty); }
        }

        /// <summary>
        /// The nullable difference properties from here through NextMeterReading3Diff are loaded
        /// only by FetchForProcessError. An instance built by any other path leaves them at null,
        /// the default for int?.
        /// </summary>
        private static readonly PropertyInfo<int?> MeterReading1DiffProperty = RegisterProperty<int?>(c => c.MeterReading1Diff);
        public int? MeterReading1Diff
        {
            get { return GetProperty(MeterReading1DiffProperty); }
        }

        private static readonly PropertyInfo<int?> MeterReading2DiffProperty = RegisterProperty<int?>(c => c.MeterReading2Diff);
        public int? MeterReading2Diff
        {
            get { return GetProperty(MeterReading2DiffProperty); }
        }

        private static readonly PropertyInfo<int?> MeterReading3DiffProperty = RegisterProperty<int?>(c => c.MeterReading3Diff);
        public int? MeterReading3Diff
        {
            get { return GetProperty(MeterReading3DiffProperty); }
        }

        /// <summary>
        /// The Acquire, Max and Next variants below follow the same three-meter pattern and the
        /// same loading rule as MeterReading1Diff to MeterReading3Diff.
        /// </summary>
        private static readonly PropertyInfo<int?> AcquireMeterReading1DiffProperty = RegisterProperty<int?>(c => c.AcquireMeterReading1Diff);
        public int? AcquireMeterReading1Diff
        {
            get { return GetProperty(AcquireMeterReading1DiffProperty); }
        }

        private static readonly PropertyInfo<int?> AcquireMeterReading2DiffProperty = RegisterProperty<int?>(c => c.AcquireMeterReading2Diff);
        public int? AcquireMeterReading2Diff
        {
            get { return GetProperty(AcquireMeterReading2DiffProperty); }
        }

        private static readonly PropertyInfo<int?> AcquireMeterReading3DiffProperty = RegisterProperty<int?>(c => c.AcquireMeterReading3Diff);
        public int? AcquireMeterReading3Diff
        {
            get { return GetProperty(AcquireMeterReading3DiffProperty); }
        }

        private static readonly PropertyInfo<int?> MaxMeterReading1DiffProperty = RegisterProperty<int?>(c => c.MaxMeterReading1Diff);
        public int? MaxMeterReading1Diff
        {
            get { return GetProperty(MaxMeterReading1DiffProperty); }
        }

        private static readonly PropertyInfo<int?> MaxMeterReading2DiffProperty = RegisterProperty<int?>(c => c.MaxMeterReading2Diff);
        public int? MaxMeterReading2Diff
        {
            get { return GetProperty(MaxMeterReading2DiffProperty); }
        }

        private static readonly PropertyInfo<int?> MaxMeterReading3DiffProperty = RegisterProperty<int?>(c => c.MaxMeterReading3Diff);
        public int? MaxMeterReading3Diff
        {
            get { return GetProperty(MaxMeterReading3DiffProperty); }
        }

        private static readonly PropertyInfo<int?> NextMeterReading1DiffProperty = RegisterProperty<int?>(c => c.NextMeterReading1Diff);
        public int? NextMeterReading1Diff
        {
            get { return GetProperty(NextMeterReading1DiffProperty); }
        }


        private static readonly PropertyInfo<int?> NextMeterReading2DiffProperty = RegisterProperty<int?>(c => c.NextMeterReading2Diff);
        public int? NextMeterReading2Diff
        {
            get { return GetProperty(NextMeterReading2DiffProperty); }
        }


        private static readonly PropertyInfo<int?> NextMeterReading3DiffProperty = RegisterProperty<int?>(c => c.NextMeterReading3Diff);
        public int? NextMeterReading3Diff
        {
            get { return GetProperty(NextMeterReading3DiffProperty); }
        }

        /// <summary>
        /// Set only by FetchForProcessError, which reads it with GetString instead of the
        /// GetNullableString used for the other string columns.
        /// </summary>
        private static readonly PropertyInfo<String> RejectedRecordsBitsStringProperty = RegisterProperty<String>(c => c.RejectedRecordsBitsString);
        public string RejectedRecordsBitsString
        {
            get { return GetProperty(RejectedRecordsBitsStringProperty); }
        }

        /// <summary>
        /// Child list of errors for this transaction, fetched by a separate call keyed on
        /// TransactionID. It is loaded by Fetch(dr) and by Fetch(rdr, true), and stays unset after
        /// FetchForProcessError or FetchForThreshold.
        /// </summary>
        private static readonly PropertyInfo<TempFuelTransactionErrorsInfoList> TempFuelTransactionErrorsInfoListProperty = RegisterProperty<TempFuelTransactionErrorsInfoList>(
            typeof(TempFuelTransactionInfo), new PropertyInfo<TempFuelTransactionErrorsInfoList>("TempFuelTransactionErrorsInfoList", "Temp FuelTransaction Errors Info List"));
        public TempFuelTransactionErrorsInfoList TempFuelTransactionErrorsInfoList
        {
            get { return GetProperty(TempFuelTransactionErrorsInfoListProperty); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// DataPortal.Fetch needs a parameterless constructor to create the instance before it
        /// calls DataPortal_Fetch. Keeping it private makes outside callers go through GetInfo.
        /// </summary>
        private TempFuelTransactionInfo()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Builds an item from a reader the caller has already advanced to a row. It goes through
        /// Fetch(dr), so building each item also issues the query for that item's child error list.
        /// </summary>
        internal TempFuelTransactionInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Chooses exactly one loader, and forProcessError takes priority over IsThreshold. For
        /// example, (true, true) runs FetchForProcessError, (false, true) loads only the ID, and
        /// (false, false) behaves like the single-reader constructor.
        /// </summary>
        internal TempFuelTransactionInfo(NullableDataReader dr, bool forProcessError, bool IsThreshold)
        {
            if (forProcessError)
                FetchForProcessError(dr);
            else if (IsThreshold)
                FetchForThreshold(dr);
            else
                Fetch(dr);
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// Permission check shared by both GetInfo overloads. Callers can also use it to decide
        /// whether to offer the view before fetching.
        /// </summary>
        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.TransactionGet);
        }

        /// <summary>
        /// Passes a plain int as criteria, which routes to DataPortal_Fetch(int); that path always
        /// loads the child error list as well. A failed permission check throws SecurityException
        /// before any database work.
        /// </summary>
        public static TempFuelTransactionInfo GetInfo(int transactionInfoID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TempFuelTransactionInfo"));
            }

            return DataPortal.Fetch<TempFuelTransactionInfo>(transactionInfoID);
        }

        /// <summary>
        /// Wraps the ID and flag in Criteria so the data portal routes to
        /// DataPortal_Fetch(Criteria). With isTempTransactionErrorItem false, the child error list
        /// is not queried, which saves one round trip.
        /// </summary>
        public static TempFuelTransactionInfo GetInfo(int transactionID, bool isTempTransactionErrorItem)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "Order Info"));
            }

            return DataPortal.Fetch<TempFuelTransactionInfo>(new Criteria(transactionID, isTempTransactionErrorItem));
        }

        /// <summary>
        /// Runs the nested command through the data portal and returns the list held by the
        /// executed command. A vendor with no rows gives an empty list, not null.
        /// </summary>
        public static List<int> GetAllTransactionID(int vendorID)
        {
            return DataPortal.Execute<GetAllTransactionIDCommand>(new GetAllTransactionIDCommand(vendorID)).TransactionIDList;
        }

        /// <summary>
        /// Fetches a read-only representation of this object
        /// </summary>
        /// <param name="rdr"></param>
        /// <param name="isTempTransactionErrorItem"></param>
        private void Fetch(NullableDataReader rdr, bool isTempTransactionErrorItem)
        {
            // Loads the shared columns first, because the child list query needs the TransactionID
            // they return.
            int transactionID = LoadProperties(rdr);
            if (isTempTransactionErrorItem)
            {
                // Queried only when the caller asked for error items; otherwise the list property
                // keeps its default.
                LoadProperty(TempFuelTransactionErrorsInfoListProperty, TempFuelTransactionErrorsInfoList.GetInfoListByTransactionID(transactionID));
            }
        }

        /// <summary>
        /// Copies the columns common to both full loads and returns TransactionID, so callers need
        /// not read the property back. Every string column uses GetNullableString, while VendorID,
        /// ReasonID, RejectedKey, Guid and the two flags use non-nullable reads.
        /// </summary>
        private int LoadProperties(NullableDataReader dr)
        {
            int transactionID = dr.GetInt32("TransactionID");
            LoadProperty(TransactionIDProperty, transactionID);
            LoadProperty(TransactionNumberProperty, dr.GetNullableString("TransactionNumber"));
            LoadProperty(AssetIDProperty, dr.GetNullableString("AssetID"));
            LoadProperty(FuelNumberProperty, dr.GetNullableString("FuelNumber"));
            LoadProperty(TransactionDateProperty, dr.GetNullableString("TransactionDate"));
            LoadProperty(DisbursementIDProperty, dr.GetNullableString("DisbursementID"));
            LoadProperty(DisbursementDetailProperty, dr.GetNullableString("DisbursementDetail"));
            LoadProperty(QtyProperty, dr.GetNullableString("Qty"));
            LoadProperty(CalculatedUnitCostProperty, dr.GetNullableString("CalculatedUnitCost"));
            LoadProperty(TaxProperty, dr.GetNullableString("Tax"));
            LoadProperty(FuelMarkupIDProperty, dr.GetNullableString("FuelMarkupID"));
            LoadProperty(FuelSiteIDProperty, dr.GetNullableString("FuelSiteID"));
            LoadProperty(FuelPumpIDProperty, dr.GetNullableString("FuelPumpID"));
            LoadProperty(FuelProductIDProperty, dr.GetNullableString("FuelProductID"));
            LoadProperty(FuelTypeProperty, dr.GetNullableString("FuelType"));
            LoadProperty(ApplyMarkupProperty, dr.GetNullableString("ApplyMarkup"));
            LoadProperty(TransactionTypeProperty, dr.GetNullableString("TransactionType"));
            LoadProperty(MeterType1Property, dr.GetNullableString("MeterType1"));
            LoadProperty(MeterReading1Property, dr.GetNullableString("MeterReading1"));
            LoadProperty(MeterType2Property, dr.GetNullableString("MeterType2"));
            LoadProperty(MeterReading2Property, dr.GetNullableString("MeterReading2"));
            LoadProperty(MeterType3Property, dr.GetNullableString("MeterType3"));
            LoadProperty(MeterReading3Property, dr.GetNullableString("MeterReading3"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(OrganizationProperty, dr.GetNullableString("Organization"));
            LoadProperty(GuidProperty, dr.GetGuid("Guid"));
            LoadProperty(IsValidProperty, dr.GetBoolean("IsValid"));
            LoadProperty(IsRejectedProperty, dr.GetBoolean("IsRejected"));
            LoadProperty(ReasonIDProperty, dr.GetInt32("ReasonID"));
            LoadProperty(RejectedKeyProperty, dr.GetInt32("RejectedKey"));
            return transactionID;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Chosen by CSLA when the criteria is a plain int. The nested using blocks dispose the
        /// reader, the command and the connection manager in that order, even when a loader throws.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure,
                                                               "Inventory.TempFuelTransactionGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TransactionID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                            Fetch(dr);
                        else
                        {
                            // A missing row throws instead of leaving an unloaded object, so this
                            // path never hands GetInfo an instance without data.
                            throw new DataPortalException(ExceptionResources.TempFuelTransactionInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same procedure and parameter as the int overload. The only difference is that
        /// the Criteria flag decides whether Fetch also loads the child error list.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure,
                                                               "Inventory.TempFuelTransactionGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TransactionID", criteria.TransactionID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr, criteria.IsTempFuelTransactionError);
                        else
                        {
                            throw new DataPortalException(ExceptionResources.OrderInfoGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Full load used by the int fetch and by the reader constructors: the shared columns, then
        /// always the child error list for the returned ID.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            int transactionID = LoadProperties(dr);
            LoadProperty(TempFuelTransactionErrorsInfoListProperty, TempFuelTransactionErrorsInfoList.GetInfoListByTransactionID(transactionID));
        }

        /// <summary>
        /// Loads the shared columns except ReasonID, plus the twelve meter difference columns and
        /// RejectedRecordsBitsString. It expects the reader's row to supply all of these extra
        /// columns, unlike the plain full load. It does not load the child error list.
        /// </summary>
        private void FetchForProcessError(NullableDataReader dr)
        {
            LoadProperty(TransactionIDProperty, dr.GetInt32("TransactionID"));
            LoadProperty(TransactionNumberProperty, dr.GetNullableString("TransactionNumber"));
            LoadProperty(AssetIDProperty, dr.GetNullableString("AssetID"));
            LoadProperty(FuelNumberProperty, dr.GetNullableString("FuelNumber"));
            LoadProperty(TransactionDateProperty, dr.GetNullableString("TransactionDate"));
            LoadProperty(DisbursementIDProperty, dr.GetNullableString("DisbursementID"));
            LoadProperty(DisbursementDetailProperty, dr.GetNullableString("DisbursementDetail"));
            LoadProperty(QtyProperty, dr.GetNullableString("Qty"));
            LoadProperty(CalculatedUnitCostProperty, dr.GetNullableString("CalculatedUnitCost"));
            LoadProperty(TaxProperty, dr.GetNullableString("Tax"));
            LoadProperty(FuelMarkupIDProperty, dr.GetNullableString("FuelMarkupID"));
            LoadProperty(FuelSiteIDProperty, dr.GetNullableString("FuelSiteID"));
            LoadProperty(FuelPumpIDProperty, dr.GetNullableString("FuelPumpID"));
            LoadProperty(FuelProductIDProperty, dr.GetNullableString("FuelProductID"));
            LoadProperty(FuelTypeProperty, dr.GetNullableString("FuelType"));
            LoadProperty(ApplyMarkupProperty, dr.GetNullableString("ApplyMarkup"));
            LoadProperty(TransactionTypeProperty, dr.GetNullableString("TransactionType"));
            LoadProperty(MeterType1Property, dr.GetNullableString("MeterType1"));
            LoadProperty(MeterReading1Property, dr.GetNullableString("MeterReading1"));
            LoadProperty(MeterType2Property, dr.GetNullableString("MeterType2"));
            LoadProperty(MeterReading2Property, dr.GetNullableString("MeterReading2"));
            LoadProperty(MeterType3Property, dr.GetNullableString("MeterType3"));
            LoadProperty(MeterReading3Property, dr.GetNullableString("MeterReading3"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(OrganizationProperty, dr.GetNullableString("Organization"));
            LoadProperty(GuidProperty, dr.GetGuid("Guid"));
            LoadProperty(IsValidProperty, dr.GetBoolean("IsValid"));
            LoadProperty(IsRejectedProperty, dr.GetBoolean("IsRejected"));
            LoadProperty(RejectedKeyProperty, dr.GetInt32("RejectedKey"));
            LoadProperty(NextMeterReading1DiffProperty, dr.GetNullableInt32("NextMeterReading1Diff"));
            LoadProperty(NextMeterReading2DiffProperty, dr.GetNullableInt32("NextMeterReading2Diff"));
            LoadProperty(NextMeterReading3DiffProperty, dr.GetNullableInt32("NextMeterReading3Diff"));
            LoadProperty(MaxMeterReading1DiffProperty, dr.GetNullableInt32("MaxMeterReading1Diff"));
            LoadProperty(MaxMeterReading2DiffProperty, dr.GetNullableInt32("MaxMeterReading2Diff"));
            LoadProperty(MaxMeterReading3DiffProperty, dr.GetNullableInt32("MaxMeterReading3Diff"));
            LoadProperty(MeterReading1DiffProperty, dr.GetNullableInt32("MeterReading1Diff"));
            LoadProperty(MeterReading2DiffProperty, dr.GetNullableInt32("MeterReading2Diff"));
            LoadProperty(MeterReading3DiffProperty, dr.GetNullableInt32("MeterReading3Diff"));
            LoadProperty(AcquireMeterReading1DiffProperty, dr.GetNullableInt32("AcquireMeterReading1Diff"));
            LoadProperty(AcquireMeterReading2DiffProperty, dr.GetNullableInt32("AcquireMeterReading2Diff"));
            LoadProperty(AcquireMeterReading3DiffProperty, dr.GetNullableInt32("AcquireMeterReading3Diff"));
            LoadProperty(RejectedRecordsBitsStringProperty, dr.GetString("RejectedRecordsBitsString"));
        }

        /// <summary>
        /// Loads only TransactionID, and every other property keeps its default. An instance built
        /// this way is meaningful only for its ID.
        /// </summary>
        private void FetchForThreshold(NullableDataReader dr)
        {
            LoadProperty(TransactionIDProperty, dr.GetInt32("TransactionID"));
        }

        #endregion
        #region commands
        /// <summary>
        /// A CSLA command object. DataPortal.Execute can run it on the server and return the
        /// executed copy, which is why it is serializable and why GetAllTransactionID reads the
        /// list from the returned instance rather than the one it created.
        /// </summary>
        [Serializable()]
        private class GetAllTransactionIDCommand : CommandBase<GetAllTransactionIDCommand>
        {
            private readonly int _vendorID;
            public List<int> TransactionIDList
            {
                get
                {
                    return _transactionIDList;
                }
            }
            /// <summary>
            /// Initialized here so the result is an empty list, not null, when the procedure
            /// returns no rows.
            /// </summary>
            private List<int> _transactionIDList = new List<int>();
            public GetAllTransactionIDCommand(int vendorID)
            {
                _vendorID = vendorID;
            }
            /// <summary>
            /// Runs Inventory.TempFuelTransactionIDGet for the stored vendor and appends each row's
            /// TransactionID in the order the reader yields them. The list is never cleared, so
            /// executing the same instance again appends to the existing entries.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure,
                                                                   "Inventory.TempFuelTransactionIDGet"))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_VendorID", _vendorID));
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            while (dr.Read())
                            {
                                _transactionIDList.Add(dr.GetInt32("TransactionID"));
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Nested Class Criteria
        /// <summary>
        /// Carries the ID and the error-list flag as one object, so the data portal can pick
        /// DataPortal_Fetch(Criteria) by its type. It is serializable so it can cross tiers, and
        /// both fields are set only in the constructor.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _transactionID;
            private readonly bool _isTempFuelTransactionError;
            public int TransactionID
            {
                get
                {
                    return _transactionID;
                }
            }
            public bool IsTempFuelTransactionError
            {
                get
                {
                    return _isTempFuelTransactionError;
                }
            }
            public Criteria(int transactionID, bool IsTempFuelTransactionError)
            {
                _transactionID = transactionID;
                _isTempFuelTransactionError = IsTempFuelTransactionError;
            }
        }
        #endregion 
    }
}

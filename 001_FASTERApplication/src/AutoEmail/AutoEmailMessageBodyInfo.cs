/*
 * Loads one read-only snapshot of asset, document, preventive-maintenance, alert, appointment or
 * acquisition details that is used to fill an automatic e-mail body. Every public factory runs
 * through the CSLA data portal. Most of them build a Criteria object that decides which parameters
 * are sent to the single stored procedure faster.AutoEmailMessageBodyGet, and one sends a bare
 * document ID instead. The first returned row is copied into registered properties by Fetch, and
 * the columns it reads depend on whether an acquisition ID was given. An optional TimeZoneInfo is
 * stored before Fetch runs so that the comma-separated maintenance dates can be shown as local
 * short dates.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Data.SqlClient;
using System.Text;
using Csla.Security;
using FASTER.Application.Common;
using System.Security.Principal;
using Csla.Validation;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace FASTER.Application.AutoEmail
{
    /// <summary>
    /// AutoEmailMessageBodyInfo (read only object).
    /// </summary>
    [Serializable()]
    public class AutoEmailMessageBodyInfo : ReadOnlyBase<AutoEmailMessageBodyInfo>
    {
        #region Business Properties and Methods

        /// <summary>
        /// Registered with an explicit name and a display label. Like every property here, it has
        /// no public setter, and its value comes only from LoadProperty calls in Fetch.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("AssetShopDesc", "Asset Shop Description"));
        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        /// <summary>
        /// This registration takes its name from the lambda instead of a string, and the field is
        /// public rather than private. The getter behaves the same either way.
        /// </summary>
        public static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber);
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
        }

        private static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("License", "License"));
        public string License
        {
            get { return GetProperty(LicenseProperty); }
        }

        private static readonly PropertyInfo<short?> YearProperty = RegisterProperty<short?>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<short?>("Year", "Year"));
        public short? Year
        {
            get { return GetProperty(YearProperty); }
        }

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("Make", "Make"));
        public string Make
        {
            get { return GetProperty(MakeProperty); }
        }

        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("Model", "Model"));
        public string Model
        {
            get { return GetProperty(ModelProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }

        private static readonly PropertyInfo<string> StatusDescProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("StatusDesc", "Status Description"));
        public string StatusDesc
        {
            get { return GetProperty(StatusDescProperty); }
        }

        private static readonly PropertyInfo<DateTime?> PromiseDateProperty = RegisterProperty<DateTime?>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<DateTime?>("PromiseDate", "Promise Date"));
        public DateTime? PromiseDate
        {
            // The stored value stays as it came from the reader. Function.ToLocalTime is applied
            // on every read, so repeated reads convert again from the same stored value.
            get { return Function.ToLocalTime(GetProperty(PromiseDateProperty)); }
        }

        private static readonly PropertyInfo<string> DocumentMaintShopDescProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("DocumentMaintShopDesc", "Document Maint Shop Description"));
        public string DocumentMaintShopDesc
        {
            get { return GetProperty(DocumentMaintShopDescProperty); }
        }

        private static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        public string Email
        {
            get { return GetProperty(EmailProperty); }
        }

        private static readonly PropertyInfo<string> PendingRepairMaintShopDescProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PendingRepairMaintShopDesc", "Pending Repair Maint Shop Description"));
        public string PendingRepairMaintShopDesc
        {
            get { return GetProperty(PendingRepairMaintShopDescProperty); }
        }

        /// <summary>
        /// Fetch fills this from three columns joined with slashes, in the order
        /// GroupDesc/ComponentDesc/ActionDesc. A null part interpolates as empty text, so three
        /// null columns give "//" and not null.
        /// </summary>
        public static readonly PropertyInfo<string> PendingRepairDescProperty = RegisterProperty<string>(c => c.PendingRepairDesc);
        public string PendingRepairDesc
        {
            get { return GetProperty(PendingRepairDescProperty); }
            // The private setter only wraps LoadProperty, so the value can be set only from inside
            // this class.
            private set { LoadProperty(PendingRepairDescProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> EstimatedStartDateProperty = RegisterProperty<DateTime?>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<DateTime?>("EstimatedStartDate", "Estimated Start Date"));
        public DateTime? EstimatedStartDate
        {
            get { return Function.ToLocalTime(GetProperty(EstimatedStartDateProperty)); }
        }

        /// <summary>
        /// Unlike the DateTime properties, the Pm strings are not converted on read. Only the two
        /// Pm date lists are changed, and that happens once at load time through
        /// ConvertToLocalTime.
        /// </summary>
        private static readonly PropertyInfo<string> PmDescProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmDesc", "Pm Description"));
        public string PmDesc
        {
            get
            {
                return GetProperty(PmDescProperty);
            }
        }

        private static readonly PropertyInfo<string> PmDateLengthProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmDateLength", "Pm Date Length"));
        public string PmDateLength
        {
            get
            {
                return GetProperty(PmDateLengthProperty);
            }
        }

        /// <summary>
        /// Holds the output of ConvertToLocalTime: one short date, or several short dates joined by
        /// commas, or null when the column was null or empty.
        /// </summary>
        private static readonly PropertyInfo<string> PmDatePreviousDateProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmDatePreviousDate", "Pm Date Previous Date"));
        public string PmDatePreviousDate
        {
            get
            {
                return GetProperty(PmDatePreviousDateProperty);
            }
        }

        private static readonly PropertyInfo<string> PmDateNextDateProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmDateNextDate", "Pm Date Next Date"));
        public string PmDateNextDate
        {
            get
            {
                return GetProperty(PmDateNextDateProperty);
            }
        }

        /// <summary>
        /// The meter and fuel values are kept exactly as the column text, with no parsing or
        /// conversion.
        /// </summary>
        private static readonly PropertyInfo<string> PmMeterLengthProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmMeterLength", "Pm Meter Length"));
        public string PmMeterLength
        {
            get
            {
                return GetProperty(PmMeterLengthProperty);
            }
        }

        private static readonly PropertyInfo<string> PmMeterPreviousProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmMeterPrevious", "Pm Meter Previous"));
        public string PmMeterPrevious
        {
            get
            {
                return GetProperty(PmMeterPreviousProperty);
            }
        }

        private static readonly PropertyInfo<string> PmMeterNextProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmMeterNext", "Pm Meter Next"));
        public string PmMeterNext
        {
            get
            {
                return GetProperty(PmMeterNextProperty);
            }
        }

        private static readonly PropertyInfo<string> PmFuelLengthProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmFuelLength", "Pm Fuel Length"));
        public string PmFuelLength
        {
            get
            {
                return GetProperty(PmFuelLengthProperty);
            }
        }

        private static readonly PropertyInfo<string> PmFuelPreviousProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmFuelPrevious", "Pm Fuel Previous"));
        public string PmFuelPrevious
        {
            get
            {
                return GetProperty(PmFuelPreviousProperty);
            }
        }

        private static readonly PropertyInfo<string> PmFuelNextProperty = RegisterProperty<string>(typeof(AutoEmailMessageBodyInfo), new PropertyInfo<string>("PmFuelNext", "Pm Fuel Next"));
        public string PmFuelNext
        {
            get
            {
                return GetProperty(PmFuelNextProperty);
            }
        }
        /// <summary>
        /// Set only when the criteria carries a time zone. ConvertToLocalTime uses it if present,
        /// but the DateTime getters call the one-argument Function.ToLocalTime and never read it.
        /// </summary>
        private static readonly PropertyInfo<TimeZoneInfo> TimeZoneProperty = RegisterProperty<TimeZoneInfo>(c => c.TimeZone);
        public TimeZoneInfo TimeZone
        {
            get { return GetProperty(TimeZoneProperty); }
        }
        /// <summary>
        /// Alert fields are filled from whatever alert columns the procedure returns in the
        /// non-acquisition branch. They are not tied to whether an alert ID was sent.
        /// </summary>
        protected static PropertyInfo<string> AlertProperty = RegisterProperty<string>(c => c.Alert);
        public string Alert
        {
            get { return GetProperty(AlertProperty); }
        }

        protected static PropertyInfo<string> AlertCodeDescriptionProperty = RegisterProperty<string>(c => c.AlertCodeDescription);
        public string AlertCodeDescription
        {
            get { return GetProperty(AlertCodeDescriptionProperty); }
        }

        /// <summary>
        /// Stored as read and passed through Function.ToLocalTime on each get, like the other
        /// DateTime? properties.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> FirstOccurrenceDateProperty = RegisterProperty<DateTime?>(c => c.FirstOccurrenceDate);

        public DateTime? FirstOccurrenceDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(FirstOccurrenceDateProperty));
            }

        }
        private static readonly PropertyInfo<DateTime?> LastOccurrenceDateProperty = RegisterProperty<DateTime?>(c => c.LastOccurrenceDate);
        public DateTime? LastOccurrenceDate
        {
            get { return Function.ToLocalTime(GetProperty(LastOccurrenceDateProperty)); }

        }

        /// <summary>
        /// Stays null when the OccurrenceCount column is null, so callers must handle a missing
        /// count.
        /// </summary>
        private static readonly PropertyInfo<int?> OccurrenceCountProperty = RegisterProperty<int?>(c => c.OccurrenceCount);
        public int? OccurrenceCount
        {
            get { return GetProperty(OccurrenceCountProperty); }
        }

        /// <summary>
        /// Appointment fields are read in the non-acquisition branch. They are loaded whether or
        /// not an appointment ID was passed, and the reader supplies their values.
        /// </summary>
        private static readonly PropertyInfo<string> CustomerAppointmentStatusProperty = RegisterProperty<string>(c => c.CustomerAppointmentStatus);
        public string CustomerAppointmentStatus
        {
            get { return GetProperty(CustomerAppointmentStatusProperty); }
        }

        private static readonly PropertyInfo<string> CustomerAppointmentMaintShopDescProperty = RegisterProperty<string>(c => c.CustomerAppointmentMaintShopDesc);
        public string CustomerAppointmentMaintShopDesc
        {
            get { return GetProperty(CustomerAppointmentMaintShopDescProperty); }
        }

        private static readonly PropertyInfo<DateTime?> CustomerAppointmentDateTimeProperty = RegisterProperty<DateTime?>(c => c.CustomerAppointmentDateTime);
        public DateTime? CustomerAppointmentDateTime
        {
            get { return Function.ToLocalTime(GetProperty(CustomerAppointmentDateTimeProperty)); }
        }

        private static readonly PropertyInfo<string> CustomerAppointmentNoteProperty = RegisterProperty<string>(c => c.CustomerAppointmentNote);
        public string CustomerAppointmentNote
        {
            get { return GetProperty(CustomerAppointmentNoteProperty); }
        }

        /// <summary>
        /// The service lists are loaded as plain strings, and no splitting is done here.
        /// </summary>
        private static readonly PropertyInfo<string> ServiceListProperty = RegisterProperty<string>(c => c.ServiceList);
        public string ServiceList
        {
            get { return GetProperty(ServiceListProperty); }
        }

        private static readonly PropertyInfo<string> OtherServiceListProperty = RegisterProperty<string>(c => c.OtherServiceList);
        public string OtherServiceList
        {
            get { return GetProperty(OtherServiceListProperty); }
        }

        /// <summary>
        /// The acquisition properties are set only in the acquisition branch of Fetch. For every
        /// other kind of fetch they keep their default of null.
        /// </summary>
        private static readonly PropertyInfo<string> AcquisitionNumberProperty = RegisterProperty<string>(c => c.AcquisitionNumber);
        public string AcquisitionNumber
        {
            get { return GetProperty(AcquisitionNumberProperty); }
            private set { LoadProperty(AcquisitionNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> AcquisitionStatusProperty = RegisterProperty<string>(c => c.AcquisitionStatus);
        public string AcquisitionStatus
        {
            get { return GetProperty(AcquisitionStatusProperty); }
            private set { LoadProperty(AcquisitionStatusProperty, value); }
        }

        private static readonly PropertyInfo<string> PurchaseTypeProperty = RegisterProperty<string>(c => c.PurchaseType);
        public string PurchaseType
        {
            get { return GetProperty(PurchaseTypeProperty); }
            private set { LoadProperty(PurchaseTypeProperty, value); }
        }

        private static readonly PropertyInfo<string> BidNumberProperty = RegisterProperty<string>(c => c.BidNumber);
        public string BidNumber
        {
            get { return GetProperty(BidNumberProperty); }
            private set { LoadProperty(BidNumberProperty, value); }
        }

        /// <summary>
        /// Read with GetNullableDecimal, so a null quantity stays null instead of becoming zero.
        /// </summary>
        private static readonly PropertyInfo<decimal?> QtyProperty = RegisterProperty<decimal?>(c => c.Qty);
        public decimal? Qty
        {
            get { return GetProperty(QtyProperty); }
            private set { LoadProperty(QtyProperty, value); }
        }

        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
            private set { LoadProperty(PurchaseOrderNumberProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> AssetReceiveDateProperty = RegisterProperty<DateTime?>(c => c.AssetReceiveDate);
        public DateTime? AssetReceiveDate
        {
            get
            {
                // The value is loaded from the column named AssetsReceivedDate, and it is
                // converted on read like the other dates.
                return Function.ToLocalTime(GetProperty(AssetReceiveDateProperty));
            }
            private set { LoadProperty(AssetReceiveDateProperty, value); }
        }

        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(c => c.Comment);
        public string Comment
        {
            get { return GetProperty(CommentProperty); }
            private set { LoadProperty(CommentProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            // This property, like the other acquisition fields, is filled only when the criteria
            // has an AcquisitionID greater than zero.
            private set { LoadProperty(VendorNameProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Being private stops outside callers from constructing the object directly. The data
        /// portal still creates the instance before calling the matching DataPortal_Fetch overload.
        /// </summary>
        private AutoEmailMessageBodyInfo()
        { /* Require use of factory methods */ }

        internal AutoEmailMessageBodyInfo(NullableDataReader dr)
        {
            // The reader must already be on a row. Passing null criteria sends Fetch down the
            // non-acquisition branch with no time zone, so the Pm dates use the one-argument
            // conversion.
            Fetch(dr, null);
        }

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get the object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // This returns true unconditionally, so the permission checks in the GetInfo overloads
            // that call it always pass.
            return true;
        }

        public static AutoEmailMessageBodyInfo GetInfo(int documentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AutoEmailMessageBodyInfo"));

            // An int goes to DataPortal_Fetch(int), which sends only the document ID to the
            // procedure.
            return DataPortal.Fetch<AutoEmailMessageBodyInfo>(documentID);
        }


        #region Asset Info
        public static AutoEmailMessageBodyInfo GetInfo(int assetID, string pm)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AutoEmailMessageBodyInfo"));

            // Only the asset ID and pm are set on the criteria, and every other ID stays zero. The
            // procedure therefore receives @p_AssetID if it is positive, plus @p_Pm.
            return DataPortal.Fetch<AutoEmailMessageBodyInfo>(new Criteria(assetID, pm));
        }

        /// <summary>
        /// Get Asset Information with request info
        /// </summary>
        public static AutoEmailMessageBodyInfo GetInfo(int assetID, string pm, int requestID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AutoEmailMessageBodyInfo"));

            // Adds the request ID. It reaches the procedure as @p_RequestID only when it is
            // greater than zero.
            return DataPortal.Fetch<AutoEmailMessageBodyInfo>(new Criteria(assetID, pm, requestID));
        }

        /// <summary>
        /// Get Asset Information with repair request info
        /// </summary>
        public static AutoEmailMessageBodyInfo GetInfo(int assetID, string pm, int requestID, int repairRequestID, int pendingRepairID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AutoEmailMessageBodyInfo"));

            // Each of the three extra IDs is sent only when it is positive. For example, passing 0
            // for pendingRepairID omits @p_PendingRepairID entirely.
            return DataPortal.Fetch<AutoEmailMessageBodyInfo>(new Criteria(assetID, pm, requestID, repairRequestID, pendingRepairID));
        }

        /// <summary>
        /// Get Asset Information with TimeZoneInfo info
        /// </summary>
        public static AutoEmailMessageBodyInfo GetInfo(int assetID, string pm, TimeZoneInfo timeZoneInfo)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AutoEmailMessageBodyInfo"));

            // The time zone is not sent to the database. It is loaded into TimeZone just before
            // Fetch and then used to format the Pm date lists.
            return DataPortal.Fetch<AutoEmailMessageBodyInfo>(new Criteria(assetID, pm, timeZoneInfo));
        }

        #endregion

        public static AutoEmailMessageBodyInfo GetInfo(int alertID, int assetID)
        {
            // With isAppointment false, the zero appointment ID is ignored and only the alert ID
            // is kept. A positive alert ID makes DataPortal_Fetch send @p_Pm as null together with
            // @p_AlertID.
            return DataPortal.Fetch<AutoEmailMessageBodyInfo>(new Criteria(alertID, assetID, 0, false));
        }

        /// <summary>
        /// AutoEmail Appointment with appointment info
        /// </summary>
        /// <param name="assetID"></param>
        /// <param name="appointmentID"></param>
        public static AutoEmailMessageBodyInfo GetInfoForAppointment(int assetID, int appointmentID)
        {
            // With isAppointment true, the alert ID stays zero. Because AppointmentID is non-zero,
            // DataPortal_Fetch leaves out @p_Pm altogether.
            return DataPortal.Fetch<AutoEmailMessageBodyInfo>(new Criteria(0, assetID, appointmentID, true));
        }

        public static AutoEmailMessageBodyInfo GetInfoForAcquisition(int acquisitionID)
        {
            // Only the acquisition ID is set, so AssetID, AlertID and AppointmentID stay zero. Pm
            // keeps its empty-string default, which means @p_Pm is still sent, as empty text.
            return DataPortal.Fetch<AutoEmailMessageBodyInfo>(new Criteria(acquisitionID));
        }

        /// <summary>
        /// This handles the GetInfo(int documentID) path and passes only the document ID.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailMessageBodyGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(CommandBehavior.SequentialAccess)))
                    {
                        // Only the first row is used. An empty result raises DataPortalException
                        // rather than returning an object with blank properties.
                        if (dr.Read())
                        {
                            Fetch(dr, null);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AutoEmailMessageBodyInfoGet, this);

                    }
                }
            }
        }

        /// <summary>
        /// This handles every Criteria-based factory and builds the parameter list from whichever
        /// criteria fields are set.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailMessageBodyGet"))
                {
                    // Parameters are added only for IDs above zero, so zero or negative IDs are
                    // never sent. The procedure then works with its own handling of the missing
                    // parameters.
                    if (criteria.AssetID > 0)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));

                    if (criteria.AppointmentID > 0)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentID", criteria.AppointmentID));

                    // Get Asset Work Request info if specified
                    if (criteria.RequestID > 0)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RequestID", criteria.RequestID));

                    //Get Asset RepairRequest info if specified
                    if (criteria.RepairRequestID > 0)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRequestID", criteria.RepairRequestID));

                    // For a positive AlertID, @p_Pm is sent explicitly as null alongside
                    // @p_AlertID, and the pm value from the criteria is not used.
                    if (criteria.AlertID > 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", null));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AlertID", criteria.AlertID));
                    }
                    else
                    {
                        // Without an alert, @p_Pm is sent unless an appointment ID is set. So an
                        // appointment fetch sends no @p_Pm, and an acquisition fetch sends an
                        // empty string.
                        if (criteria.AppointmentID == 0)
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", criteria.Pm));
                    }

                    if (criteria.AcquisitionID > 0)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AcquistionID", criteria.AcquisitionID));

                    if (criteria.PendingRepairID > 0)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", criteria.PendingRepairID));

                    // SequentialAccess lets the provider stream columns. With SqlClient, columns
                    // must then be read in increasing ordinal order, so the order of the reads in
                    // Fetch must match the column order the procedure returns.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(CommandBehavior.SequentialAccess)))
                    {
                        if (dr.Read())
                        {
                            // This has to happen before Fetch, because ConvertToLocalTime reads
                            // TimeZone while loading the Pm date lists. If the order were swapped,
                            // the one-argument conversion would always be used.
                            if (criteria.TimeZoneInfo != null)
                                LoadProperty(TimeZoneProperty, criteria.TimeZoneInfo);
                            Fetch(dr, criteria);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AutoEmailMessageBodyInfoGet, this);

                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="AutoEmailMessageBodyInfo" /> object from the database.
        /// </summary>
        private void Fetch(NullableDataReader dr, Criteria criteria)
        {
            // An AcquisitionID greater than zero chooses the acquisition column set. Null
            // criteria, as from the internal constructor, always takes the asset branch.
            if (criteria != null && criteria.AcquisitionID > 0)
            {
                AcquisitionNumber = dr.GetNullableString("AcquisitionNumber");
                AcquisitionStatus = dr.GetNullableString("AcquisitionStatusDesc");
                PurchaseType = dr.GetNullableString("PurchaseTypeDesc");
                BidNumber = dr.GetNullableString("BidNumber");
                Qty = dr.GetNullableDecimal("Qty");
                PurchaseOrderNumber = dr.GetNullableString("PurchaseOrderNumber");
                AssetReceiveDate = dr.GetNullableDateTime("AssetsReceivedDate");
                Comment = dr.GetNullableString("Comment");
                VendorName = dr.GetNullableString("VendorName");
            }
            else
            {
                // The asset branch reads AssetNumber, AssetShopDesc, SerialNumber and License with
                // GetString, while the rest use the nullable readers. The remaining asset, Pm,
                // alert and appointment columns are read in this branch too.
                LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
                LoadProperty(AssetShopDescProperty, dr.GetString("AssetShopDesc"));
                LoadProperty(SerialNumberProperty, dr.GetString("SerialNumber"));
                LoadProperty(LicenseProperty, dr.GetString("License"));
                LoadProperty(StatusDescProperty, dr.GetNullableString("StatusDesc"));
                LoadProperty(PromiseDateProperty, dr.GetNullableDateTime("PromiseDate"));
                LoadProperty(DocumentMaintShopDescProperty, dr.GetNullableString("DocumentMaintShopDesc"));
                LoadProperty(EmailProperty, dr.GetNullableString("Email"));
                LoadProperty(PendingRepairMaintShopDescProperty, dr.GetNullableString("PendingRepairMaintShopDesc"));
                LoadProperty(PendingRepairDescProperty, $"{dr.GetNullableString("GroupDesc")}/{dr.GetNullableString("ComponentDesc")}/{dr.GetNullableString("ActionDesc")}");
                LoadProperty(EstimatedStartDateProperty, dr.GetNullableDateTime("EstimatedStartDate"));
                LoadProperty(PmDescProperty, dr.GetNullableString("PmDesc"));
                LoadProperty(PmDateLengthProperty, dr.GetNullableString("PmDateLength"));
                // Each date list is converted at load time, using the time zone loaded earlier if
                // there is one. See ConvertToLocalTime for how a list is split and joined.
                LoadProperty(PmDatePreviousDateProperty, ConvertToLocalTime(dr.GetNullableString("PmDatePreviousDate")));
                LoadProperty(PmDateNextDateProperty, ConvertToLocalTime(dr.GetNullableString("PmDateNextDate")));
                LoadProperty(PmMeterLengthProperty, dr.GetNullableString("PmMeterLength"));
                LoadProperty(PmMeterPreviousProperty, dr.GetNullableString("PmMeterPrevious"));
                LoadProperty(PmMeterNextProperty, dr.GetNullableString("PmMeterNext"));
                LoadProperty(PmFuelLengthProperty, dr.GetNullableString("PmFuelLength"));
                LoadProperty(PmFuelPreviousProperty, dr.GetNullableString("PmFuelPrevious"));
                LoadProperty(PmFuelNextProperty, dr.GetNullableString("PmFuelNext"));
                LoadProperty(AlertProperty, dr.GetNullableString("Alert"));
                LoadProperty(AlertCodeDescriptionProperty, dr.GetNullableString("AlertCodeDescription"));
                LoadProperty(FirstOccurrenceDateProperty, dr.GetNullableDateTime("FirstOccurrenceDate"));
                LoadProperty(LastOccurrenceDateProperty, dr.GetNullableDateTime("LastOccurrenceDate"));
                LoadProperty(OccurrenceCountProperty, dr.GetNullableInt32("OccurrenceCount"));
                LoadProperty(CustomerAppointmentStatusProperty, dr.GetNullableString("CustomerAppointmentStatus"));
                LoadProperty(CustomerAppointmentMaintShopDescProperty, dr.GetNullableString("CustomerAppointmentMaintShopDesc"));
                LoadProperty(CustomerAppointmentDateTimeProperty, dr.GetNullableDateTime("CustomerAppointmentDateTime"));
                LoadProperty(CustomerAppointmentNoteProperty, dr.GetNullableString("CustomerAppointmentNote"));
                LoadProperty(ServiceListProperty, dr.GetNullableString("ServiceList"));
                LoadProperty(OtherServiceListProperty, dr.GetNullableString("OtherServiceList"));
            }
            // These five columns are read after either branch, so the procedure has to return them
            // for every kind of fetch, including acquisitions.
            LoadProperty(OrganizationDescProperty, dr.GetNullableString("OrganizationDesc"));
            LoadProperty(DepartmentDescProperty, dr.GetNullableString("DepartmentDesc"));
            LoadProperty(YearProperty, dr.GetNullableInt16("Year"));
            LoadProperty(MakeProperty, dr.GetNullableString("Make"));
            LoadProperty(ModelProperty, dr.GetNullableString("Model"));

        }

        /// <summary>
        /// Convert comma separated dates to local short dates
        /// </summary>
        private string ConvertToLocalTime(string pmDateCommaSeperated)
        {
            // A null or empty input returns null, not an empty string.
            if (!string.IsNullOrEmpty(pmDateCommaSeperated))
            {
                int count = 0;
                StringBuilder sbPrevious = new StringBuilder();
                string[] pmDatePreviousArry = pmDateCommaSeperated.Split(',');
                // With more than one comma-separated entry, each entry is parsed by
                // Convert.ToDateTime and converted on its own. An entry that cannot be parsed,
                // such as the empty piece left by a trailing comma, makes Convert.ToDateTime throw
                // a FormatException, which stops the fetch.
                if (pmDatePreviousArry.Length > 1)
                {
                    for (; count < pmDatePreviousArry.Length; count++)
                    {
                        // When TimeZone is set, the two-argument conversion is used for each
                        // entry, and otherwise the one-argument form. Only the date part is kept,
                        // formatted with the culture's short-date pattern "d".
                        if (ReadProperty(TimeZoneProperty) != null)
                            sbPrevious.Append(string.Format("{0},", Function.ToLocalTime(Convert.ToDateTime(pmDatePreviousArry[count]), ReadProperty(TimeZoneProperty)).Date.ToString("d")));
                        else
                            sbPrevious.Append(string.Format("{0},", Function.ToLocalTime(Convert.ToDateTime(pmDatePreviousArry[count])).Date.ToString("d")));
                    }
                    // Each entry was appended with a trailing comma, and this removes the last
                    // one. For example, three entries build "a,b,c," and the result is "a,b,c".
                    sbPrevious.Remove(sbPrevious.Length - 1, 1);
                }
                else
                {
                    // A single entry skips the loop and the comma handling and is converted
                    // straight away with the same time-zone choice.
                    if (ReadProperty(TimeZoneProperty) != null)
                        sbPrevious.Append(Function.ToLocalTime(Convert.ToDateTime(pmDateCommaSeperated), ReadProperty(TimeZoneProperty)).Date.ToString("d"));
                    else
                        sbPrevious.Append(Function.ToLocalTime(Convert.ToDateTime(pmDateCommaSeperated)).Date.ToString("d"));
                }
                return sbPrevious.ToString();
            }
            return null;

        }


        #endregion

        #region Nested Class

        /// <summary>
        /// Carries the lookup keys for one fetch. Its fields are set once in a constructor, and any
        /// ID that is not given stays zero, which DataPortal_Fetch takes to mean "do not send". It
        /// is marked serializable so it can be passed through the data portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            private readonly string _pm = string.Empty;
            public string Pm
            {
                get { return _pm; }
            }

            private readonly TimeZoneInfo _timeZoneInfo;
            public TimeZoneInfo TimeZoneInfo
            {
                get { return _timeZoneInfo; }
            }

            private readonly int _requestID;
            public int RequestID
            {
                get { return _requestID; }
            }

            private readonly int _repairRequestID;
            public int RepairRequestID
            {
                get { return _repairRequestID; }
            }

            private readonly int _alertID;
            public int AlertID
            {
                get { return _alertID; }
            }

            private readonly int _pendingRepairID;
            public int PendingRepairID
            {
                get { return _pendingRepairID; }
            }

            private readonly int _appointmentID;
            public int AppointmentID
            {
                get { return _appointmentID; }
            }

            private readonly int _acquisitionID;
            public int AcquisitionID { get { return _acquisitionID; } }

            /// <summary>
            /// The flag decides which of the two IDs is kept: appointmentID when true, alertID when
            /// false. The other stays zero, so one criteria never carries both.
            /// </summary>
            public Criteria(int alertID, int assetID, int appointmentID, bool isAppointment)
            {
                _assetID = assetID;

                if (isAppointment)
                    _appointmentID = appointmentID;
                else
                    _alertID = alertID;
            }

            /// <summary>
            /// Sets only the asset and pm. A null pm is stored as null, which replaces the empty
            /// default.
            /// </summary>
            public Criteria(int assetID, string pm)
            {
                _assetID = assetID;
                _pm = pm;

            }

            /// <summary>
            /// The time zone is kept only for formatting dates on this side and is never sent as a
            /// parameter.
            /// </summary>
            public Criteria(int assetID, string pm, TimeZoneInfo timeZoneInfo)
            {
                _assetID = assetID;
                _pm = pm;
                _timeZoneInfo = timeZoneInfo;
            }

            public Criteria(int assetID, string pm, int requestID)
            {
                _assetID = assetID;
                _pm = pm;
                _requestID = requestID;
            }

            /// <summary>
            /// Used for the repair-request lookup. Each of the extra IDs still has to be positive
            /// to be sent.
            /// </summary>
            public Criteria(int assetID, string pm, int requestID, int repairRequestID, int pendingRepairID)
            {
                _assetID = assetID;
                _pm = pm;
                _requestID = requestID;
                _repairRequestID = repairRequestID;
                _pendingRepairID = pendingRepairID;
            }

            public Criteria(int acquisitionID)
            {
                // Sets only the acquisition ID, which by itself selects the acquisition branch in
                // Fetch.
                _acquisitionID = acquisitionID;
            }
        }

        #endregion
    }
}

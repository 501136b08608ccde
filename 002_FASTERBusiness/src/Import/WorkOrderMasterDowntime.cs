/*
 * Checks one imported downtime row against its work order and the work order status lookup, then
 * creates one WorkOrderDowntime record. The caller must set WorkOrderInfo and
 * TLWorkOrderStatusInfoList before saving, because DataPortal_Insert reads both directly. The
 * class adds no business rules, so every check happens inside the insert. The first failed check
 * throws a DataPortalException with a formatted import message, and nothing is written.
 */
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.TableLookup;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Maintenance;
using System;
using System.Linq;


namespace FASTER.Business.Import
{
    [Serializable]
    public class WorkOrderMasterDowntime : Csla.BusinessBase<WorkOrderMasterDowntime>
    {
        private static readonly Csla.PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        private static readonly Csla.PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);
        public DateTime StartDateTime
        {
            get { return GetProperty(StartDateTimeProperty); }
            set { SetProperty(StartDateTimeProperty, value); }
        }

        private static readonly Csla.PropertyInfo<DateTime?> EndDateTimeProperty = RegisterProperty<DateTime?>(c => c.EndDateTime);
        public DateTime? EndDateTime
        {
            get { return GetProperty(EndDateTimeProperty); }
            set { SetProperty(EndDateTimeProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        private static readonly Csla.PropertyInfo<WorkOrderInfo> WorkOrderInfoProperty = RegisterProperty<WorkOrderInfo>(c => c.WorkOrderInfo);
        public WorkOrderInfo WorkOrderInfo
        {
            get { return GetProperty(WorkOrderInfoProperty); }
            set { SetProperty(WorkOrderInfoProperty, value); }
        }

        private static readonly Csla.PropertyInfo<AssetInfo> AssetInfoProperty = RegisterProperty<AssetInfo>(c => c.AssetInfo);
        public AssetInfo AssetInfo
        {
            get { return GetProperty(AssetInfoProperty); }
            set { SetProperty(AssetInfoProperty, value); }
        }

        private static readonly Csla.PropertyInfo<TLWorkOrderStatusInfoList> TLWorkOrderStatusInfoListProperty = RegisterProperty<TLWorkOrderStatusInfoList>(c => c.TLWorkOrderStatusInfoList);
        public TLWorkOrderStatusInfoList TLWorkOrderStatusInfoList
        {
            get { return GetProperty(TLWorkOrderStatusInfoListProperty); }
            set { SetProperty(TLWorkOrderStatusInfoListProperty, value); }
        }

        /// <summary>
        /// DataPortal.Create returns a new instance, so a later Save runs DataPortal_Insert.
        /// </summary>
        public static WorkOrderMasterDowntime NewWorkOrderImport()
        {
            return Csla.DataPortal.Create<WorkOrderMasterDowntime>();
        }

        /// <summary>
        /// The downtime save runs inside a TransactionScope, so an exception after
        /// WorkOrderDowntime.Save rolls the write back.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                // An obsolete work order rejects the row before the status is even looked at.
                if (this.WorkOrderInfo.IsObsolete)
                    throw new Csla.DataPortalException(string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.WorkOrderColumnName), this);

                // Status must be exactly one character. An empty status fails here, and a value
                // such as "AB" fails the length check below.
                if (string.IsNullOrEmpty(this.Status))
                    throw new Csla.DataPortalException(string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.WorkOrderStatusColumnName), this);

                if (!string.IsNullOrEmpty(this.Status) && this.Status.Length > 1)
                    throw new Csla.DataPortalException(string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.WorkOrderStatusColumnName), this);
                // Matching ignores case, so a status of "w" finds a lookup entry "W". If several
                // entries match, the first one in list order is used.
                var statusInfo = this.TLWorkOrderStatusInfoList.FirstOrDefault(x => x.Status.Equals(this.Status, StringComparison.OrdinalIgnoreCase));

                if (statusInfo != null)
                {
                    if (statusInfo.IsObsolete)
                        throw new Csla.DataPortalException(string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.WorkOrderStatusColumnName), this);

                    // Start equal to the work order's in-date is allowed, and only an earlier time
                    // is rejected. For example, with an in-date of 08:00, a start of 07:59 fails
                    // and 08:00 passes.
                    if (this.StartDateTime < this.WorkOrderInfo.InDate)
                        throw new Csla.DataPortalException(string.Format(ImportStringResources.ShouldBeGreaterThanMessage, ImportStringResources.StartDateTimeColumnName, ImportStringResources.WorkOrderInDateColumnName + " " + this.WorkOrderInfo.InDate), this);
                    // A null EndDateTime skips both end checks, so an open downtime is accepted.
                    // An end equal to the start passes, and only an earlier end fails.
                    if (this.EndDateTime != null && this.EndDateTime < this.WorkOrderInfo.InDate)
                        throw new Csla.DataPortalException(string.Format(ImportStringResources.ShouldBeGreaterThanMessage, ImportStringResources.EndDateTimeColumnName, ImportStringResources.WorkOrderInDateColumnName + " " + this.WorkOrderInfo.InDate), this);
                    if (this.EndDateTime != null && this.EndDateTime < this.StartDateTime)
                        throw new Csla.DataPortalException(string.Format(ImportStringResources.ShouldBeGreaterThanEqualMessage, ImportStringResources.EndDateTimeColumnName, ImportStringResources.StartDateTimeColumnName), this);

                    var workOrderDowntimeInfo = WorkOrderDowntime.NewWorkOrderDowntime();
                    workOrderDowntimeInfo.DocumentID = this.DocumentID;
                    workOrderDowntimeInfo.WorkOrderStatusID = statusInfo.WorkOrderStatusID;
                    workOrderDowntimeInfo.StartDateTime = this.StartDateTime;
                    workOrderDowntimeInfo.EndDateTime = this.EndDateTime;
                    // A record counts as downtime only when the status is a downtime status and
                    // the work order does not disable downtime. For example, status IsDowntime
                    // true with IsDisableDowntime true gives false.
                    workOrderDowntimeInfo.IsDowntime =
                        (!this.WorkOrderInfo.IsDisableDowntime && statusInfo.IsDowntime);
                    workOrderDowntimeInfo.Save();

                }
                else
                    throw new Csla.DataPortalException(string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.WorkOrderStatusColumnName), this);
            }
            catch (Exception ex)
            {
                // Validation exceptions are rethrown without logging, so the error reaches the
                // caller. Every other exception is logged and rethrown so the transaction scope
                // rolls back.
                if (!(ex is Csla.Rules.ValidationException))
                {
                    Logger.Error(ex);
                    throw;
                }
                throw;
            }
        }
    }
}

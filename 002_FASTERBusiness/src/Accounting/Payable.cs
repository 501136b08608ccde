/*
 * Represents a payable record and the insert path that links invoices and sublets to it. A fetch
 * loads only the ID, the creating user and the creation date, then computes a checksum over the
 * loaded fields. An insert creates the row for the current user and reads back the new ID. It then
 * recomputes the checksum and calls MarkInvoicesAsPaidOrUnpaid with the three input collections.
 * That method is also public and static, so callers can stamp or clear payable IDs on invoices and
 * sublets without a Payable instance.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Linq;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;

namespace FASTER.Business.Accounting
{
    [Serializable]
    public class Payable : BusinessBase<Payable>
    {
        #region Business Methods

        #region Business Methods and Business Properties

        private static readonly PropertyInfo<int>
                PayableIDProperty
                = RegisterProperty<int>(c => c.PayableID);
        public int PayableID
        {
            get { return GetProperty<int>(PayableIDProperty); }
        }

        private static readonly PropertyInfo<int>
                CreatedUserIDProperty
                = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime>
                CreatedDateProperty
                = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// These three collections are inputs used only by DataPortal_Insert; Fetch never loads
        /// them. Their setters use LoadProperty, so assigning them neither runs rules nor marks the
        /// object dirty.
        /// </summary>
        private static readonly PropertyInfo<List<string>>
            RecordTypeProperty
            = RegisterProperty<List<string>>(c => c.RecordType);
        public List<string> RecordType
        {
            get { return GetProperty<List<string>>(RecordTypeProperty); }
            set { LoadProperty<List<string>>(RecordTypeProperty, value); }
        }

        private static readonly PropertyInfo<Dictionary<int, string>>
            InvoiceNumberDictonaryProperty
            = RegisterProperty<Dictionary<int, string>>(c => c.InvoiceNumberDictonary);
        public Dictionary<int, string> InvoiceNumberDictonary
        {
            get { return GetProperty<Dictionary<int, string>>(InvoiceNumberDictonaryProperty); }
            set { LoadProperty<Dictionary<int, string>>(InvoiceNumberDictonaryProperty, value); }
        }

        private static readonly PropertyInfo<List<string>>
            PaymentMethodListProperty
            = RegisterProperty<List<string>>(c => c.PaymentMethodList);
        public List<string> PaymentMethodList
        {
            get { return GetProperty<List<string>>(PaymentMethodListProperty); }
            set { LoadProperty<List<string>>(PaymentMethodListProperty, value); }
        }

        /// <summary>
        /// The checksum is recomputed from the field manager after each fetch and insert. The
        /// NotUndoable attribute sits on the static PropertyInfo field.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32>
                Crc32Property
                = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty<UInt32>(Crc32Property); }
        }

        #endregion

        private Payable()
        { /* require use of factory method */ }

        /// <summary>
        /// Lets other code in the assembly build a Payable straight from an open reader row.
        /// MarkOld comes first, so the object counts as existing and Save will not route it to
        /// DataPortal_Insert.
        /// </summary>
        internal Payable(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        public static bool CanAddObject()
        {
            bool result = true;
            return result;
        }

        public static bool CanGetObject()
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Unlike Get, this skips the permission check and calls the data portal directly.
        /// </summary>
        public static Payable NewPayable()
        {
            return DataPortal.Create<Payable>();
        }

        public static Payable Get(int payableID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Payable"));

            return DataPortal.Fetch<Payable>(payableID);
        }

        public Payable Save()
        {
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Payable"));
            return base.Save();
        } 

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.PayableGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PayableID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An empty result raises DataPortalException, and only the first row is
                        // used.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PayableGet,
                                                          this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(PayableIDProperty, dr.GetInt32("PayableID"));
            LoadProperty<int>(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty<DateTime>(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            // The checksum is taken last, after the other fields are loaded, so it covers the
            // values just read.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.PayableInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PayableID", System.Data.DbType.Int32));
                    // The creating user comes from Function.GetCurrentUserID at insert time, not
                    // from CreatedUserIDProperty.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", Function.GetCurrentUserID()));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PayableNew, this);
                    LoadProperty<int>(PayableIDProperty, (int)cmd.Parameters["@p_PayableID"].Value);
                    LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));

                    // This runs after the new ID is loaded, so every matched invoice and sublet
                    // gets that ID. It runs inside the same transactional method as the insert.
                    MarkInvoicesAsPaidOrUnpaid(ReadProperty<Dictionary<int, string>>(InvoiceNumberDictonaryProperty), ReadProperty<int>(PayableIDProperty),
                                               ReadProperty<List<string>>(RecordTypeProperty), ReadProperty<List<string>>(PaymentMethodListProperty));
                }
            }
        }

        /// <summary>
        /// When payableID is null, matched invoices are set to Closed and their payable link is
        /// cleared. When it has a value, they become ClosedPaid and point at that payable. Sublets
        /// get only the payable ID.
        /// </summary>
        public static void MarkInvoicesAsPaidOrUnpaid(Dictionary<int, string> invoiceNumberDictonary, int? payableID, List<string> recordTypes, List<string> paymentMethodList)
        {
            int[] invoiceIDs = new int[invoiceNumberDictonary.Keys.Count];
            string[] invoiceNumbers = new string[invoiceNumberDictonary.Values.Count];

            Business.Part.InvoiceList invoiceList = Business.Part.InvoiceList.NewInvoiceList();
            Business.Maintenance.SubletList subletList = Business.Maintenance.SubletList.NewSubletList();

            // A Dictionary's Keys and Values enumerate in the same order, so invoiceIDs[i] and
            // invoiceNumbers[i] come from the same entry. recordTypes and paymentMethodList are
            // indexed by that same position. They must line up with the dictionary's enumeration
            // order and hold at least Count items, or indexing throws ArgumentOutOfRangeException.
            invoiceNumberDictonary.Keys.CopyTo(invoiceIDs, 0);
            invoiceNumberDictonary.Values.CopyTo(invoiceNumbers, 0);

            for (int index = 0; index < invoiceNumberDictonary.Count; index++)
            {
                // For example, with {5: "A100"}, recordTypes ["R"] and paymentMethodList ["M"],
                // the loop makes one pass. That pass queries invoices with GetInvoiceList(5,
                // "A100", "R", "M") and sublets with the same four arguments.
                foreach (Part.Invoice parInvoice in Part.InvoiceList.GetInvoiceList(invoiceIDs[index], invoiceNumbers[index], recordTypes[index], paymentMethodList[index]))
                {
                    parInvoice.OrderReceiveStatusID = !payableID.HasValue ? (int)OrderReceiveStatus.Closed : (int)OrderReceiveStatus.ClosedPaid;
                    parInvoice.PayableID = payableID;
                    // If the same invoice is returned for several dictionary entries, only the
                    // first instance goes into the list. The later instances are updated but never
                    // saved.
                    if (!invoiceList.Any(i => i.InvoiceID == parInvoice.InvoiceID))
                    {
                        invoiceList.Add(parInvoice);
                    }
                }

                foreach (Maintenance.Sublet subInvoice in Maintenance.SubletList.GetSubletList(invoiceIDs[index], invoiceNumbers[index], recordTypes[index], paymentMethodList[index]))
                {
                    subInvoice.PayableID = payableID;
                    // Sublets are added without a duplicate check, so a sublet returned for
                    // several entries appears more than once in the saved list.
                    subletList.Add(subInvoice);
                }
            }

            // Nothing is written until the loop finishes. Then all invoices are saved, followed by
            // all sublets.
            invoiceList.Save();
            subletList.Save();
        } 

        #endregion

        #endregion
    }
}

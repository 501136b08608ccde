/*
 * Loads a read-only list of sublets for a document, a repair or both, and answers whether any of
 * those sublets still lacks a return date or an invoice number. GetInfoList sends a Criteria
 * object through the CSLA data portal to DataPortal_Fetch. That method runs Maint.SubletGet and
 * builds one SubletInfo per row through its internal row constructor.
 * SubletWithoutReturnTransactionExist runs a private command through the data portal, and that
 * command calls GetInfoList itself and scans the items.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using Common = FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class SubletInfoList : ReadOnlyListBase<SubletInfoList, SubletInfo>
    {
        #region Criteria
        /// <summary>
        /// Carries both optional filters across the data portal as one object. Either may be null,
        /// and both are sent to the procedure as given.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int? _documentID;
            private readonly int? _repairID;

            public int? DocumentID
            {
                get { return _documentID; }
            }

            public int? RepairID
            {
                get { return _repairID; }
            }
            public Criteria(int? documentID, int? repairID)
            {
                _documentID = documentID;
                _repairID = repairID;
            }
        }
        #endregion

        #region Could Get Object
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(Criteria criteria)
        {
            // List change events are paused and the read-only flag is lifted so that Add can be
            // called for each row. Both are restored once the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria.RepairID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each Read advances to the next row, and the SubletInfo constructor
                        // copies that row; an empty result leaves the list empty instead of
                        // throwing.
                        while (rdr.Read())
                        {
                            var obj = new SubletInfo(rdr);
                            Add(obj);
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// The parameter order is documentID then repairID, the reverse of
        /// SubletWithoutReturnTransactionExist.
        /// </summary>
        public static SubletInfoList GetInfoList(int? documentID, int? repairID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "SubletInfoList"));
            return DataPortal.Fetch<SubletInfoList>(new Criteria(documentID, repairID));
        }

        private SubletInfoList()
        { /* require use of factory method */
        }

        /// <summary>
        /// Takes repairID first. DataPortal.Execute returns the executed command, whose Exist is
        /// read here; the result is false when both IDs are null.
        /// </summary>
        public static bool SubletWithoutReturnTransactionExist(int? repairID, int? documentID)
        {
            return DataPortal.Execute(new SubletWithoutReturnTransactionExistCommand(repairID, documentID)).Exist;
        }
        #endregion

        #region Child Command Object

        [Serializable()]
        private class SubletWithoutReturnTransactionExistCommand : CommandBase<SubletWithoutReturnTransactionExistCommand>
        {
            private readonly int? _repairID;
            private readonly int? _documentID;

            private bool _exist;

            public bool Exist
            {
                get
                {
                    return _exist;
                }
            }

            public SubletWithoutReturnTransactionExistCommand(int? repairID, int? documentID)
            {
                _exist = false;
                _repairID = repairID;
                _documentID = documentID;
            }

            /// <summary>
            /// Leaves _exist false when both IDs are null, because no query is run. A sublet counts
            /// when ReturnDate is null (its ToString gives an empty string) or InvoiceNumber is
            /// null, empty or whitespace, and the first match sets _exist and returns. Example:
            /// with two sublets, the second having InvoiceNumber "  ", Exist becomes true on the
            /// second item.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                SubletInfoList subletInfo = null;
                if (_documentID != null || _repairID != null)
                {
                    subletInfo = GetInfoList(_documentID, _repairID);
                    if(subletInfo != null)
                    {
                        if(_documentID != null)
                        {
                            foreach (var sublet in subletInfo)
                            {
                                if (string.IsNullOrWhiteSpace(sublet.ReturnDate.ToString()) || string.IsNullOrWhiteSpace(sublet.InvoiceNumber))
                                {
                                    _exist = true;
                                    return;
                                }
                            }
                        }

                        // Reached only when _documentID is null or no item matched above, and
                        // applies the same test to the same list.
                        if (_repairID != null)
                        {
                            foreach (var sublet in subletInfo)
                            {
                                if (string.IsNullOrWhiteSpace(sublet.ReturnDate.ToString()) || string.IsNullOrWhiteSpace(sublet.InvoiceNumber))
                                {
                                    _exist = true;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}

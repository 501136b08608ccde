/*
 * Records the start of a fuel import as a background task item. RunTask creates a new
 * AsyncFuelImport and fills it from the task's FileName and Organization and from the counts and
 * flags in Args. It saves the object, which inserts the row, and only then calls the base RunTask.
 * AsyncImportTransactionArgs is a plain holder for those values, and the constructor creates one
 * so Args is never null on a new task.
 */
using System;
using FASTER.Application.Common;
using FASTER.Application.Utility;
using FASTER.Business.Fuel;
using FASTER.Application;

namespace FASTER.Business.Fuel
{
    [Serializable]
    public class AsyncImportTransaction : AsyncTaskItem<AsyncImportTransactionArgs>
    {
        #region Declaration

        private string _fileName = string.Empty;
        /// <summary>
        /// The default empty string reaches the insert as null.
        /// </summary>
        private string _organization = string.Empty;

        #endregion

        #region Properties

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        public string Organization
        {
            get
            {
                return _organization;
            }
            set
            {
                _organization = value;
            }
        }

        #endregion

        #region Constructor

        public AsyncImportTransaction()
        {
            // Args starts as a fresh holder with every number at 0 and IsManualImport false.
            Args = new AsyncImportTransactionArgs();
        }

        #endregion

        #region Methods

        public override void RunTask()
        {
            AsyncFuelImport oAsyncFuelImport = AsyncFuelImport.NewAsyncFuelImport();
            oAsyncFuelImport.FileName = FileName;
            oAsyncFuelImport.TotalRecord = Args.TotalRecord;
            oAsyncFuelImport.VendorID = Args.VendorID;
            oAsyncFuelImport.Organization = Organization;
            // Args.VendorFuelSiteID is a plain int. An unset value of 0 therefore becomes 0 here,
            // and the insert turns it into null.
            oAsyncFuelImport.VendorFuelSiteID = Args.VendorFuelSiteID;
            oAsyncFuelImport.IsManualImport = Args.IsManualImport;
            // Save performs the insert. If it throws, base.RunTask is not reached. The returned
            // object, which holds the new ID, is not kept.
            oAsyncFuelImport.Save();

            base.RunTask();
        }

        #endregion

    }

    /// <summary>
    /// Fields keep the type defaults until they are set.
    /// </summary>
    public class AsyncImportTransactionArgs
    {
        #region Declaration

        private int _totalRecord;
        private int _vendorID;
        private int _vendorFuelSiteID;
        private bool _isManualImport;

        #endregion

        #region Properties

        public int TotalRecord
        {
            get
            {
                return _totalRecord;
            }
            set
            {
                _totalRecord = value;
            }
        }

        public int VendorID
        {
            get
            {
                return _vendorID;
            }
            set
            {
                _vendorID = value;
            }
        }

        public int VendorFuelSiteID
        {
            get
            {
                return _vendorFuelSiteID;
            }
            set
            {
                _vendorFuelSiteID = value;
            }
        }

        public bool IsManualImport
        {
            get
            {
                return _isManualImport;
            }
            set
            {
                _isManualImport = value;
            }
        }

        #endregion

    }
}

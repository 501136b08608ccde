using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOAdjustmentDocumentInfoList : ReadOnlyListBase<IXLATOAdjustmentDocumentInfoList, IXLATOAdjustmentDocumentInfo>
    {
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Constructor & Initialization

        /// <summary>
        /// Private (required) default constructor
        /// Hidden default constructor prevents inappropriate instantiation
        /// Assumes that the Authorization Rules have already been checked
        /// </summary>
        IXLATOAdjustmentDocumentInfoList()
        {
            /* empty constructor to prevent inappropriate instantiation */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Fetches the List of Records for IXLATOAdjustmentDocumentInfo
        /// </summary>
        /// <returns>List</returns>
        public static IXLATOAdjustmentDocumentInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAdjustmentDocumentInfoList"));

            return DataPortal.Fetch<IXLATOAdjustmentDocumentInfoList>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Retrieves records and inserts them into the IXLATOAdjustmentDocumentInfoList object.
        /// </summary>
        /// <returns>List</returns>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAdjustmentDocumentGet"))
                {
                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var info = new IXLATOAdjustmentDocumentInfo(dr);
                            Add(info);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}

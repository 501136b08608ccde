using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only list of e-mail templates, cached through DataPortalCache.
    /// </summary>
    [Serializable()]
    public class IXLATOAutoEmailTemplateInfoList : ReadOnlyListBase<IXLATOAutoEmailTemplateInfoList, IXLATOAutoEmailTemplateInfo>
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
        IXLATOAutoEmailTemplateInfoList()
        {
            /* empty constructor to prevent inappropriate instantiation */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Fetches the List of Records for IXLATOAutoEmailTemplateInfo
        /// </summary>
        /// <returns>List</returns>
        public static IXLATOAutoEmailTemplateInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAutoEmailTemplateInfoList"));

            // Served through DataPortalCache, so templates added later may not show until that
            // cache is refreshed.
            return DataPortalCache.DataPortalFetch<IXLATOAutoEmailTemplateInfoList>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Retrieves records and inserts them into the IXLATOAutoEmailTemplateInfoList object.
        /// </summary>
        /// <returns>List</returns>
        private void DataPortal_Fetch()
        {
            // Unlocks the list for loading with change events off.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAutoEmailTemplateGet"))
                {
                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var info = new IXLATOAutoEmailTemplateInfo(dr);
                            Add(info);
                        }
                    }
                }
            }
            // Relocks the list and restores change events once all rows are added.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}

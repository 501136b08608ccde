using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only list of all e-mail template fields, read fresh on each call rather than through
    /// the cache.
    /// </summary>
    [Serializable()]
    public class IXLATOAutoEmailTemplateFieldInfoList : ReadOnlyListBase<IXLATOAutoEmailTemplateFieldInfoList, IXLATOAutoEmailTemplateFieldInfo>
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
        IXLATOAutoEmailTemplateFieldInfoList()
        {
            /* empty constructor to prevent inappropriate instantiation */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Fetches the List of Records for IXLATOAutoEmailTemplateFieldInfo
        /// </summary>
        /// <returns>List</returns>
        public static IXLATOAutoEmailTemplateFieldInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAutoEmailTemplateFieldInfoList"));

            return DataPortal.Fetch<IXLATOAutoEmailTemplateFieldInfoList>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Retrieves records and inserts them into the IXLATOAutoEmailTemplateFieldInfoList object.
        /// </summary>
        /// <returns>List</returns>
        private void DataPortal_Fetch()
        {
            // Mutes change events and unlocks the list so Add is allowed while loading.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Called with no id parameter, so the procedure returns every field.
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAutoEmailTemplateFieldGet"))
                {
                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var info = new IXLATOAutoEmailTemplateFieldInfo(dr);
                            Add(info);
                        }
                    }
                }
            }
            // Relocks the list and restores change events only after a clean read.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}

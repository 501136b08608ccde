using System;
using System.Collections.Generic;
using System.Data;
using Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.Application.AutoEmail
{
    /// <summary>
    /// List of AutoEmailTemplateBodyInfo
    /// </summary>
    [Serializable]
    public class AutoEmailTemplateBodyInfoList : ReadOnlyListBase<AutoEmailTemplateBodyInfoList, AutoEmailTemplateBodyInfo>
    {

        #region Constructor

        /// <summary>
        /// Constructor of AutoEmailTemplateBodyInfoList
        /// </summary>
        private AutoEmailTemplateBodyInfoList() { }

        #endregion

        #region Business Methods

        /// <summary>
        /// Returns a bool indicating whether you can retrieve a new 
        /// AutoEmailTemplateBodyInfoList object.
        /// <returns>true if you can retrieve otherwise false</returns>
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException in GetInfoList is never thrown while this
            // stays as it is.
            return true;
        }

        /// <summary>
        /// Returns a read-only  AutoEmailTemplateBodyInfoList object.
        /// <returns>AutoEmailTemplateBodyInfoList object</returns>
        /// </summary>
        public static AutoEmailTemplateBodyInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "AutoEmailTemplateBodyInfoList"));
            // No criteria are passed, so this routes to the parameterless DataPortal_Fetch and
            // returns every template body.
            return DataPortal.Fetch<AutoEmailTemplateBodyInfoList>();
        }

        /// <summary>
        /// Serializes reader data to AutoEmailTemplateBodyInfoList
        /// </summary>
        void DataPortal_Fetch()
        {
            // Change events and the read-only lock are switched off so the list can be filled
            // without raising an event for each Add.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // No parameters are added, so the procedure is called with all of its filters left
                // at their defaults.
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailTemplateBodyGet"))
                {
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row goes through the internal reader constructor, so rows are
                            // not looked up one by one.
                            Add(new AutoEmailTemplateBodyInfo(dr));
                        }
                    }
                }
            }
            // Restored in reverse order after loading. An exception while reading skips these two
            // lines.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}

/*
 * Represents one import configuration delimiter row as a read-only CSLA object with an ID and a
 * description. GetInfo fetches one row by ID through the data portal, whose DataPortal_Fetch runs
 * the stored procedure and hands the row to Fetch. The list class builds items from its own reader
 * through the internal constructor instead. Fetching a single item carries no permission check,
 * because CanGetObject returns true.
 */
using System;
using System.Text;
using Csla;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using Csla.Validation;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla.Serialization;


namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOImportConfigurationDelimeterInfo: ReadOnlyBase<IXLATOImportConfigurationDelimeterInfo>
    {
        #region Business Properties/Methods

        /// <summary>
        /// Statically registered so CSLA stores the value; the getter uses GetProperty, which
        /// applies read authorization.
        /// </summary>
        private static PropertyInfo<int> DelimeterIDProperty = RegisterProperty<int>(typeof(IXLATOImportConfigurationDelimeterInfo), new PropertyInfo<int>("DelimeterID", "Delimeter ID"));
        public int DelimeterID
        {
            get { return GetProperty(DelimeterIDProperty); }
        }

        /// <summary>
        /// Loaded by Fetch from the DelimeterDesc column.
        /// </summary>
        private static PropertyInfo<string> DelimeterDescProperty = RegisterProperty<string>(typeof(IXLATOImportConfigurationDelimeterInfo), new PropertyInfo<string>("DelimeterDesc", "Delimeter Desc"));
        public string DelimeterDesc
        {
            get { return GetProperty(DelimeterDescProperty); }
        }

        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(IXLATOImportConfigurationDelimeterInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Exposes the ID as the identity value CSLA uses for this object; ReadProperty skips the
        /// authorization check.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(DelimeterIDProperty);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Private so that instances come only from GetInfo, the list, or the data portal.
        /// </summary>
        private IXLATOImportConfigurationDelimeterInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Builds a IXLATOImportConfigurationDelimeterInfo object from a DataReader.
        /// </summary>
        internal IXLATOImportConfigurationDelimeterInfo(NullableDataReader dr)
        {
            // The caller must have already moved dr onto a row; Fetch reads the current row only.
            Fetch(dr);
        }

        public static bool CanGetObject()
        {           
            return true;
        }

        /// <summary>
        /// Unlike the list's GetInfoList, this path does not require the import permission.
        /// </summary>
        public static IXLATOImportConfigurationDelimeterInfo GetInfo(int delimeterID)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOImportConfigurationDelimeterInfo"));

            return DataPortal.Fetch<IXLATOImportConfigurationDelimeterInfo>(delimeterID);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// The data portal routes GetInfo's int criteria to this overload.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOImportConfigurationDelimeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DelimeterID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first returned row is loaded.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // An unknown ID is reported as a DataPortalException instead of
                            // returning an empty object.
                            throw new DataPortalException(ExceptionResources.ImportConfigurationDelimeterGet, this);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Sets members from a DataReader
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Uses LoadProperty so the values are set without CSLA authorization or rule checks.
            LoadProperty(DelimeterIDProperty, dr.GetInt32("DelimeterID"));
            LoadProperty(DelimeterDescProperty, dr.GetString("DelimeterDesc"));
        }
        #endregion
    }
}

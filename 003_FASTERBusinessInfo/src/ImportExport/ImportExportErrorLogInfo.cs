/*
 * Loads one read-only import/export error log record through the CSLA data portal. Each factory
 * checks CanGetObject and then passes either an int ID or a Criteria holding Ief bytes, file name
 * and user ID to DataPortal.Fetch. The data portal then runs the DataPortal_Fetch overload whose
 * parameter type matches. Both overloads call faster.ImportExportErrorLogGet with different
 * parameters, read only the first row and hand it to Fetch, which loads the properties; if no row
 * comes back, they throw DataPortalException. The internal reader constructor lets
 * ImportExportErrorLogInfoList reuse Fetch for each row it reads.
 */
using System;
using System.Text;
using Csla;
using System.Data.SqlClient;
using FASTER.Application.Common;
using System.Security;
using System.Data;

namespace FASTER.BusinessInfo.ImportExport
{
    /// <summary>
    /// Serializable so the data portal can move the object by serialization. Every property has
    /// only a getter, and values are set only through LoadProperty in Fetch.
    /// </summary>
    [Serializable()]
    public class ImportExportErrorLogInfo : ReadOnlyBase<ImportExportErrorLogInfo>
    {
        #region Variables/Properties

        #region ImportExportErrorLogID

        /// <summary>
        /// The ID is also returned by GetIdValue, so it is the value CSLA uses to identify the
        /// object.
        /// </summary>
        private static PropertyInfo<int> ImportExportErrorLogIDProperty = RegisterProperty<int>(c => c.ImportExportErrorLogID);
        public int ImportExportErrorLogID
        {
            get { return this.GetProperty(ImportExportErrorLogIDProperty); }
        }

        #endregion

        #region Ief

        /// <summary>
        /// Stays null when the Ief column is DBNull, because Fetch loads it only for non-null
        /// values.
        /// </summary>
        private static PropertyInfo<byte[]> IefProperty = RegisterProperty<byte[]>(c => c.Ief);
        public byte[] Ief
        {
            get { return this.GetProperty(IefProperty); }
        }

        #endregion

        #region IefFileName

        private static PropertyInfo<string> IefFileNameProperty = RegisterProperty<string>(c => c.IefFileName);
        public string IefFileName
        {
            get { return this.GetProperty(IefFileNameProperty); }
        }

        #endregion

        #region ErrorFileName

        private static PropertyInfo<string> ErrorFileNameProperty = RegisterProperty<string>(c => c.ErrorFileName);
        public string ErrorFileName
        {
            get { return this.GetProperty(ErrorFileNameProperty); }
        }

        #endregion

        #region IsImport

        private static PropertyInfo<bool> IsImportProperty = RegisterProperty<bool>(c => c.IsImport);
        public bool IsImport
        {
            get { return this.GetProperty(IsImportProperty); }
        }

        #endregion

        #region UserID

        private static PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        public int UserID
        {
            get { return this.GetProperty(UserIDProperty); }
        }

        #endregion

        #region CreatedDate

        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // Function.ToLocalTime runs on every read, while the loaded value stays as the reader
            // returned it; ModifiedDate works the same way.
            get { return Function.ToLocalTime(this.GetProperty(CreatedDateProperty)); }
        }

        #endregion

        #region ModifiedDate

        private static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(this.GetProperty(ModifiedDateProperty)); }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The data portal creates the instance itself before calling DataPortal_Fetch, so callers
        /// must go through GetInfo.
        /// </summary>
        private ImportExportErrorLogInfo()
        { /*Require Factory methods to create an object*/ }

        /// <summary>
        /// The caller must already have moved the reader onto a row, since Fetch reads columns
        /// without calling Read.
        /// </summary>
        internal ImportExportErrorLogInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Supplies the loaded ImportExportErrorLogID as the object's identity value for the CSLA
        /// base class.
        /// </summary>
        protected override Object GetIdValue()
        {
            return ReadProperty(ImportExportErrorLogIDProperty);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Because this returns true, the SecurityException branches in both GetInfo overloads are
        /// not taken as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static ImportExportErrorLogInfo GetInfo(int importExportErrorLogID)
        {
            if (!ImportExportErrorLogInfo.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(ImportExportErrorLogInfo).Name));

            return DataPortal.Fetch<ImportExportErrorLogInfo>(importExportErrorLogID);
        }

        /// <summary>
        /// DataPortal.Fetch takes a single criteria object, so the three values travel together in
        /// Criteria, and that type selects the matching DataPortal_Fetch overload.
        /// </summary>
        public static ImportExportErrorLogInfo GetInfo(byte[] ief, string iefFileName, int userID)
        {
            if (!ImportExportErrorLogInfo.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(ImportExportErrorLogInfo).Name));

            return DataPortal.Fetch<ImportExportErrorLogInfo>(new Criteria(ief, iefFileName, userID));
        }

        #endregion

        #region DataPortal

        /// <summary>
        /// Called by the data portal through DataPortal.Fetch with an int argument, not by other
        /// code in this class.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ImportExportErrorLogID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.ImportExportErrorLogInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the record by its Ief content, file name and user instead of by ID, using the
        /// same stored procedure.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ImportExportErrorLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Ief", criteria.Ief));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IefFileName", criteria.IefFileName));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.UserID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.ImportExportErrorLogInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(ImportExportErrorLogIDProperty, rdr.GetInt32("ImportExportErrorLogID"));
            // The DBNull check must come before the cast, because casting DBNull.Value to byte[]
            // throws InvalidCastException.
            if (rdr["Ief"] != DBNull.Value)
            {
                LoadProperty<byte[]>(IefProperty, (byte[])rdr["Ief"]);
            }
            // The remaining columns are read with no DBNull check, so their values depend on what
            // NullableDataReader returns for null.
            LoadProperty<string>(IefFileNameProperty, rdr.GetString("IefFileName"));
            LoadProperty<string>(ErrorFileNameProperty, rdr.GetString("ErrorFileName"));
            LoadProperty<bool>(IsImportProperty, rdr.GetBoolean("IsImport"));
            LoadProperty<int>(UserIDProperty, rdr.GetInt32("UserID"));
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
        }

        #endregion

        /// <summary>
        /// Private and immutable, with readonly fields set once in the constructor. Serializable so
        /// it can travel through the data portal with the fetch request.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            #region Constructors

            public Criteria(byte[] ief, string iefFileName, int userID)
            {
                _ief = ief;
                _iefFileName = iefFileName;
                _userID = userID;
            }

            #endregion

            #region Properties

            private readonly byte[] _ief;
            public byte[] Ief { get { return _ief; } }

            private readonly string _iefFileName;
            public string IefFileName { get { return _iefFileName; } }

            private readonly int _userID;
            public int UserID { get { return _userID; } }

            #endregion
        }
    }
}

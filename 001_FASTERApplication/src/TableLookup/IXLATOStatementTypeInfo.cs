/*
 * Read-only lookup object for one statement type code and its description, read from
 * faster.IXLATOStatementTypeGet. GetInfo checks CanGetObject and passes the code to the CSLA data
 * portal. The portal runs DataPortal_Fetch locally, which sends the code as @p_StatementType and
 * loads the first row through Fetch. IXLATOStatementTypeInfoList uses the internal reader
 * constructor for each row, so one mapping serves both paths.
 */
using System;
using System.Data;
using System.Text;
using System.Security.Principal;
using Csla;
using System.Security;
using FASTER.Application.Common;
using Common = FASTER.Application.Common;
using System.Xml.Serialization;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Class IXLATOStatementTypeInfo
    /// </summary>
    /// 
    [Serializable()]
    public class IXLATOStatementTypeInfo : ReadOnlyBase<IXLATOStatementTypeInfo>
    {

        #region Business Methods

        /// <summary>
        /// The class has no setters; only Fetch sets the values, through LoadProperty.
        /// </summary>
        static readonly PropertyInfo<string> StatementTypeProperty = RegisterProperty<string>(c => c.StatementType);
        public string StatementType
        {
            get { return GetProperty(StatementTypeProperty); }
        }
        static readonly PropertyInfo<string> StatementTypeDescProperty = RegisterProperty<string>(c => c.StatementTypeDesc);
        public string StatementTypeDesc
        {
            get { return GetProperty(StatementTypeDescProperty); }
        }


        /// <summary>
        /// The statement type code serves as the identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<string>(StatementTypeProperty);
        }
        #endregion

        #region Factory methods

        private IXLATOStatementTypeInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// The caller must have moved the reader onto a row before constructing an item.
        /// </summary>
        internal IXLATOStatementTypeInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }

        public static bool CanGetObject()
        {
            return true;
        }


        /// <summary>
        /// CanGetObject returns true, so the security branch is not taken and every call reaches
        /// DataPortal.Fetch.
        /// </summary>
        public static IXLATOStatementTypeInfo GetInfo(string statementType)
        {
            if (!IXLATOStatementTypeInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOStatementTypeInfo"));


            return DataPortal.Fetch<IXLATOStatementTypeInfo>(statementType);
        }
        #endregion

        #region Data Access - Create Read Update Delete
        /// <summary>
        /// RunLocal keeps this database call in the caller's process.
        /// </summary>
        [Csla.RunLocal]
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOStatementTypeGet"))
                {
                    cmd.Parameters.Add(cnm.CreateParameter("@p_StatementType", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // Only the first row is loaded; an unknown code raises a
                        // DataPortalException that carries this object.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {//not found in select - raise error
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.IXLATOStatementTypeInfoGet, this);
                        }

                    }

                }

            }

        }

        /// <summary>
        /// The column names must match faster.IXLATOStatementTypeGet's result set.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(StatementTypeProperty, dr.GetString("StatementType"));
            LoadProperty(StatementTypeDescProperty, dr.GetString("StatementTypeDesc"));
        }
        #endregion

    }
}

/*
 * Read-only lookup object for one snapshot type: its code, its description and a SnapshotProcedure
 * string, all read from faster.IXLATOSnapshotTypeGet. GetInfo hands the type code to the CSLA data
 * portal, which runs DataPortal_Fetch locally. That method sends the code as @p_SnapshotType and
 * loads the first row through Fetch. IXLATOSnapshotTypeInfoList builds its items through the
 * internal reader constructor, so both paths share one column mapping.
 */
using System;
using System.Data;
using System.Linq;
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
    /// Class IXLATOSnapshotTypeInfo
    /// </summary>
    [Serializable()]
    public class IXLATOSnapshotTypeInfo : ReadOnlyBase<IXLATOSnapshotTypeInfo>
    {

        #region Business Methods

        [NotUndoable()]
        static readonly PropertyInfo<String> SnapshotTypeProperty = RegisterProperty<String>(c => c.SnapshotType);
        public String SnapshotType
        {
            get { return GetProperty(SnapshotTypeProperty); }
        }
        [NotUndoable()]
        static readonly PropertyInfo<String> SnapshotTypeDescProperty = RegisterProperty<String>(c => c.SnapshotTypeDesc);
        public String SnapshotTypeDesc
        {
            get { return GetProperty(SnapshotTypeDescProperty); }
        }
        [NotUndoable()]
        static readonly PropertyInfo<String> SnapshotProcedureProperty = RegisterProperty<String>(c => c.SnapshotProcedure);
        /// <summary>
        /// SnapshotProcedure is loaded as a plain string from the row; nothing in this class runs
        /// or checks it.
        /// </summary>
        public String SnapshotProcedure
        {
            get { return GetProperty(SnapshotProcedureProperty); }
        }


        /// <summary>
        /// Identity is the snapshot type code, not the description or the procedure.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<String>(SnapshotTypeProperty);
        }
        #endregion

        #region Factory methods

        private IXLATOSnapshotTypeInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Expects the caller to have already positioned the reader on a row with Read.
        /// </summary>
        internal IXLATOSnapshotTypeInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }

        /// <summary>
        /// The Get for this BO requires no security.  User must be able to see the snapshot
        /// from codes for changes or inserts.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }


        /// <summary>
        /// Whether the SecurityException is thrown depends on CanGetObject, which returns true
        /// here, so every call reaches DataPortal.Fetch.
        /// </summary>
        public static IXLATOSnapshotTypeInfo GetInfo(string snapshotType)
        {
            if (!IXLATOSnapshotTypeInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOSnapshotTypeInfo"));

            return DataPortal.Fetch<IXLATOSnapshotTypeInfo>(snapshotType);
        }
        #endregion

        #region Data Access - Create Read Update Delete
        /// <summary>
        /// RunLocal makes this run in the caller's process; the using blocks dispose the
        /// connection, command and reader, even when the not-found exception is thrown.
        /// </summary>
        [Csla.RunLocal]
        private void DataPortal_Fetch(string criteria)
        {

            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOSnapshotTypeGet"))
                {
                    cmd.Parameters.Add(cnm.CreateParameter("@p_SnapshotType", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // A missing type code yields a DataPortalException that carries this
                        // object; rows after the first are ignored.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {//not found in select - raise error
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.IXLATOSnapshotTypeInfoGet, this);
                        }

                    }

                }

            }

        }

        /// <summary>
        /// The column names must match faster.IXLATOSnapshotTypeGet's result set.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(SnapshotTypeProperty, dr.GetString("SnapshotType"));
            LoadProperty(SnapshotTypeDescProperty, dr.GetString("SnapshotTypeDesc"));
            LoadProperty(SnapshotProcedureProperty, dr.GetString("SnapshotProcedure"));
        }
        #endregion

    }
}

/*
 * Read-only lookup object that holds one snapshot-from code and its description, loaded from the
 * faster.IXLATOSnapshotFromGet stored procedure. Callers go through GetInfo, which checks
 * CanGetObject and then hands the code to the CSLA data portal. The portal builds an instance and
 * runs DataPortal_Fetch, which sends the code as a parameter and copies the first returned row
 * through Fetch. IXLATOSnapshotFromInfoList uses the internal reader constructor to build one item
 * per row, so Fetch is the one place where column names are mapped for both paths.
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
    /// Class IXLATOSnapshotFromInfo
    /// </summary>
    /// 
    [Serializable()]
    public class IXLATOSnapshotFromInfo : ReadOnlyBase<IXLATOSnapshotFromInfo>
    {

        #region Business Methods

        /// <summary>
        /// Registered through the lambda, so the property name comes from SnapshotFrom; the class
        /// has no setter, and only Fetch sets the value, through LoadProperty.
        /// </summary>
        static readonly PropertyInfo<String> SnapshotFromProperty = RegisterProperty<String>(c => c.SnapshotFrom);
        public String SnapshotFrom
        {
            get { return GetProperty(SnapshotFromProperty); }
        }
        static readonly PropertyInfo<String> SnapshotFromDescProperty = RegisterProperty<String>(c => c.SnapshotFromDesc);
        public String SnapshotFromDesc
        {
            get { return GetProperty(SnapshotFromDescProperty); }
        }


        /// <summary>
        /// The snapshot-from code is the identity, so two instances loaded for the same code report
        /// the same id.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<String>(SnapshotFromProperty);
        }
        #endregion

        #region Factory methods

        private IXLATOSnapshotFromInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// IXLATOSnapshotFromInfoList uses this to turn the reader's current row into an item; the
        /// caller must already have called Read on the reader.
        /// </summary>
        internal IXLATOSnapshotFromInfo(NullableDataReader dr)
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
        /// CanGetObject returns true as written, so the SecurityException branch is not reached and
        /// the code always goes on to DataPortal.Fetch as the criteria.
        /// </summary>
        public static IXLATOSnapshotFromInfo GetInfo(string snapshotFrom)
        {
            if (!IXLATOSnapshotFromInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOSnapshotFromInfo"));


            return DataPortal.Fetch<IXLATOSnapshotFromInfo>(snapshotFrom);
        }
        #endregion

        #region Data Access - Create Read Update Delete

        /// <summary>
        /// RunLocal keeps this fetch in the calling process rather than sending it to a remote data
        /// portal server.
        /// </summary>
        [Csla.RunLocal]
        private void DataPortal_Fetch(string criteria)
        {

            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOSnapshotFromGet"))
                {
                    cmd.Parameters.Add(cnm.CreateParameter("@p_SnapshotFrom", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // Only the first row is read; a code with no row ends in a
                        // DataPortalException rather than an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {//not found in select - raise error
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.IXLATOSnapshotFromInfoGet, this);
                        }

                    }

                }

            }

        }

        /// <summary>
        /// Both the single fetch and the list's item constructor rely on this mapping, so a renamed
        /// column affects both.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(SnapshotFromProperty, dr.GetString("SnapshotFrom"));
            LoadProperty(SnapshotFromDescProperty, dr.GetString("SnapshotFromDesc"));
        }
        #endregion

    }
}

/*
 * Loads acquisition number rows into a read-only list, either without a filter or filtered by
 * organization. Each GetInfoList overload goes through the data portal. The parameterless one
 * reaches DataPortal_Fetch(). The other wraps its arguments in AcquisitionCriteria, whose type
 * routes the call to DataPortal_Fetch(AcquisitionCriteria). Both fetches call the same stored
 * procedure, differ only in whether parameters are sent, and build each item through
 * AcquisitionNumberInfo's reader constructor.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class AcquisitionNumberInfoList : ReadOnlyListBase<AcquisitionNumberInfoList, AcquisitionNumberInfo>
    {
        #region Constructor
        private AcquisitionNumberInfoList()
        {
        }
        #endregion

        #region Authorization Rules
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Method
        public static AcquisitionNumberInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetAcquisitionNumberInfoList"));
            }
            return DataPortal.Fetch<AcquisitionNumberInfoList>();
        }
         
      
        /// <summary>
        /// Carries the organization filter across the data portal, so it must be serializable. Its
        /// fields are set once in the constructor and only read afterwards.
        /// </summary>
        [Serializable]
        private class AcquisitionCriteria
        {
            private readonly bool _isOrganisation;
            private readonly string _acqusitionOrganisation;
            public bool IsOrganisation { get { return _isOrganisation; } }
            public string AcqusitionOrganisation { get { return _acqusitionOrganisation; } }
            public AcquisitionCriteria(bool isOrganisation, string acqusitionOrganisation)
            {
                _isOrganisation = isOrganisation;
                _acqusitionOrganisation = acqusitionOrganisation;
            }
        }
        /// <summary>
        /// The arguments come in the reverse order from the criteria constructor, so isOrganisation
        /// is placed first when the criteria object is built.
        /// </summary>
        public static AcquisitionNumberInfoList GetInfoList(string acqusitionOrganisation,bool isOrganisation)
        {

            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetAcquisitionNumberInfoList"));
            }
            return DataPortal.Fetch<AcquisitionNumberInfoList>(new AcquisitionCriteria(isOrganisation, acqusitionOrganisation));
        }
        #endregion

        #region DataAccess
        /// <summary>
        /// Calls the procedure with no parameters and adds every returned row.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // List-change events are switched off and the read-only lock is lifted so Add can run
            // during loading. The end of the method restores both.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetAcquisitionNumberGet"))
                {
                     using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new AcquisitionNumberInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(AcquisitionCriteria acquisitionCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetAcquisitionNumberGet"))
                {
                     cmd.Parameters.Add(ctx.CreateParameter("@p_Organisation", acquisitionCriteria.AcqusitionOrganisation));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsOrganisationAndAll", acquisitionCriteria.IsOrganisation));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new AcquisitionNumberInfo(dr));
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

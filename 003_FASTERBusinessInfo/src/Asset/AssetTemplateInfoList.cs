/*
 * Loads a read-only collection of AssetTemplateInfo objects through three factory overloads. The
 * data portal picks a DataPortal_Fetch for each by the type of criteria it passes: none, the
 * private AssetCriteria, or AssetTemplateVinCriteria. The first two run faster.AssetTemplateGetAll
 * and the third runs faster.AssetTemplateGetAllByAssetDetails, and each of them sends the current
 * user's ID. Every fetch opens the list for writing and turns off list-changed events, adds one
 * item per reader row, then restores both flags.
 */
using System;
using System.Data;
using System.Security;
using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// A ReadOnly collection of asset templates.
    /// </summary>
    [Serializable]
    public class AssetTemplateInfoList : ReadOnlyListBase<AssetTemplateInfoList, AssetTemplateInfo>
    {
        #region Constructors

        /// <summary>
        /// Private so that instances come only from the factories, through the data portal.
        /// </summary>
        private AssetTemplateInfoList()
        {
        }

        #endregion

        #region CanGetObject

        /// <summary>
        /// Gets a value indicating whether the current User is allowed to retrieve the requested source.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. retrieves the ReadOnlyCollection of permitted objects.
        /// </summary>
        public static AssetTemplateInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateInfoList"));

            return DataPortal.Fetch<AssetTemplateInfoList>();
        }

        /// <summary>
        /// Factory method. retrieves the ReadOnlyCollection of permitted objects.
        /// </summary>
        public static AssetTemplateInfoList GetInfoList(bool isNotDisposalOrDelete, string assetOrganisation)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateInfoList"));

            // Wraps the two arguments in the private AssetCriteria so the data portal dispatches
            // to DataPortal_Fetch(AssetCriteria).
            return DataPortal.Fetch<AssetTemplateInfoList>(new AssetCriteria(isNotDisposalOrDelete, assetOrganisation));
        }

        /// <summary>
        /// Factory method. retrieves the ReadOnlyCollection of permitted objects.
        /// </summary>
        public static AssetTemplateInfoList GetInfoList(AssetTemplateVinCriteria criteria)
        {
            // Passes the criteria object unchanged, and the data portal selects
            // DataPortal_Fetch(AssetTemplateVinCriteria) by its type.
            return DataPortal.Fetch<AssetTemplateInfoList>(criteria);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // Events stay off during the fill so bound consumers do not get one ListChanged event
            // per row. IsReadOnly is cleared because a read-only list refuses Add.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetTemplateGetAll"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_UserId", Function.GetCurrentUserID()));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes one AssetTemplateInfo built from the reader's current
                        // row. Zero rows leave the list empty rather than raising an error.
                        while (dr.Read())
                        {
                            Add(new AssetTemplateInfo(dr));
                        }
                    }
                }
            }

            // Restored in reverse order, so the list is read-only again before notifications
            // resume.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Serializable so the data portal can carry the criteria to wherever the fetch runs.
        /// Private so that only GetInfoList(bool, string) can build it.
        /// </summary>
        [Serializable]
        private class AssetCriteria
        {
            private readonly bool _isNotDisposalOrDelete;
            public bool IsNotDisposalOrDelete
            {
                get { return _isNotDisposalOrDelete; }
            }

            private readonly string _assetOrganization;
            public string AssetOrganization
            {
                get { return _assetOrganization; }
            }


            /// <summary>
            /// Both fields are readonly and set only here, so the criteria cannot change after the
            /// factory creates it.
            /// </summary>
            public AssetCriteria(bool isNotDisposalOrDelete, string assetOrganization)
            {
                _isNotDisposalOrDelete = isNotDisposalOrDelete;
                _assetOrganization = assetOrganization;
            }
        }


        /// <summary>
        /// Runs the same procedure as the parameterless fetch, with the organisation and the
        /// disposal flag added as parameters.
        /// </summary>
        private void DataPortal_Fetch(AssetCriteria assetCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetTemplateGetAll"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_UserId", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_Organisation", assetCriteria.AssetOrganization));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_IsNotDisposalOrDelete", assetCriteria.IsNotDisposalOrDelete));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetTemplateInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(AssetTemplateVinCriteria assetTemplateCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetTemplateGetAllByAssetDetails"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // Each optional filter is added only when it has a value. For Make "Ford", an
                    // empty Model, a null Year and a null DriveTrain, the command carries just
                    // @p_UserID and @p_Make.
                    if (!String.IsNullOrEmpty(assetTemplateCriteria.Make))
                        cmd.Parameters.Add(connectionManager.CreateParameter("@p_Make", assetTemplateCriteria.Make));

                    if (!String.IsNullOrEmpty(assetTemplateCriteria.Model))
                        cmd.Parameters.Add(connectionManager.CreateParameter("@p_Model", assetTemplateCriteria.Model));

                    // Year is nullable, so .Value is read only after the null check.
                    if (assetTemplateCriteria.Year != null)
                        cmd.Parameters.Add(connectionManager.CreateParameter("@p_Year", assetTemplateCriteria.Year.Value));

                    if (!String.IsNullOrEmpty(assetTemplateCriteria.DriveTrain))
                        cmd.Parameters.Add(connectionManager.CreateParameter("@p_DriveTrain", assetTemplateCriteria.DriveTrain));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetTemplateInfo(dr));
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

/*
 * Loads a read-only list of asset root records for one department by running a stored procedure
 * and wrapping each row in an AssetRootInfo. Both GetInfoList overloads build a Criteria and hand
 * it through the data portal to DataPortal_Fetch. The one-argument form keeps every row, while the
 * two-argument form keeps only rows whose IsTemplate matches. The fetch unlocks the list and
 * silences change events while adding, then restores both.
 */
namespace FASTER.BusinessInfo.Asset
{
    using System;
    using System.Data;
    using Csla;
    using FASTER.Application.Common;
    
    /// <summary>
    /// This is a Read Only list base class for the AssetRootInfo objects.
    /// </summary>
    [Serializable]
    public class AssetRootsInfoList : ReadOnlyListBase<AssetRootsInfoList, AssetRootInfo>
    {
        /// <summary>
        /// Immutable filter passed through the data portal, so it is marked serializable to cross
        /// the portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly string _assetDepartment = string.Empty;
			public string AssetDepartment
            {
                get { return _assetDepartment; }
            }

            private readonly bool _isTemplate = false;
            public bool IsTemplate
            {
                get { return _isTemplate; }
            }

            /// <summary>
            /// When false, IsTemplate is ignored and no template filtering happens at all.
            /// </summary>
            private readonly bool _isTemplateCheck = false;
            public bool IsTemplateCheck
            {
                get { return _isTemplateCheck; }
            }

            public Criteria(string assetDepartment, bool isTemplate, bool isTemplateCheck)
            {
                _assetDepartment = assetDepartment;
                _isTemplate = isTemplate;
                _isTemplateCheck = isTemplateCheck;
            }
        }

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetRootsInfoList"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla list object. Use factory methods instead.</remarks>
		private AssetRootsInfoList() {}
        #endregion

		#region Criteria

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods
        public static AssetRootsInfoList GetInfoList(string assetDepartment)
		{
	        if (!CanGetObject())
		        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetRootsInfoList"));

			// Both flags false, so every row the procedure returns for the department is kept.
			var criteria = new Criteria(assetDepartment, false, false);
	        AssetRootsInfoList list = DataPortal.Fetch<AssetRootsInfoList>(criteria);
	        return list;
		}

        public static AssetRootsInfoList GetInfoList(string assetDepartment, bool isTemplate)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetRootsInfoList"));

            // IsTemplateCheck is true, so passing isTemplate false keeps only non-template assets,
            // and true keeps only templates.
            var criteria = new Criteria(assetDepartment, isTemplate, true);
            AssetRootsInfoList list = DataPortal.Fetch<AssetRootsInfoList>(criteria);
            return list;
        }


		#endregion

        #region Data Access	

        private void DataPortal_Fetch(Criteria criteria)
		{
			// The list must be writable for Add to succeed, and events are suppressed so no
			// notification fires per added row.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;
	        using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
	        {
		        using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetRootsGetAllByAssetDepartment"))
		        {
			        // The department filter is applied by the stored procedure, while the template
			        // filter is applied in memory below.
			        cmd.Parameters.Add(cm.CreateParameter("@p_AssetDepartment", criteria.AssetDepartment));
			        using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
			        {
				        while (dr.Read())
				        {
					        AssetRootInfo assetInfo = new AssetRootInfo(dr);
                            // Each row is built before the check, so rows that do not match are
                            // read and then discarded.
                            if (criteria.IsTemplateCheck)
                            {
                                if (assetInfo.IsTemplate == criteria.IsTemplate)
                                {
                                    Add(assetInfo);
                                }
                            }
                            else
                            {
                                Add(assetInfo);
                            }
				        }
			        }
		        }
	        }
            // Relocks the list before re-enabling events, so callers only ever see the finished
            // read-only list.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
		}

        #endregion
    }
}

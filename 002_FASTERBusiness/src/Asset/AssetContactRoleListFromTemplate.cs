using System;
using System.Collections.Generic;

using System.Data.SqlClient;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// List of AssetContactRole (editable child list).<br/>
	/// This is a generated <see cref="AssetContactRoleList"/> business object.
	/// This class is a child collection.
	/// </summary>
	/// <remarks>
	/// The items of the collection are <see cref="AssetContactRole"/> objects.
	/// This class is a child collection.
	/// </remarks>
	[Serializable()]
	public class AssetContactRoleListFromTemplate : BusinessListBase<AssetContactRoleListFromTemplate, AssetContactRoleFromTemplate>
	{
		#region Methods


		/// <summary>
		/// Adds a AssetContactRole To List.
		/// </summary>
		public void AddContactRole()
		{
			AssetContactRoleFromTemplate assetContactRole = AssetContactRoleFromTemplate.NewAssetContactRole();

			// Both IDs are null on new roles, so their keys are equal; a new role is added without
			// the Contains check.
			if (assetContactRole.IsNew || !Contains(assetContactRole))
			{
				Add(assetContactRole);
			}
		}

		/// <summary>
		/// Removes AssetContactRole From List
		/// </summary>
		/// <param name="assetRoleID"></param>
		public void RemoveContactRole(int assetRoleID)
		{
			foreach (AssetContactRoleFromTemplate assetContactRole in this)
			{
				// Equality against a nullable ID is false when AssetRoleID is null, so roles
				// without an ID are never removed here.
				if (assetContactRole.AssetRoleID == assetRoleID)
				{
					this.Remove(assetContactRole);
					// The loop must stop right after Remove, because changing the list ends the
					// enumeration; this also means only the first match is removed.
					break;
				}
			}
		}
		#endregion

		#region Factory Methods

		internal static AssetContactRoleListFromTemplate NewAssetContactRoleList()
		{
			return new AssetContactRoleListFromTemplate();
		}
		#endregion

		#region Constructor

		private AssetContactRoleListFromTemplate()
		{ MarkAsChild(); }
        #endregion
        #region Data Access

        internal void Insert(int assetContactID)
        {
            // Notifications are turned off during the insert loop and turned back on afterward; an
            // exception thrown in between leaves them off.
            RaiseListChangedEvents = false;
            foreach (AssetContactRoleFromTemplate assetContactRole in this)
            {
                // Only new roles are inserted, so loaded roles are not written again.
                if (assetContactRole.IsNew)
                {
                    assetContactRole.Insert(assetContactID);
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;

using System.Data.SqlClient;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// List of AssetContact (editable child list).<br/>
	/// This is a generated <see cref="AssetContactList"/> business object.
	/// This class is a child collection.
	/// </summary>
	[Serializable()]
	public class AssetContactListFromTemplate : BusinessListBase<AssetContactListFromTemplate, AssetContactFromTemplate>

	{
		/// <summary>
		/// Adds an Asset Contact to the list.
		/// </summary>
		public void AddContact(int assetID)
		{
			// The contact is created as a root object even though it is added to a child list; the
			// assetID argument is not applied to it.
			AssetContactFromTemplate assetContact = AssetContactFromTemplate.NewAssetContact();

			// Identity is ContactID, which is 0 for every unsaved contact, so Contains could match
			// an unsaved contact that is already in the list; new contacts are added without it.
			if (assetContact.IsNew || !Contains(assetContact))
			{
				Add(assetContact);
			}

		}

		#region Factory Methods
		internal static AssetContactListFromTemplate NewAssetContactList()
		{
			return new AssetContactListFromTemplate();
		}
		#endregion //Factory Methods

		#region Constructor

		private AssetContactListFromTemplate()
		{
			MarkAsChild();
		}

		#endregion //Constructor

		#region Data Access

		internal void Insert(int incomingAssetID)
		{
			// List-change notifications are switched off during the save loop so bound UI is not
			// updated once per row.
			RaiseListChangedEvents = false;
			foreach (AssetContactFromTemplate assetContact in this)
			{
				// Only new contacts are inserted; existing ones are neither updated nor deleted
				// here.
				if (assetContact.IsNew)
				{
					assetContact.Insert(incomingAssetID);
				}
			}
			RaiseListChangedEvents = true;
		}

		#endregion //Data Access

	}
}

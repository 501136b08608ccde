/*
 * Editable child list of a certification's class links, owned and saved by the certification.
 * Items are added by class ID or removed by their pair of IDs, and the base list keeps removed
 * saved items in DeletedList. When the parent saves, Update deletes those first, then inserts
 * every new item under the parent's ID.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
	[Serializable()]
	public class TLCertificationCertificationClassList : Csla.BusinessListBase<TLCertificationCertificationClassList, TLCertificationCertificationClass>
	{
#region Business Methods

		/// <summary>
		/// Re-adding a class already in the list does nothing, so each class appears once.
		/// </summary>
		public void AddCertificationCertificationClassItem(int certificationClassID)
		{
			TLCertificationCertificationClass item = TLCertificationCertificationClass.NewTLCertificationCertificationClass(certificationClassID);
			// Compared by class only: a new item has CertificationID 0, so the identity key would
			// not match items already loaded for this certification.
			foreach (TLCertificationCertificationClass existing in this)
				if (existing.CertificationClassID == certificationClassID)
					return;
			this.Add(item);
		}

		/// <summary>
		/// Matches both IDs, so an unsaved item must be removed with CertificationID 0, its value
		/// before insert. Only the first match is removed; the break also stops the loop from
		/// continuing over a list it has just changed.
		/// </summary>
		public void RemoveCertificationCertificationClassItem(int certificationID, int certificationClassID)
		{
            foreach (TLCertificationCertificationClass tlCertificationCertificationClass in this)
            {
                if (tlCertificationCertificationClass.CertificationID == certificationID &&
                    tlCertificationCertificationClass.CertificationClassID == certificationClassID)
                {
                    Remove(tlCertificationCertificationClass);
                    break;
                }
            }
        }
#endregion

#region Factory Methods

		private TLCertificationCertificationClassList()
		{
			// require use of factory methods
            MarkAsChild();
		}
		public static bool CanGetObject()
		{
			return true;
		}
		internal static TLCertificationCertificationClassList NewTLCertificationCertificationClassList()
		{
			return new TLCertificationCertificationClassList();
		}
		internal static TLCertificationCertificationClassList GetTLCertificationCertificationClassList(int certificationID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationCertificationClassList"));

			return Csla.DataPortal.Fetch<TLCertificationCertificationClassList>(certificationID);
		}

#endregion

#region Data Access
		/// <summary>
		/// Each row becomes a loaded, old link; change events are muted while the list fills.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationCertificationClassGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
							this.Add(TLCertificationCertificationClass.GetTLCertificationCertificationClass(dr));
					} 
				}
			}
			RaiseListChangedEvents = true;
        }

		/// <summary>
		/// Deletes run before inserts, and DeletedList is cleared so a second save does not repeat
		/// them. Only items with IsNew set are inserted; existing links are left untouched.
		/// </summary>
		internal void Update(int certificationID)
		{
  			RaiseListChangedEvents = false;
   			foreach (TLCertificationCertificationClass obj in DeletedList)
   			    obj.DeleteSelf(Convert.ToInt32(obj.CertificationID), Convert.ToInt32(obj.CertificationClassID));
			DeletedList.Clear();
   			foreach (TLCertificationCertificationClass obj in this)
   			    if (obj.IsNew) 
   				    obj.Insert(certificationID);
			RaiseListChangedEvents = true;
  		}


		#endregion
	}
}

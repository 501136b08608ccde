/*
 * Holds a read-only view of one technician and repair category link, adding the category name, the
 * technician's names and a combined maintenance shop label to the IDs and the assignment flag. It
 * is loaded either by GetInfo through the data portal or, for list members, directly from a reader
 * row by TLTechnicianRepairCategoryInfoList. Both paths share Fetch, so the stored procedure's
 * result set must carry every column that Fetch reads.
 */
namespace FASTER.Application.TableLookup
{
	using System;
	using System.Data;
	using Csla;
	using FASTER.Application.Common;

	[Serializable()]
	public class TLTechnicianRepairCategoryInfo : ReadOnlyBase<TLTechnicianRepairCategoryInfo>
	{
	    #region Business Properties

        private static readonly PropertyInfo<int> TechnicianRepairCategoryIDProperty = RegisterProperty<int>(c => c.TechnicianRepairCategoryID);
		public int TechnicianRepairCategoryID
		{
			get { return GetProperty(TechnicianRepairCategoryIDProperty); }
		}

        private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairCategoryIDProperty = RegisterProperty<int>(c => c.RepairCategoryID);
        public int RepairCategoryID
        {
            get { return GetProperty(RepairCategoryIDProperty); }
        }

        private static readonly PropertyInfo<string> RepairCategoryProperty = RegisterProperty<string>(c => c.RepairCategory);
        public string RepairCategory
        {
            get { return GetProperty(RepairCategoryProperty); }
        }

        private static readonly PropertyInfo<bool> IsAssignedProperty = RegisterProperty<bool>(c => c.IsAssigned);
        public bool IsAssigned
        {
            get { return GetProperty(IsAssignedProperty); }
        }

        private static readonly PropertyInfo<string> TechnicianFirstNameProperty = RegisterProperty<string>(c => c.TechnicianFirstName);
        public string TechnicianFirstName
        {
            get { return GetProperty(TechnicianFirstNameProperty); }
        }

        private static readonly PropertyInfo<string> TechnicianLastNameProperty = RegisterProperty<string>(c => c.TechnicianLastName);
        public string TechnicianLastName
        {
            get { return GetProperty(TechnicianLastNameProperty); }
        }

        private static readonly PropertyInfo<string> DefaultMaintShopDescExProperty = RegisterProperty<string>(c => c.DefaultMaintShopDescEx);
        public string DefaultMaintShopDescEx
        {
            get { return GetProperty(DefaultMaintShopDescExProperty); }
        }

		#endregion

		#region Constructors

		private TLTechnicianRepairCategoryInfo() { /* require use of factory methods */ }

		/// <summary>
		/// Used by the info list to build an item from the reader's current row without a separate
		/// data portal call.
		/// </summary>
		internal TLTechnicianRepairCategoryInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region Object Authorization

		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods
		public static TLTechnicianRepairCategoryInfo GetInfo(int technicianRepairCategoryID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianRepairCategoryInfo"));
			return DataPortal.Fetch<TLTechnicianRepairCategoryInfo>(technicianRepairCategoryID);
		}
		#endregion

		#region Data Access

		/// <summary>
		/// Looks up one row by ID; an empty result throws a DataPortalException instead of giving
		/// an object with default values.
		/// </summary>
		private void DataPortal_Fetch(int criteria) {
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianRepairCategoryID", criteria));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader())) {
						if (dr.Read()) {
							Fetch(dr);
						}
						else {
							throw new DataPortalException(ExceptionResources.TLTechnicianRepairCategoryInfoGet, this);
						}
					}
				}
			}
		}


		/// <summary>
		/// Some column names differ from the property names: RepairCategory comes from Category,
		/// and the technician names come from FirstName and LastName.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(TechnicianRepairCategoryIDProperty, dr.GetInt32("TechnicianRepairCategoryID"));
            LoadProperty(TechnicianIDProperty, dr.GetInt32("TechnicianID"));
            LoadProperty(RepairCategoryIDProperty, dr.GetInt32("RepairCategoryID"));
            LoadProperty(RepairCategoryProperty, dr.GetString("Category"));
            LoadProperty(IsAssignedProperty, dr.GetBoolean("IsAssigned"));
            LoadProperty(TechnicianFirstNameProperty, dr.GetString("FirstName"));
            LoadProperty(TechnicianLastNameProperty, dr.GetString("LastName"));
            // Joins description and code as "description [code]", so "East Garage" and "EG" give
            // "East Garage [EG]". string.Format prints a null argument as empty text.
            LoadProperty(DefaultMaintShopDescExProperty, string.Format("{0} [{1}]", dr.GetString("MaintShopDesc"), dr.GetString("MaintShop")));
		}
		#endregion
	}

}

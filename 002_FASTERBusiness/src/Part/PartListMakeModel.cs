#region using directives

using FASTER.Application.Common;

using System;
using System.Data.SqlClient;
using System.Security;
using System.Data;

using Csla;
using Csla.Data;
using Csla.Reflection;
using Csla.Core;
using Csla.Validation;

#endregion

namespace FASTER.Business.Part
{
	/// <summary>
	/// PartListMakeModel information
	/// </summary>
	/// <remarks>
	/// {PartListMakeModelInfo}
	/// </remarks>
	[Serializable]
	public class PartListMakeModel : BusinessBase<PartListMakeModel>
	{
		#region Property Definitions

        /// <summary>
        /// Part list ID is not the key used on delete; PartListAssetDetailID is.
        /// </summary>
        static readonly PropertyInfo<int> PartListIDProperty = RegisterProperty<int>(c => c.PartListID);
		/// <summary>
		/// Gets the Part List ID value.
		/// </summary>
		/// <value>The Part List ID value.</value>
        public int PartListID
        {
            get { return GetProperty(PartListIDProperty); }
            set { SetProperty(PartListIDProperty, value); }
        }

        /// <summary>
        /// Loaded only from the database; new items keep 0 until reloaded, so deleting an
        /// unsaved-then-saved item before a refetch sends 0.
        /// </summary>
        static readonly PropertyInfo<int> PartListAssetDetailIDProperty = RegisterProperty<int>(c => c.PartListAssetDetailID);
		/// <summary>
		/// Gets the Part List Asset Detail ID value.
		/// </summary>
		/// <value>The Part List Asset Detail ID value.</value>
        public int PartListAssetDetailID
        {
            get { return GetProperty(PartListAssetDetailIDProperty); }
            set { SetProperty(PartListAssetDetailIDProperty, value); }
        }

        /// <summary>
        /// Held as Int16, so the caller's year must fit in a short.
        /// </summary>
        static readonly PropertyInfo<System.Int16> YearProperty = RegisterProperty<System.Int16>(c => c.Year);
		/// <summary>
		/// Gets and sets the Year value.
		/// </summary>
		/// <value>The Year value.</value>
        public System.Int16 Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(c => c.MakeID);
		/// <summary>
		/// Gets and sets the Make ID value.
		/// </summary>
		/// <value>The Make ID value.</value>
        public int MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set { SetProperty(MakeIDProperty, value); }
        }

        static readonly PropertyInfo<int> ModelIDProperty = RegisterProperty<int>(c => c.ModelID);
		/// <summary>
		/// Gets and sets the Model ID value.
		/// </summary>
		/// <value>The Model ID value.</value>
        public int ModelID
        {
            get { return GetProperty(ModelIDProperty); }
            set { SetProperty(ModelIDProperty, value); }
        }

        /// <summary>
        /// Nullable so a make, model and year link can apply to every engine.
        /// </summary>
        static readonly PropertyInfo<int?> EngineIDProperty = RegisterProperty<int?>(c => c.EngineID);
		/// <summary>
		/// Gets and sets the Engine ID value.
		/// </summary>
		/// <value>The Engine ID value.</value>
        public int? EngineID
        {
            get { return GetProperty(EngineIDProperty); }
            set { SetProperty(EngineIDProperty, value); }
        }

		#endregion

		#region Constructor
		/// <summary>
		/// Private so instances come only from the data portal factories.
		/// </summary>
		private PartListMakeModel() 
		{ /* require use of factory method */ }
		#endregion

		#region Permissions

		/// <summary>
		/// No rules are registered here; the Can methods below return true unconditionally.
		/// </summary>
		private static void AddObjectAuthorizationRules()
		{
		}

		/// <summary>
		/// Determines whether this instance [can add object].
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
		/// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

		/// <summary>
		/// Determines whether this instance [can get object].
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject()
		{
            return true;
		}

		/// <summary>
		/// Determines whether this instance [can delete object].
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanDeleteObject()
		{
            return true;
		}

		/// <summary>
		/// Determines whether this instance [can edit object].
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanEditObject()
		{
            return true;
		}
		#endregion

		#region Factory Methods
             
		/// <summary>
		/// New PartListMakeModel.
		/// </summary>
		/// <param name="rdr">Contains DataReader to read</param>
		/// <returns>PartListMakeModel.</returns>
        public static PartListMakeModel NewPartListMakeModel(NullableDataReader rdr)
        { return DataPortal.CreateChild<PartListMakeModel>(rdr); }

		/// <summary>
		/// Child create method.
		/// </summary>
		protected override void Child_Create()
        { LoadProperty(PartListIDProperty, default(int)); }

		#region Data Access - Fetch, CreateChild

		/// <summary>
		/// Runs the default create first, then overwrites its values with the reader's current row.
		/// </summary>
		private void Child_Create(NullableDataReader rdr)
		{
			Child_Create();
			Fetch(rdr);
		}

		/// <summary>
		/// Column names must match the get procedure's result set.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
            LoadProperty(PartListIDProperty, rdr.GetInt32("PartListID"));
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(ModelIDProperty, rdr.GetInt32("ModelID"));
            // Read as a 16-bit value to match the Int16 property.
            LoadProperty(YearProperty, rdr.GetInt16("Year"));
            LoadProperty(PartListAssetDetailIDProperty, rdr.GetInt32("PartListAssetDetailID"));
            // A database null becomes a null EngineID rather than 0.
            LoadProperty(EngineIDProperty, rdr.GetNullableInt32("EngineID"));
            
			// Marks the loaded row as existing so a save updates or deletes it rather than
			// inserting it.
			MarkOld();
		}

		#endregion

		/// <summary>
		/// Creates a new PartListMakeModel.
		/// </summary>
		/// <returns>PartListMakeModel.</returns>
		/// <exception cref="System.Security.SecurityException">If add permission is denied.</exception>
		public static PartListMakeModel NewPartListMakeModel()
		{
			if (!CanAddObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "PartListMakeModel"));

			return DataPortal.Create<PartListMakeModel>();
		}

		/// <summary>
		/// Creates a new child PartListMakeModel.
		/// </summary>
		/// <returns>PartListMakeModel.</returns>
		/// <exception cref="System.Security.SecurityException">If add permission is denied.</exception>
		public static PartListMakeModel NewChildPartListMakeModel()
		{
			// Created as a child so it is saved only through its parent list.
			if (!CanAddObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "PartListMakeModel"));

			return DataPortal.CreateChild<PartListMakeModel>();
		}

		#endregion

		#region Data Access - Insert, Update, Delete

		/// <summary>
		/// Saves the PartListMakeModel.
		/// </summary>
		/// <returns>Returns the updated PartListMakeModel business object.</returns>
		/// <exception cref="System.Security.SecurityException">If insert permission is denied.</exception>
		public new PartListMakeModel Save()
		{
			// Only new objects are checked for add permission.
			if (IsNew && !CanAddObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "PartListMakeModel"));

			return base.Save();
		}

		/// <summary>
		/// Inserts a new PartListMakeModel instance.
		/// </summary>
		protected override void DataPortal_Insert()
		{
		    // The year check runs after the connection opens but before the command, so an
		    // out-of-range year stops the insert before anything is sent.
		    using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects the year before it reaches the procedure.
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListMakeModelInsert"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_Year", ReadProperty(YearProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_MakeID", ReadProperty(MakeIDProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_ModelID", ReadProperty(ModelIDProperty)));
                    // A null EngineID is passed as null so the link is not tied to one engine.
                    command.Parameters.Add(conn.CreateParameter("@p_EngineID", ReadProperty(EngineIDProperty)));

                    Function.CheckRowsAffected(command.ExecuteNonQuery(true),
                                               true,
                                               ExceptionResources.PartListMakeModelNew,
                                               this);
                }
            }
		}

		/// <summary>
		/// Update a PartListMakeModel instance.
		/// </summary>
		protected override void DataPortal_Update()
		{
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Same year check as insert, so an existing row cannot be changed to an
                // out-of-range year.
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListMakeModelUpdate"))
                {
                    // No detail ID is sent, so the procedure receives only the part list and the
                    // vehicle values.
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_Year", ReadProperty(YearProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_MakeID", ReadProperty(MakeIDProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_ModelID", ReadProperty(ModelIDProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_EngineID", ReadProperty(EngineIDProperty)));
                    
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true),
                                               true,
                                               ExceptionResources.PartListMakeModelUpdate,
                                               this);
                }
            }
		}

		/// <summary>
		/// Takes the part list ID from the parent CSLA passes in, so children added before the
		/// parent had an ID still save under it.
		/// </summary>
		private void Child_Insert(PartListMakeModel partListMakeModel)
		{
            LoadProperty(PartListIDProperty, partListMakeModel.PartListID);
            DataPortal_Insert();
		}

		private void Child_Insert()
		{
            DataPortal_Insert();
		}

		private void Child_Update()
		{
            DataPortal_Update();
		}

		/// <summary>
		/// Called by CSLA for items removed from the list.
		/// </summary>
		private void Child_DeleteSelf()
		{
            DataPortal_Delete();
		}

		/// <summary>
		/// Self Deletes the PartListMakeModel instance.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete()
		{
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListMakeModelDelete"))
                {
                    // Deletes by the detail ID alone, which is set only when the row was fetched
                    // from the database.
                    command.Parameters.Add(conn.CreateParameter("@p_PartListAssetDetailID", ReadProperty(PartListAssetDetailIDProperty)));

                    // Exactly one row must be removed or the check fails.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true),
                                               1,
                                               ExceptionResources.PartListMakeModelDelete,
                                               this);
                }
            }
		}
		#endregion
    }
}

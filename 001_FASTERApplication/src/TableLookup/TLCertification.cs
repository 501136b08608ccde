/*
 * Editable certification lookup record stored through stored procedures, together with its list of
 * linked certification classes. Loading reads one row by ID, copies the name into
 * OriginalCertificationName, loads the child list, then stores a checksum of all loaded fields in
 * Crc32. Before writing, insert checks for a duplicate name. Update and delete re-read the row and
 * compare its fresh checksum with the stored one, and update also checks for a duplicate name when
 * the name has changed. After a write the child list is saved under the certification's ID, and
 * the original name and checksum are refreshed so the next save compares against what was just
 * written.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {

	[Serializable()]
	public class TLCertification : Csla.BusinessBase<TLCertification>
	{

#region Business Methods

		/// <summary>
		/// Read-only to callers; set only by Fetch or from the insert's output parameter, and 0
		/// until a new record has been inserted.
		/// </summary>
		private static readonly Csla.PropertyInfo<int> CertificationIDProperty = RegisterProperty<int>(typeof(TLCertification), new Csla.PropertyInfo<int>("CertificationID", "Certification ID"));
		public int CertificationID
		{
			get { return GetProperty(CertificationIDProperty); }
		}

		private static readonly Csla.PropertyInfo<string> CertificationNameProperty = RegisterProperty<string>(typeof(TLCertification), new Csla.PropertyInfo<string>("CertificationName", "Certification Name"));
		public string CertificationName
		{
			get { return GetProperty(CertificationNameProperty); }
			set { SetProperty(CertificationNameProperty, value); }
		}

		private static readonly Csla.PropertyInfo<string> CertificationDescProperty = RegisterProperty<string>(typeof(TLCertification), new Csla.PropertyInfo<string>("CertificationDesc", "Certification Description"));
		public string CertificationDesc
		{
			get { return GetProperty(CertificationDescProperty); }
			set { SetProperty(CertificationDescProperty, value); }
		}

		/// <summary>
		/// Written to the Validation parameter and read back from the Validation column;
		/// AddBusinessRules rejects negative values.
		/// </summary>
		private static readonly Csla.PropertyInfo<int> ValidatonProperty = RegisterProperty<int>(typeof(TLCertification), new Csla.PropertyInfo<int>("Validaton", "Validaton"));
		public int Validaton
		{
			get { return GetProperty(ValidatonProperty); }
			set { SetProperty(ValidatonProperty, value); }
		}
	
        private static readonly Csla.PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLCertification), new Csla.PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }

		/// <summary>
		/// Name as last loaded or saved; CheckUpdate compares against it, so an unchanged name
		/// skips the duplicate-name query.
		/// </summary>
		private static readonly Csla.PropertyInfo<string> OriginalCertificationNameProperty = RegisterProperty<string>(typeof(TLCertification), new Csla.PropertyInfo<string>("OriginalCertificationName", "Original Certification Name"));
		public string OriginalCertificationName
		{
			get { return GetProperty(OriginalCertificationNameProperty); }
		}

		/// <summary>
		/// Checksum of the field values, taken at the end of each fetch, insert and update;
		/// CheckConcurrency compares it with a freshly read copy to detect changes made elsewhere.
		/// </summary>
		[Csla.NotUndoable()]private static readonly Csla.PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLCertification), new Csla.PropertyInfo<uint>("Crc32", "Checksum"));
		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		/// <summary>
		/// Child link list; DataPortal_Insert and DataPortal_Update save it with
		/// Update(CertificationID) only after the parent row's ID is known.
		/// </summary>
		private static readonly Csla.PropertyInfo<TLCertificationCertificationClassList> CertificationCertificationClassListProperty = RegisterProperty<TLCertificationCertificationClassList>(typeof(TLCertification), new Csla.PropertyInfo<TLCertificationCertificationClassList>("CertificationCertificationClassList", "Certification Certification Class List"));
		public TLCertificationCertificationClassList CertificationCertificationClassList
		{
			get { return GetProperty(CertificationCertificationClassListProperty); }
			set { SetProperty(CertificationCertificationClassListProperty, value); }
		}
		/// <summary>
		/// Identity used by the base class; every record that has not been inserted yet returns 0.
		/// </summary>
		protected override object GetIdValue()
		{
			return GetProperty(CertificationIDProperty);
		}
		/// <summary>
		/// A name must be present and at most 60 characters, so a 61-character name makes the
		/// object invalid and CSLA's save refuses it; Validaton must be 0 or more.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(CertificationNameProperty));
			this.BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(CertificationNameProperty, 60));
			this.BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(ValidatonProperty, 0));
		}


#endregion





#region Authorization

		/// <summary>
		/// All four checks return true, so the SecurityException branches in the factory methods
		/// and Save are not reached.
		/// </summary>
		public static bool CanAddObject()
		{
			return true;
		}
		public static bool CanGetObject()
		{
			return true;
		}
		public static bool CanDeleteObject()
		{
			return true;
		}

		public static bool CanEditObject()
		{
			return true;
		}


#endregion





#region Factory Methods

		/// <summary>
		/// Private, so records come only through the factory methods and the data portal.
		/// </summary>
		private TLCertification()
		{
		}
		public static TLCertification NewTLCertification()
		{
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCertification")); 
			return Csla.DataPortal.Create<TLCertification>();
		}
		public static TLCertification Get(int certificationID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertification")); 
			return Csla.DataPortal.Fetch<TLCertification>(certificationID);
		}
		/// <summary>
		/// Marked obsolete as an error, so calls do not compile; deleting goes through marking the
		/// object deleted and saving, which reaches DataPortal_DeleteSelf.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int certificationID)
		{
			if (!CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCertification")); 
			Csla.DataPortal.Delete<TLCertification>(new Csla.SingleCriteria<TLCertification, int>(certificationID));
		}
		/// <summary>
		/// Builds an already-saved snapshot straight from a reader row; CheckConcurrency uses it to
		/// get the current checksum of the stored record.
		/// </summary>
		internal TLCertification(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}


#endregion





#region Service Methods

         
        /// <summary>
        /// Repeats the permission checks, then hands off to CSLA's save. That save sends a deleted
        /// object to DataPortal_DeleteSelf, a new one to DataPortal_Insert and a changed one to
        /// DataPortal_Update. Callers should keep the returned object, as the data portal may give
        /// back a different instance.
        /// </summary>
        public TLCertification Save()
        {
            // Check if the current user is allowed to delete this object, if it has been marked for deletion
            if (this.IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCertification"));
            // Check if the current user is allowed to add a new object, if it has been marked as new
            if (this.IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCertification"));
            // Check if the current user is allowed to modify the object
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLCertification"));
            // all OK, save data to database
            return base.Save();
        }


		/// <summary>
		/// Runs locally without a database call; the new record starts with an empty child list so
		/// class links can be added before its first save.
		/// </summary>
		[Csla.RunLocal()]
		protected override void DataPortal_Create()
		{   
			LoadProperty(CertificationCertificationClassListProperty, TLCertificationCertificationClassList.NewTLCertificationCertificationClassList());
			CheckObjectRules();
		}


		/// <summary>
		/// Loads one record by ID; a missing row raises DataPortalException rather than returning
		/// an empty object.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new Csla.DataPortalException(ExceptionResources.TLCertificationGet, this); 
                    }

                }
			}
		}

		/// <summary>
		/// Order matters: OriginalCertificationName is copied after the name is loaded. Crc32 is
		/// computed last so the checksum covers the name, description, flags and the child list
		/// fetched by a second query.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(CertificationIDProperty, rdr.GetInt32("CertificationID"));
			LoadProperty(CertificationNameProperty, rdr.GetString("CertificationName"));
			LoadProperty(CertificationDescProperty, rdr.GetString("CertificationDesc"));
			LoadProperty(ValidatonProperty, rdr.GetInt32("Validation"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			LoadProperty(OriginalCertificationNameProperty, CertificationName);
			LoadProperty(CertificationCertificationClassListProperty, TLCertificationCertificationClassList.GetTLCertificationCertificationClassList(CertificationID));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}
		/// <summary>
		/// CSLA wraps this in a TransactionScope; an exception anywhere here, including in the
		/// child inserts, leaves the scope uncompleted.
		/// </summary>
		[Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Refuses the insert up front when a record with the same name already exists.
				CheckInsert(ReadProperty(CertificationNameProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationInsert"))
				{
					SetValues(ctx, cmd);
                    // The new ID comes back through this output parameter and is read after
                    // execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CertificationID", System.Data.DbType.Int32));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCertificationNew, this); 
					LoadProperty(CertificationIDProperty, (int)cmd.Parameters["@p_CertificationID"].Value);
 				  	// Children are saved only now, because their insert needs the ID just
 				  	// returned.
 				  	CertificationCertificationClassList.Update(CertificationID);
					// Refreshing these makes the next update compare against the values just
					// saved.
					LoadProperty(OriginalCertificationNameProperty, CertificationName);
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}
		[Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Re-reads the row and throws if it is gone or its checksum differs from Crc32;
				// the name is then checked for duplicates only if it changed.
				CheckConcurrency(ReadProperty(CertificationIDProperty));
				CheckUpdate(ReadProperty(CertificationNameProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationUpdate"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", ReadProperty(CertificationIDProperty)));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCertificationUpdate, this); 
  					CertificationCertificationClassList.Update(CertificationID);
					LoadProperty(OriginalCertificationNameProperty, CertificationName);
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}
		/// <summary>
		/// Parameters shared by insert and update; each caller adds the ID parameter itself, as an
		/// output for insert and an input for update.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationName", ReadProperty(CertificationNameProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationDesc", ReadProperty(CertificationDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Validation", ReadProperty(ValidatonProperty)));
		    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}

		/// <summary>
		/// Deletes by the object's own ID through the same routine as a delete by criteria.
		/// </summary>
		[Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			DataPortal_Delete(ReadProperty(CertificationIDProperty));
		}
		/// <summary>
		/// Order: concurrency check, then the stored class links are deleted, then any foreign-key
		/// count above 0 for this ID stops the delete with DataPortalException before the
		/// certification row is removed.
		/// </summary>
		[Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(criteria);
				DeleteCertificationCertificationClass(criteria);

                if (Security.ForeignKeyInfoList.GetForeignKeyCount("CertificationID", criteria) > 0)
                {
                    throw new Csla.DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationDelete"))
				{
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", criteria));
			
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCertificationDelete, this); 
				}
			}
		}
  		/// <summary>
  		/// Fetches the stored links fresh from the database and deletes each by its own pair of
  		/// IDs, independent of any unsaved changes in this object's child list.
  		/// </summary>
  		private void DeleteCertificationCertificationClass(int certificationID)
  		{
   			TLCertificationCertificationClassList lst = TLCertificationCertificationClassList.GetTLCertificationCertificationClassList(certificationID);
   			foreach (TLCertificationCertificationClass item in lst)
				item.DeleteSelf(item.CertificationID, item.CertificationClassID);
			lst.Clear();
  		}

		/// <summary>
		/// Example: a record loaded with checksum X is edited elsewhere, so the stored row now
		/// hashes to Y. The snapshot built here has Crc32 Y, X differs, and the save throws the
		/// concurrency error. If no row is found the error is EntityNotExist instead.
		/// </summary>
		private void CheckConcurrency(int certificationID)
		{
			TLCertification current = null; 
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", certificationID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read()) 
							current = new TLCertification(dr);
					}
				}
			}
			if (object.Equals(current, null)) 
				throw new Csla.DataPortalException(string.Format(StringResources.EntityNotExist, "TLCertification"), this); 
			if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
				throw new Csla.DataPortalException(string.Format(StringResources.ConcurrencyException, "TLCertification"), this); 
		}
		/// <summary>
		/// Calls the get procedure with a name instead of an ID; ExecuteScalar returns null when no
		/// row comes back, so any returned value counts as an existing record and the save throws
		/// EntityExist.
		/// </summary>
		private void CheckInsert(string certificationName)
		{
			bool exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationName", certificationName));
					exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
			}
			if (exist) 
				throw new Csla.DataPortalException(StringResources.EntityExist, this);
		}
		/// <summary>
		/// Example: loaded as "Basic" and saved unchanged, the comparison is true and no query
		/// runs; renamed to "Advanced", CheckInsert looks for "Advanced". The comparison is
		/// case-sensitive, so changing only letter case also triggers the lookup.
		/// </summary>
		private void CheckUpdate(string certificationName)
		{
			if (certificationName.Equals(ReadProperty(OriginalCertificationNameProperty)).Equals(true))
				return;

			this.CheckInsert(certificationName);
		}




		#endregion
	}
}

using System;
using System.Data;
using System.Security;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Reflection;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Business.Reports.DataDictionary
{
	/// <summary>
	/// DatabaseObject (editable root object).<br/>
	/// Describes a database object of the data dictionary.
	/// </summary>
	[Serializable]
	public class DatabaseObject : BusinessBase<DatabaseObject>
	{
		#region Property Info

				/// <summary>
		/// Gets the Database Object ID.
		/// </summary>
		public int ObjectID
		{
			get { return GetProperty(ObjectIDProperty); } 
			set {SetProperty(ObjectIDProperty, value);}
		}


		public string ObjectName
        {
			get { return GetProperty(ObjectNameProperty); }
			set {SetProperty(ObjectNameProperty, value);}

        }

		public short ObjectType
        {

			get { return GetProperty(ObjectTypeProperty); }
			set {SetProperty(ObjectTypeProperty, value);}

		}

		public int ParentObjectID
        {
			get { return GetProperty(ParentObjectIDProperty); }
			set {SetProperty(ParentObjectIDProperty, value);}

		}

		public string Description
        {

			get { return GetProperty(DescriptionProperty); }
			set {SetProperty(DescriptionProperty,value);}

		}

		public string DataType
        {

			get { return GetProperty(DataTypeProperty); }
			set {SetProperty(DataTypeProperty,value);}

		}

		public int? Length
        {
			get { return GetProperty(LengthProperty); }
			set {SetProperty(LengthProperty,value);}

		}

		public bool? PrimaryKey
        {
			get { return GetProperty(PrimaryKeyProperty); }
			set {SetProperty(PrimaryKeyProperty,value);}

		}

		public bool? ForeignKey
        {

			get { return GetProperty(ForeignKeyProperty); }
			set {SetProperty(ForeignKeyProperty,value);}
		}

		public int? AllowNull
		{
			get { return GetProperty(AllowNullProperty); }
			set { SetProperty(AllowNullProperty, value); }
		}

        public string WebTableName
        {
            get { return GetProperty(WebTableNameProperty); }
            set { SetProperty(WebTableNameProperty, value); }
        }

        public string WebColumnMapping
        {
            get { return GetProperty(WebColumnMappingProperty); }
            set { SetProperty(WebColumnMappingProperty, value); }
        }

        public string MappingDescription
        {
            get { return GetProperty(MappingDescriptionProperty); }
            set { SetProperty(MappingDescriptionProperty, value); }
        }

        public int WebTableID
        {
            get { return GetProperty(WebTableIDProperty); }
            set { SetProperty(WebTableIDProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// These registrations sit below the properties that use them. That works only because
        /// static readonly fields are all initialised before any instance property is read.
        /// </summary>
        private static readonly PropertyInfo<int> ObjectIDProperty = RegisterProperty<int>(c => c.ObjectID);
        private static readonly PropertyInfo<string> ObjectNameProperty = RegisterProperty<string>(c => c.ObjectName);
        private static readonly PropertyInfo<short> ObjectTypeProperty = RegisterProperty<short>(c => c.ObjectType);
        private static readonly PropertyInfo<int> ParentObjectIDProperty = RegisterProperty<int>(c => c.ParentObjectID);
        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        private static readonly PropertyInfo<string> DataTypeProperty = RegisterProperty<string>(c => c.DataType);
        private static readonly PropertyInfo<int?> LengthProperty = RegisterProperty<int?>(c => c.Length);
        private static readonly PropertyInfo<bool?> PrimaryKeyProperty = RegisterProperty<bool?>(c => c.PrimaryKey);
        private static readonly PropertyInfo<bool?> ForeignKeyProperty = RegisterProperty<bool?>(c => c.ForeignKey);
        private static readonly PropertyInfo<int?> AllowNullProperty = RegisterProperty<int?>(c => c.AllowNull);
        private static readonly PropertyInfo<string> WebTableNameProperty = RegisterProperty<string>(c => c.WebTableName);
        private static readonly PropertyInfo<string> WebColumnMappingProperty = RegisterProperty<string>(c => c.WebColumnMapping);
        private static readonly PropertyInfo<string> MappingDescriptionProperty = RegisterProperty<string>(c => c.MappingDescription);
        private static readonly PropertyInfo<int> WebTableIDProperty = RegisterProperty<int>(c => c.WebTableID);
        /// <summary>
        /// Creates a new <see cref="DatabaseObject"/> object.
        /// </summary>
        private DatabaseObject()
		{
			// Prevent direct creation
		}

		/// <summary>
		/// Loads a <see cref="DatabaseObject"/> object from the given SafeDataReader.
		/// </summary>
		/// <param name="rdr">The SafeDataReader to use.</param>
		internal DatabaseObject(SafeDataReader rdr)
		{
			// MarkOld flags the object as already persisted, so a later Save goes to
			// DataPortal_Update rather than an insert. Because Fetch uses LoadProperty, loading
			// the row afterwards does not mark the object dirty again.
			MarkOld();
			Fetch(rdr);
		}

		#endregion

		#region Access Control
		/// <summary>
		/// Returns a <see cref="Boolean"/> indicating whether the current
		/// user is authorized to get the <see cref="DatabaseObject"/> object.
		/// </summary>
		/// <returns>
		/// A value indicating if the user is authorized to get the object.
		/// </returns>
		public static bool CanGetObject()
        {
            return true;
        }

		/// <summary>
		/// Returns a <see cref="Boolean"/> indicating whether the current
		/// user is authorized to change the <see cref="DatabaseObject"/> object.
		/// </summary>
		/// <returns>
		/// A value indicating if the user is authorized to change the object.
		/// </returns>
		public static bool CanEditObject()
        {
            return true;
        }

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Loads a <see cref="DatabaseObject"/> object based on the given object ID and type.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="DatabaseObject"/> object.</returns>
		public static DatabaseObject GetDatabaseObject(int objectID, short? typeID)
        {
            // CanGetObject always returns true here, so this check never throws as written. It
            // stays as the single place to add view permission rules.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "DatabaseObject"));

            // A null typeID is passed through to the stored procedure unchanged as @p_ObjectType.
            ModelCriteria criteria = new ModelCriteria(objectID, typeID);

            // DataPortal.Fetch runs DataPortal_Fetch with this criteria, possibly on an
            // application server. That is why ModelCriteria is marked Serializable.
            return DataPortal.Fetch<DatabaseObject>(criteria);
        }

		#region Saving

		/// <summary>
		/// Saves a <see cref="DatabaseObject"/> object.
		/// </summary>
		/// <returns>A new <see cref="DatabaseObject"/> reference.</returns>
		public new DatabaseObject Save()
		{
			// CanEditObject always returns true, so no caller is currently refused an update.
			if (!CanEditObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "DatabaseObject"));
			return base.Save();
		}

		/// <summary>
		/// Updates the description and mapping description of the object in the database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			// BypassPropertyChecks lets the properties below be read without running authorization
			// rules during persistence.
			using (BypassPropertyChecks)
			{
				using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
				{
					// Only Description and MappingDescription are written back, keyed by ObjectID.
					// Changes to any other property are lost when the object is saved.
					using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TableInformationUpdate"))
					{
						
						command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_Description", Description));
                        command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_MappingDescription", MappingDescription));
                        command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ObjectID", ObjectID));


                        // The rows-affected count is not checked. An ObjectID that matches no row
                        // still returns without error.
                        command.ExecuteNonQuery();
					}
				}
			}

		}

		#endregion
		#endregion // Data Access

		#region Fetch
		/// <summary>
		/// Loads a <see cref="DatabaseObject"/> object from the database,
		/// based on the given criteria.
		/// </summary>
		/// <param name="modelCriteria">Object ID and object type</param>
		private void DataPortal_Fetch(ModelCriteria modelCriteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.ObjectInformationGet"))
                {
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ObjectID", modelCriteria.ObjectID));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ObjectType", modelCriteria.ObjectType));

                    using (var dr = new SafeDataReader(command.ExecuteReader()))
                    {
                        // Only the first row is used. If nothing comes back, an exception is
                        // thrown rather than returning an empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.DatabaseObjectGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="DatabaseObject"/> object from the given SafeDataReader.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(ObjectIDProperty, rdr.GetInt32("ObjectID"));
            LoadProperty(ObjectNameProperty, rdr.GetString("ObjectName"));
            LoadProperty(ObjectTypeProperty, rdr.GetInt16("ObjectType"));
            LoadProperty(ParentObjectIDProperty, rdr.GetInt32("ParentObjectID"));
            LoadProperty(DescriptionProperty, rdr.GetString("Description"));
            LoadProperty(DataTypeProperty, rdr.GetString("DataType"));
            // Length, PrimaryKey, ForeignKey and AllowNull are nullable properties, but they are
            // loaded through non-nullable getters. A database NULL in these columns reaches the
            // object as the reader's default value, not as null.
            LoadProperty(LengthProperty, rdr.GetInt32("Length"));
            LoadProperty(PrimaryKeyProperty, rdr.GetBoolean("PrimaryKey"));
            LoadProperty(ForeignKeyProperty, rdr.GetBoolean("ForeignKey"));
            LoadProperty(AllowNullProperty, rdr.GetInt32("AllowNull"));
            LoadProperty(WebTableNameProperty, rdr.GetString("WebTableName"));
            LoadProperty(WebColumnMappingProperty, rdr.GetString("WebColumnMapping"));
            LoadProperty(MappingDescriptionProperty, rdr.GetString("MappingDescription"));
            LoadProperty(WebTableIDProperty, rdr.GetInt32("WebTableID"));
        }
		#endregion // Data Access

		#region ModelCriteria

		/// <summary>
		/// Serializable is required because the criteria crosses the data portal boundary.
		/// </summary>
		[Serializable]
		private class ModelCriteria
		{
			private readonly int _objectID;

			private readonly short? _objectType;

			#region Properties

			public int ObjectID
			{
				get { return _objectID; }
			}

			public short? ObjectType
			{
				get { return _objectType; }
			}

			#endregion // Properties

			public ModelCriteria(int objectID, short? objectType)
			{
				_objectID = objectID;
				_objectType = objectType;
			}
		}
		#endregion // ModelCriteria

	}
}

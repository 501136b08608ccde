/*
 * Holds one read-only fuel import layout row, which ties a field to a configuration with a start
 * position, an optional length and a format. GetInfo goes through the data portal to
 * DataPortal_Fetch(int). That method calls "faster.FuelImportLayoutGet" for a single layout id and
 * copies the first row through Fetch(NullableDataReader). FuelImportLayoutInfoList builds its
 * items with the internal reader constructor instead. Created and modified dates are stored raw
 * and converted by Function.ToLocalTime on each read.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Linq.Expressions;

namespace FASTER.BusinessInfo.Fuel
{
	/// <summary>
	/// Summary description for FuelImportLayoutInfo.
	/// </summary>
	[Serializable]
	public class FuelImportLayoutInfo : ReadOnlyBase<FuelImportLayoutInfo>
	{
		/// <summary>
		/// These properties are registered with explicit names and display labels. FieldDesc below
		/// uses the lambda form instead.
		/// </summary>
		private static readonly PropertyInfo<int> FuelImportLayoutIDProperty = RegisterProperty<int>(typeof(FuelImportLayoutInfo), new PropertyInfo<int>("FuelImportLayoutID", "Fuel Import Layout ID"));
		private static readonly PropertyInfo<int> FuelImportConfigurationIDProperty = RegisterProperty<int>(typeof(FuelImportLayoutInfo), new PropertyInfo<int>("FuelImportConfigurationID", "Fuel Import Configuration ID"));
		private static readonly PropertyInfo<int> FieldIDProperty = RegisterProperty<int>(typeof(FuelImportLayoutInfo), new PropertyInfo<int>("FieldID", "Field ID"));
		private static readonly PropertyInfo<string> FieldFormatProperty = RegisterProperty<string>(typeof(FuelImportLayoutInfo), new PropertyInfo<string>("FieldFormat", "Field Format"));
		/// <summary>
		/// Nullable because Fetch reads it with GetNullableInt32. StartValue is read as a plain
		/// int, so a database null cannot be held there.
		/// </summary>
		private static readonly PropertyInfo<int?> LengthValueProperty = RegisterProperty<int?>(typeof(FuelImportLayoutInfo), new PropertyInfo<int?>("LengthValue", "Length Value"));
		private static readonly PropertyInfo<int> StartValueProperty = RegisterProperty<int>(typeof(FuelImportLayoutInfo), new PropertyInfo<int>("StartValue", "Start Value"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(FuelImportLayoutInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(FuelImportLayoutInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(FuelImportLayoutInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(FuelImportLayoutInfo), new PropertyInfo<int>("CreatedUserID", "Creatred User ID"));
		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(FuelImportLayoutInfo), new PropertyInfo<int>("ModifiedUserID", "Modified By User ID"));
		/// <summary>
		/// Public, unlike the other property fields. It is set only through the FieldDesc private
		/// setter.
		/// </summary>
		public static readonly PropertyInfo<string> FieldDescProperty = RegisterProperty<string>(c => c.FieldDesc);

		#region Properties

		public int FuelImportLayoutID
		{
			get{ return GetProperty(FuelImportLayoutIDProperty); }
		}

		public int FuelImportConfigurationID
		{
			get{ return GetProperty(FuelImportConfigurationIDProperty); }
		}

		public int FieldID
		{
			get{ return GetProperty(FieldIDProperty); }
		}

		public string FieldFormat
		{
			get{ return GetProperty(FieldFormatProperty); }
		}

		public int? LengthValue
		{
			get{ return GetProperty(LengthValueProperty); }
		}

		public int StartValue
		{
			get{ return GetProperty(StartValueProperty); }
		}

		public bool IsObsolete
		{
			get{ return GetProperty(IsObsoleteProperty); }
		}

		public DateTime CreatedDate
		{
			// The stored value is the one read from the database. This getter returns it converted
			// by Function.ToLocalTime.
			get{ return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}

		public DateTime ModifiedDate
		{
			get{ return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}

		public int CreatedUserID
		{
			get{ return GetProperty(CreatedUserIDProperty); }
		}

		public int ModifiedUserID
		{
			get{ return GetProperty(ModifiedUserIDProperty); }
        }
        public string FieldDesc{
            get{ return GetProperty(FieldDescProperty);}
            // The private setter uses LoadProperty, so Fetch can fill it without CSLA
            // authorization or rule checks.
            private set { LoadProperty(FieldDescProperty, value);}
        }
		#endregion


		#region Constructor
		private FuelImportLayoutInfo()
		{
			/* force use of factory methods */
        }
        /// <summary>
        /// Fills the object from the reader's current row without moving the reader. The list class
        /// calls this once per row it reads.
        /// </summary>
        internal FuelImportLayoutInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }

        #endregion

		#region Factory Methods

		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// The layout id passed here reaches DataPortal_Fetch(int) as its criteria.
		/// </summary>
		public static FuelImportLayoutInfo GetInfo(int fuelImportLayoutID)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLayoutInfo"));

			return DataPortal.Fetch<FuelImportLayoutInfo>(fuelImportLayoutID);
		}
		#endregion

		#region Data Access

		/// <summary>
		/// Looks up one layout by its own id. The list class uses the same procedure with a
		/// configuration id instead.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{

			using(ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using(CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_FuelImportLayoutID", criteria));
					using(NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{

						// Only the first row is copied. An empty result leads to the
						// DataPortalException below instead of an empty object.
						if (dr.Read())
						{
							Fetch(dr);

							return;
						}

						throw new DataPortalException(ExceptionResources.FuelImportLayoutInfoGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Each column is read by name, so every name used here must be present in each result set
		/// this method reads.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(FuelImportLayoutIDProperty, dr.GetInt32("FuelImportLayoutID"));
			LoadProperty(FuelImportConfigurationIDProperty, dr.GetInt32("FuelImportConfigurationID"));
			LoadProperty(FieldIDProperty, dr.GetInt32("FieldID"));
			// FieldFormat may be null in the database, and GetNullableString keeps it null.
			LoadProperty(FieldFormatProperty, dr.GetNullableString("FieldFormat"));
			LoadProperty(StartValueProperty, dr.GetInt32("StartValue"));
			LoadProperty(LengthValueProperty, dr.GetNullableInt32("LengthValue"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // FieldDesc is read with GetString, not with a nullable reader method.
            this.FieldDesc = dr.GetString("FieldDesc");

        }
		#endregion
	}
}

/*
 * Read-only view of one account-table lookup row, loaded by ID through the DataPortal and the
 * faster.TLAccountTableGet procedure, or built directly from a reader row by
 * TLAccountTableInfoList. Unlike the editable TLAccountTable, it keeps no original names or
 * checksum, because it is never saved.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLAccountTableInfo : ReadOnlyBase<TLAccountTableInfo>
	{

		#region Business Properties
 
		private static readonly PropertyInfo<int> AccountTableIDProperty =
			RegisterProperty<int>(typeof(TLAccountTableInfo), new PropertyInfo<int>("AccountTableID", "Account Table ID"));

		/// <summary>
		/// Marks AccountTableID as the key for data-bound components.
		/// </summary>
		[System.ComponentModel.DataObjectField(true, false)]
		public int AccountTableID
		{
			get { return GetProperty(AccountTableIDProperty); }
		}

		private static readonly PropertyInfo<string> SchemaNameProperty =
			RegisterProperty<string>(typeof(TLAccountTableInfo), new PropertyInfo<string>("SchemaName", "Schema Name"));

		public string SchemaName
		{
			get { return GetProperty(SchemaNameProperty); }
		}

		private static readonly PropertyInfo<string> TableNameProperty =
			RegisterProperty<string>(typeof(TLAccountTableInfo), new PropertyInfo<string>("TableName", "Table Name"));

		public string TableName
		{
			get { return GetProperty(TableNameProperty); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty =
			RegisterProperty<bool>(typeof(TLAccountTableInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		protected override object GetIdValue()
		{
			return ReadProperty<int>(AccountTableIDProperty);
		}

		#endregion
		#region Constructor

		// constructor class
		private TLAccountTableInfo()
		{
		}

		//construct object from data reader
		internal TLAccountTableInfo(NullableDataReader dr)
		{

			// TLAccountTableInfoList calls this once for each reader row, so the reader must
			// already be positioned on a row.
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

		//given primary key, retrieved corresponding 
		public static TLAccountTableInfo GetInfo( int accountTableID )
		{
			if (!CanGetObject()) 
			{
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountTableInfo"));
			}
			// The int argument makes the DataPortal call DataPortal_Fetch(int).
			return DataPortal.Fetch<TLAccountTableInfo>(accountTableID);

		}
		
		#endregion
		
		#region Data Access

		//load business object from database
		private void DataPortal_Fetch(int criteria)
		{
			using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountTableGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AccountTableID", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// A key with no matching row throws rather than returning an empty object.
						if (dr.Read())
							Fetch(dr);
						else
							throw new Csla.DataPortalException(ExceptionResources.TLAccountTableInfoGet, this);
					}
				}
			}

		}


		//populate business obj from datareader
		private void Fetch(NullableDataReader dr)
		{

			// Reads the same four columns as TLAccountTable.Fetch, without computing originals or
			// a checksum.
			LoadProperty<int>(AccountTableIDProperty, dr.GetInt32("AccountTableID"));
			LoadProperty<string>(SchemaNameProperty, dr.GetString("SchemaName"));
			LoadProperty<string>(TableNameProperty, dr.GetString("TableName"));
			LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

		}
		#endregion
	}
}

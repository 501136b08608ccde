/*
 * Read-only view of one part type row, fetched by ID or by description through the
 * faster.TLPartTypeGet stored procedure, plus a lookup that returns only the ID for a description.
 * The GetInfo overloads pass an int or a string to the data portal, which picks the
 * DataPortal_Fetch overload with the matching parameter type. Both overloads load the first
 * returned row through Fetch and throw when there is none. TLPartTypeInfoList builds these objects
 * row by row through the internal reader constructor.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Lookup Part TypeInfo displays basic, non-editable info
	/// </summary>
	[Serializable()]
	public class TLPartTypeInfo : ReadOnlyBase<TLPartTypeInfo>
	{
		#region  Member Variables/Properties/Fields

		private static readonly PropertyInfo<int> PartTypeIDProperty = RegisterProperty(typeof(TLPartTypeInfo), new PropertyInfo<int>("PartTypeID", "Part Type ID"));
		public int PartTypeID
		{
			get { return GetProperty(PartTypeIDProperty); }
		}

		private static readonly PropertyInfo<string> PartTypeDescProperty = RegisterProperty(typeof(TLPartTypeInfo), new PropertyInfo<string>("PartTypeDesc", "Part Type Description"));
		public string PartTypeDesc
		{
			get { return GetProperty(PartTypeDescProperty); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(TLPartTypeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		/// <summary>
		/// Extended description; Fetch fills it with a copy of PartTypeDesc, so the two are always
		/// equal.
		/// </summary>
		private static readonly PropertyInfo<string> PartTypeDescExProperty = RegisterProperty(typeof(TLPartTypeInfo), new PropertyInfo<string>("PartTypeDescEx", "Part Type Description Extended"));
		public string PartTypeDescEx
		{
			get { return GetProperty(PartTypeDescExProperty); }
		}
		#endregion

		#region  Factory Methods

		private TLPartTypeInfo()
		{
			/* Require use of factory methods */
		}

		/// <summary>
		/// Used by TLPartTypeInfoList to build one item per row; the reader must already be
		/// positioned on a row.
		/// </summary>
		internal TLPartTypeInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}
		protected override object GetIdValue()
		{
			return ReadProperty(PartTypeIDProperty);
		}

		/// <summary>
		/// Returns true unconditionally, so the SecurityException in GetInfo is never thrown as
		/// written.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Gets a TLPartTypeInfo object
		/// </summary>
		/// <param name="partTypeID">the id to use to get the object from the database.</param>
		/// <returns>
		/// A TLPartTypeInfo object will be returned if a matching id is found.  
		/// </returns>
		public static TLPartTypeInfo GetInfo(int partTypeID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartTypeInfo"));

			TLPartTypeInfo result;
			result = DataPortal.Fetch<TLPartTypeInfo>(partTypeID);

			return result;
		}

		/// <summary>
		/// The string criteria routes to DataPortal_Fetch(string), which queries by description
		/// instead of ID.
		/// </summary>
		public static TLPartTypeInfo GetInfo(string PartTypeDesc)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartTypeInfo"));

			TLPartTypeInfo result;
			result = DataPortal.Fetch<TLPartTypeInfo>(PartTypeDesc);

			return result;
		}
		#endregion

		#region  Data Access

		/// <summary>
		/// Loads object by criteria.
		/// </summary>
		/// <param name="criteria">The criteria.</param>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeID", criteria));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Only the first row is used; if there is none, the ID does not exist and
						// a DataPortalException is thrown.
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLPartTypeInfo, this);
					}
				}
			}
		}

		/// <summary>
		/// Loads object by criteria.
		/// </summary>
		private void DataPortal_Fetch(string criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeGet"))
				{
					// Same procedure as the ID fetch, queried with the description parameter
					// instead.
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeDesc", criteria));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLPartTypeInfo, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(PartTypeIDProperty, dr.GetInt32("PartTypeID"));
			LoadProperty(PartTypeDescProperty, dr.GetString("PartTypeDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(PartTypeDescExProperty, ReadProperty(PartTypeDescProperty));
		}

		/// <summary>
		/// Runs GetPartTypeIDCommand through the data portal and returns the ID it carried back.
		/// </summary>
		public static int GetPartTypeID(string partTypeDesc)
		{
			return DataPortal.Execute<GetPartTypeIDCommand>(new GetPartTypeIDCommand(partTypeDesc)).PartTypeID;
		}

		[Serializable()]
		private class GetPartTypeIDCommand : CommandBase<GetPartTypeIDCommand>
		{
			/// <summary>
			/// Input sent with the command through the data portal; _partTypeID carries the result
			/// back.
			/// </summary>
			private readonly string _partTypeDesc;
			private int _partTypeID;

			public int PartTypeID
			{
				get
				{
					return _partTypeID;
				}
			}

			public GetPartTypeIDCommand(string partTypeDesc)
			{
				_partTypeDesc = partTypeDesc;
			}

			protected override void DataPortal_Execute()
			{
				using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
				{
					using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeGet"))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeDesc", _partTypeDesc));

						// ExecuteScalar gives the first column of the first row. Only a non-null
						// result is converted, so a description with no row leaves _partTypeID at
						// 0.
						object partTypeID = cmd.ExecuteScalar();
						if (partTypeID != null)
							_partTypeID = Convert.ToInt32(partTypeID);
					}
				}
			}
		}
		#endregion
	}
}

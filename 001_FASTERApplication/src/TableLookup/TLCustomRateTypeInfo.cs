/*
 * Read-only view of one custom rate type record. It is loaded either by code through GetInfo and
 * the data portal, or from an already positioned reader through the internal constructor. Both
 * paths end in Fetch, which copies the ID, code, description and obsolete flag, then builds a
 * combined display string from description and code.
 */
namespace FASTER.Application.TableLookup
{
	using System;
	using System.Security;
		using Csla;
		using FASTER.Application.Common;
		using FASTER.Application.Security;

	#region - TLCustomRateTypeInfo -
	[Serializable]
	public class TLCustomRateTypeInfo : ReadOnlyBase<TLCustomRateTypeInfo>
	{
		#region - Property Regions -
		private static readonly PropertyInfo<int> CustomRateTypeIDProperty = RegisterProperty<int>(typeof(TLCustomRateTypeInfo), new PropertyInfo<int>("CustomRateTypeID", "Custom Rate Type ID"));
		public int CustomRateTypeID
		{
			get { return GetProperty<int>(CustomRateTypeIDProperty); }
		}

		private static readonly PropertyInfo<string> CustomRateTypeProperty = RegisterProperty<string>(typeof(TLCustomRateTypeInfo), new PropertyInfo<string>("CustomRateType", "Custom Rate Type"));
		public string CustomRateType
		{
			get { return GetProperty<string>(CustomRateTypeProperty); }
		}

		private static readonly PropertyInfo<string> CustomRateTypeDescProperty = RegisterProperty<string>(typeof(TLCustomRateTypeInfo), new PropertyInfo<string>("CustomRateTypeDesc", "Custom Rate Type Description"));
		public string CustomRateTypeDesc
		{
			get { return GetProperty<string>(CustomRateTypeDescProperty); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLCustomRateTypeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return GetProperty<bool>(IsObsoleteProperty); }
		}

		private static readonly PropertyInfo<string> CustomRateTypeDescExProperty = RegisterProperty<string>(typeof(TLCustomRateTypeInfo), new PropertyInfo<string>("CustomRateTypeDescEx", "Custom Rate Type Description Extended"));
		public string CustomRateTypeDescEx
		{
			get { return GetProperty<string>(CustomRateTypeDescExProperty); }
		}
		#endregion

		#region - Constructors -
		private TLCustomRateTypeInfo()
		{ }

		/// <summary>
		/// Internal, so other types in the assembly can build items from a reader they are already
		/// iterating. The reader must be positioned on a row, since Fetch reads its columns
		/// directly.
		/// </summary>
		internal TLCustomRateTypeInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}
		#endregion

		#region - Factory Methods -
		protected override object GetIdValue()
		{
			// Identity is the code string, as in the editable TLCustomRateType.
			return (this.ReadProperty<string>(CustomRateTypeProperty));
		}

		public static bool CanGetObject()
		{
			// Returns true unconditionally, so the guard in GetInfo never throws as written.
			return true;
		}

		public static TLCustomRateTypeInfo GetInfo(string customRateType)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomRateTypeInfo"));
			}

			// Routes to DataPortal_Fetch(string), with the code as the criteria.
			return Csla.DataPortal.Fetch<TLCustomRateTypeInfo>(customRateType);
		}
		#endregion

		#region - Data Access Portal -

		private void DataPortal_Fetch(string criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeGet"))
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType", criteria));

				using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true))) 
				{
					// Only the first returned row is read. No row throws DataPortalException with
					// the TLCustomRateTypeInfoGet message.
					if (dr.Read())
					{
						Fetch(dr);
					}
					else
					{
						throw new DataPortalException(ExceptionResources.TLCustomRateTypeInfoGet, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader dr)
		{
			this.LoadProperty<int>(CustomRateTypeIDProperty, dr.GetInt32("CustomRateTypeID"));
			this.LoadProperty<string>(CustomRateTypeProperty, dr.GetString("CustomRateType"));
			this.LoadProperty<string>(CustomRateTypeDescProperty, dr.GetString("CustomRateTypeDesc"));
			this.LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// Built from values just loaded, so it must come after them. For example, description
			// "Weekend Rate" and code "WKD" give "Weekend Rate [WKD]".
			this.LoadProperty<string>(CustomRateTypeDescExProperty, string.Format("{0} [{1}]", this.ReadProperty<string>(CustomRateTypeDescProperty), this.ReadProperty<string>(CustomRateTypeProperty)));
		}

		#endregion
	}
	#endregion
}

using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

using ExceptionResources = FASTER.Application.Common.ExceptionResources;
namespace FASTER.Application.TableLookup
{
	#region TLAssetRoleInfo

	/// <summary>
	/// TLAssetRoleInfo (read only object).<br/>
	/// This is a generated <see cref="TLAssetRoleInfo"/> business object.
	/// </summary>
	[Serializable]
	public class TLAssetRoleInfo : ReadOnlyBase<TLAssetRoleInfo>
	{
		#region Business Properties

		/// <summary>
		/// Read-only view of one asset role; every property is set only in Fetch.
		/// </summary>
		private static readonly PropertyInfo<int> AssetRoleIDProperty = RegisterProperty<int>(p => p.AssetRoleID, "Asset Role ID");
		/// <summary>
		/// Gets the Asset Role I.
		/// </summary>
		/// <value>The Asset Role I.</value>
		public int AssetRoleID
		{
			get
			{
				return GetProperty(AssetRoleIDProperty);
			}
		}

		private static readonly PropertyInfo<string> AssetRoleDescProperty = RegisterProperty<string>(p => p.AssetRoleDesc, "Asset Role Description");
		/// <summary>
		/// Gets the Asset Role Desc.
		/// </summary>
		/// <value>The Asset Role Desc.</value>
		public string AssetRoleDesc
		{
			get
			{
				return GetProperty(AssetRoleDescProperty);
			}
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(p => p.IsObsolete, "Is Obsolete");
		/// <summary>
		/// Gets the Is Obsolete.
		/// </summary>
		/// <value>The Is Obsolete.</value>
		public bool IsObsolete
		{
			get
			{
				return GetProperty(IsObsoleteProperty);
			}
		}

		/// <summary>
		/// Display text built on load from the description and the ID.
		/// </summary>
		private static readonly PropertyInfo<String> AssetRoleDescExProperty = RegisterProperty<string>(p => p.AssetRoleDescEx, "Asset Role Description Extended");
		public string AssetRoleDescEx
		{
			get { return GetProperty(AssetRoleDescExProperty); }
		}
		#endregion

		#region Object Authorization

		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Loads a <see cref="TLAssetRoleInfo"/> object, based on given parameters.
		/// </summary>
		/// <param name="assetRoleID">The Asset Role I.</param>
		/// <returns>A reference to the fetched <see cref="TLAssetRoleInfo"/> object.</returns>
		public static TLAssetRoleInfo GetInfo(int assetRoleID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetRoleInfo"));
			return DataPortal.Fetch<TLAssetRoleInfo>(assetRoleID);
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Forces creation through GetInfo or the internal reader constructor used by the list.
		/// </summary>
		private TLAssetRoleInfo() { /* require use of factory methods */ }

		/// <summary>
		/// Loads a <see cref="TLAssetRoleInfo"/> object from the given <see cref="NullableDataReader"/>.
		/// </summary>
		/// <param name="dr">The <see cref="NullableDataReader"/>to use.</param>
		internal TLAssetRoleInfo(NullableDataReader dr)
		{
			// Unlike the editable object, no MarkOld call is needed here, since read-only objects
			// are never saved.
			Fetch(dr);
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Loads a <see cref="TLAssetRoleInfo"/> object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The primary key value.</param>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetRoleGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleID", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
							throw new DataPortalException(ExceptionResources.TLAssetRoleInfoGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Loads a <see cref="TLAssetRoleInfo"/> object from the given NullableDataReader.
		/// </summary>
		/// <param name="dr">The NullableDataReader to use.</param>
		private void Fetch(NullableDataReader dr)
		{
			// Value properties
			LoadProperty(AssetRoleIDProperty, dr.GetInt32("AssetRoleID"));
			LoadProperty(AssetRoleDescProperty, dr.GetString("AssetRoleDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// Must come after the description and ID loads, because it formats both. Example:
			// description "Driver" with ID 7 gives "Driver [7]".
			LoadProperty(AssetRoleDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetRoleDescProperty), ReadProperty(AssetRoleIDProperty)));
		}

		#endregion
	}
	#endregion
}

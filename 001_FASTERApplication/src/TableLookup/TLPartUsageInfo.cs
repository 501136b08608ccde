/*
 * Read-only view of one part-usage row. It is fetched by code and description through
 * faster.TLPartUsageGet, or built directly from a reader row by TLPartUsageInfoList. Alongside the
 * stored columns it derives PartUsageDescEx, a display string combining code and description.
 * GetInfo checks CanGetObject, then the data portal runs DataPortal_Fetch(Criteria), which throws
 * when no row comes back.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	[Serializable()]
	public class TLPartUsageInfo: ReadOnlyBase<TLPartUsageInfo>
	{
		#region Public Properties

		private static readonly PropertyInfo<int> PartUsageIDProperty = RegisterProperty<int>(typeof(TLPartUsageInfo), new PropertyInfo<int>("PartUsageID", "Part Usage ID"));
		public int PartUsageID
		{
			get { return GetProperty(PartUsageIDProperty); }
		}
		private static readonly PropertyInfo<string> PartUsageProperty = RegisterProperty<string>(typeof(TLPartUsageInfo), new PropertyInfo<string>("PartUsage", "Part Usage"));
		public string PartUsage
		{
			get { return GetProperty(PartUsageProperty); }
		}
		private static readonly PropertyInfo<string> PartUsageDescProperty = RegisterProperty<string>(typeof(TLPartUsageInfo), new PropertyInfo<string>("PartUsageDesc", "Part Usage Description"));
		public string PartUsageDesc
		{
			get { return GetProperty(PartUsageDescProperty); }
		}
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLPartUsageInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		/// <summary>
		/// Derived in Fetch and never stored: the code followed by the description in brackets.
		/// </summary>
		private static readonly PropertyInfo<string> PartUsageDescExProperty = RegisterProperty<string>(typeof(TLPartUsageInfo), new PropertyInfo<string>("PartUsageDescEx", "Part Usage Description Extended"));
		public string PartUsageDescEx
		{
			get { return GetProperty(PartUsageDescExProperty); }
		}

        #endregion

        #region - BO overrides -
		/// <summary>
		/// Identity is the code, as in TLPartUsage.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(PartUsageProperty);
		}
		#endregion
		#region Authorization Rules

		/// <summary>
		/// Returns true as written, so the SecurityException in GetInfo is not thrown.
		/// </summary>
		public static bool CanGetObject()
		{
		    return true;
		}
		#endregion
		#region Factory Methods

		private TLPartUsageInfo()
		{ /* require use of factory methods */ }

		/// <summary>
		/// Used by TLPartUsageInfoList to build one item per row; the reader must already be
		/// positioned on a row.
		/// </summary>
		internal TLPartUsageInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		public static TLPartUsageInfo GetInfo(string partUsage, string partUsageDesc)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartUsageInfo"));
			return DataPortal.Fetch<TLPartUsageInfo>(new Criteria(partUsage, partUsageDesc));
		}

        #endregion

		#region Criteria
		/// <summary>
		/// Serializable criteria carrying the code and description through the data portal.
		/// </summary>
		[Serializable]
		private class Criteria
		{
			private readonly string _partUsage = string.Empty;
			private readonly string _partUsageDesc = string.Empty;

			public Criteria(string partUsage, string partUsageDesc)
			{
				_partUsage = partUsage;
				_partUsageDesc = partUsageDesc;
			}
			public string PartUsage
			{
				get { return _partUsage; }
			}
			public string PartUsageDesc
			{
				get { return _partUsageDesc; }
			}

		}
		#endregion
		#region DataPortal Methods

		/// <summary>
		/// A missing row raises a DataPortalException rather than returning an empty view.
		/// </summary>
		private void DataPortal_Fetch(Criteria criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsage", criteria.PartUsage));
					cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsageDesc", criteria.PartUsageDesc));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							Fetch(dr);
						else
							throw new Csla.DataPortalException(ExceptionResources.TLPartUsageInfoGet, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(PartUsageIDProperty, dr.GetInt32("PartUsageID"));
			LoadProperty(PartUsageProperty, dr.GetString("PartUsage"));
			LoadProperty(PartUsageDescProperty, dr.GetString("PartUsageDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// Built after code and description are loaded; for example, code "ABC" and description
			// "Assembly" give "ABC [Assembly]".
			LoadProperty(PartUsageDescExProperty, String.Format("{0} [{1}]", ReadProperty(PartUsageProperty), ReadProperty(PartUsageDescProperty)));
		}
		#endregion
	}
}

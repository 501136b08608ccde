#region "Using statements"

using FASTER.Application.Common;
using System;
using Csla;
using System.Data;
using Csla.Serialization;
using System.Security;

#endregion

namespace FASTER.Application.TableLookup
{
	/// <summary>
	///     Represents Diversity code table information.
	/// </summary>
	[Serializable]
	public class TLDiversityCodeInfo : ReadOnlyBase<TLDiversityCodeInfo>
	{
		#region "Variable definitions"

		#region "Properties"

		private static readonly PropertyInfo<int> DiversityCodeIDProperty =
			RegisterProperty(new PropertyInfo<int>("DiversityCodeID", "Diversity Code ID"));

		/// <summary>
		///     Gets the Diversity Code ID value.
		/// </summary>
		public int DiversityCodeID
		{
			get { return GetProperty(DiversityCodeIDProperty); }
		}

		private static readonly PropertyInfo<string> DiversityCodeProperty =
			RegisterProperty(new PropertyInfo<string>("DiversityCode", "Diversity Code"));

		/// <summary>
		///     Gets the Diversity Code value.
		/// </summary>
		public string DiversityCode
		{
			get { return GetProperty(DiversityCodeProperty); }
		}

		private static readonly PropertyInfo<string> DiversityCodeDescProperty =
			RegisterProperty(new PropertyInfo<string>("DiversityCodeDesc", "Diversity Code Description"));

		/// <summary>
		///     Gets the Diversity Code Description value.
		/// </summary>
		public string DiversityCodeDesc
		{
			get { return GetProperty(DiversityCodeDescProperty); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty =
			RegisterProperty(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

		/// <summary>
		///     Gets the Is Obsolete value.
		/// </summary>
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		private static readonly PropertyInfo<string> DiversityCodeExProperty =
			RegisterProperty(new PropertyInfo<string>("DiversityCodeEx", "Diversity Code Extended"));

		/// <summary>
		///     Gets the Type of DiversityCode Extended value.
		/// </summary>
		public string DiversityCodeEx
		{
			get { return GetProperty(DiversityCodeExProperty); }
		}

		#endregion

		#endregion

		#region "Constructors"

		/// <summary>
		///     Constructor.
		/// </summary>
		private TLDiversityCodeInfo()
		{
			/* Force use of factory methods */
		}

		/// <summary>
		///     Constructor.
		/// </summary>
		internal TLDiversityCodeInfo(NullableDataReader dr)
		{
			// No MarkOld here because a read-only object has no save state.
			Fetch(dr);
		}

		#endregion

		#region "Standard methods"

		protected override object GetIdValue()
		{
			return ReadProperty(DiversityCodeIDProperty);
		}

		#endregion

		#region "Factory Methods"

		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		///     Gets an existing <see cref="TLDiversityCodeInfo" />.
		/// </summary>
		/// <returns>A reference to the fetched object.</returns>
		public static TLDiversityCodeInfo GetInfo(int diversityCodeID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDiversityCodeInfo"));

			// An ID with no row makes DataPortal_Fetch throw instead of returning an empty object.
			return DataPortal.Fetch<TLDiversityCodeInfo>(diversityCodeID);
		}

		#endregion

		#region "Data Access Methods"

		/// <summary>
		///     Fetches the Diversity code table information.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCodeID", criteria));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(CommandBehavior.CloseConnection)))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.TLDiversityCodeInfoGet, this);
						}
					}
				}
			}
		}

		/// <summary>
		///     Loads a <see cref="TLDiversityCodeInfo" /> object from the current row of the passed in data reader.
		/// </summary>
		/// <param name="dr">The DataReader to use.</param>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(DiversityCodeIDProperty, dr.GetInt32("DiversityCodeID"));
			LoadProperty(DiversityCodeProperty, dr.GetString("DiversityCode"));
			LoadProperty(DiversityCodeDescProperty, dr.GetString("DiversityCodeDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// DiversityCodeEx joins ID and code for display, for example ID 7 and code "AB" give
			// "7 [AB]".
			LoadProperty(DiversityCodeExProperty,
				string.Format("{0} [{1}]", ReadProperty(DiversityCodeIDProperty), ReadProperty(DiversityCodeProperty))
			);
		}

		#endregion
	}
}

/*
 * Loads one read-only part custom specification record. The record comes either from the data
 * portal, which calls the private fetch with a specification ID, or from a list that passes in a
 * reader already on a row. In both cases the private Fetch copies the columns of the current
 * reader row into the registered properties. The object exposes only getters, so its values are
 * fixed once Fetch has run.
 */
using System;
using System.Security;
using System.Text;
using System.Data;

using Csla;
using Csla.Core;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
	/// <summary>
	/// Part Custom Specification Information
	/// </summary>
	[Serializable]
	public class PartCustomSpecInfo : ReadOnlyBase<PartCustomSpecInfo>
	{
		#region Properties

		/// <summary>
		/// Each value is stored through a registered PropertyInfo field and read with GetProperty.
		/// Fetch must load every field through its matching PropertyInfo, or the getter returns the
		/// type's default.
		/// </summary>
		private static readonly PropertyInfo<int> PartCustomSpecIDProperty = RegisterProperty<int>(typeof(PartCustomSpecInfo), new PropertyInfo<int>("PartCustomSpecID", "Part Custom Specification ID"));
		public int PartCustomSpecID {
			get { return GetProperty(PartCustomSpecIDProperty); }
		}

		private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartCustomSpecInfo), new PropertyInfo<int>("PartID", "Part ID"));
		public int PartID {
			get { return GetProperty(PartIDProperty); }
		}

		private static readonly PropertyInfo<int> PartCustomSpecCategoryIDProperty = RegisterProperty<int>(typeof(PartCustomSpecInfo), new PropertyInfo<int>("PartCustomSpecCategoryID", "Part Custom Specification Category ID"));
		public int PartCustomSpecCategoryID {
			get { return GetProperty(PartCustomSpecCategoryIDProperty); }
		}

		private static readonly PropertyInfo<string> PartCustomSpecCategoryProperty = RegisterProperty<string>(typeof(PartCustomSpecInfo), new PropertyInfo<string>("PartCustomSpecCategory", "Part Custom Specification Category"));
		public string PartCustomSpecCategory {
			get { return GetProperty(PartCustomSpecCategoryProperty); }
		}

		private static readonly PropertyInfo<int> PartCustomSpecTypeIDProperty = RegisterProperty<int>(typeof(PartCustomSpecInfo), new PropertyInfo<int>("PartCustomSpecTypeID", "Part Custom Specification Type ID"));
		public int PartCustomSpecTypeID {
			get { return GetProperty(PartCustomSpecTypeIDProperty); }
		}

		private static readonly PropertyInfo<string> PartCustomSpecTypeProperty = RegisterProperty<string>(typeof(PartCustomSpecInfo), new PropertyInfo<string>("PartCustomSpecType", "Part Custom Specification Type"));
		public string PartCustomSpecType {
			get { return GetProperty(PartCustomSpecTypeProperty); }
		}

		private static readonly PropertyInfo<string> PartCustomSpecNameProperty = RegisterProperty<string>(typeof(PartCustomSpecInfo), new PropertyInfo<string>("PartCustomSpecName", "Part Custom Specification Name"));
		public string PartCustomSpecName {
			get { return GetProperty(PartCustomSpecNameProperty); }
		}

		private static readonly PropertyInfo<string> PartCustomSpecNumberProperty = RegisterProperty<string>(typeof(PartCustomSpecInfo), new PropertyInfo<string>("PartCustomSpecNumber", "Part Custom Specification Number"));
		public string PartCustomSpecNumber {
			get { return GetProperty(PartCustomSpecNumberProperty); }
		}

		private static readonly PropertyInfo<string> PartCustomSpecDescProperty = RegisterProperty<string>(typeof(PartCustomSpecInfo), new PropertyInfo<string>("PartCustomSpecDesc", "Part Custom Specification Description"));
		public string PartCustomSpecDesc {
			get { return GetProperty(PartCustomSpecDescProperty); }
		}

		/// <summary>
		/// The only value typed as nullable. Fetch reads it with a nullable decimal read, so a
		/// quantity the row does not hold stays null instead of becoming zero.
		/// </summary>
		private static readonly PropertyInfo<decimal?> PartCustomSpecQtyProperty = RegisterProperty<decimal?>(typeof(PartCustomSpecInfo), new PropertyInfo<decimal?>("PartCustomSpecQty", "Part Custom Specification Quantity"));
		public decimal? PartCustomSpecQty {
			get { return GetProperty(PartCustomSpecQtyProperty); }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// A non-public parameterless constructor lets the CSLA data portal create the instance
		/// while outside code must go through GetInfo.
		/// </summary>
		private PartCustomSpecInfo() {}
		/// <summary>
		/// Used when a list builds its children. The caller must already have called Read and got
		/// true, because Fetch reads the current row and does not move the reader.
		/// </summary>
		internal PartCustomSpecInfo(NullableDataReader dr) 
		{
			Fetch(dr);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Supplies PartCustomSpecID as the identity value that the base class works with.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(PartCustomSpecIDProperty);
		}

		#endregion

		#region Factory Methods

		public static bool CanGetObject() { return true; }
		/// <summary>
		/// The permission check runs before any database work. DataPortal.Fetch then routes the int
		/// criteria to the DataPortal_Fetch(int) overload below.
		/// </summary>
		public static PartCustomSpecInfo GetInfo(int partCustomSpecID)
		{
			if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartCustomSpecInfo"));
			return DataPortal.Fetch<PartCustomSpecInfo>(partCustomSpecID);
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Runs the stored procedure with the requested ID and reads at most one row. Any further
		/// rows are ignored.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecGet"))
				{
					cw.Parameters.Add(cm.CreateParameter("@p_PartCustomSpecID", criteria));

					using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
					{
						// If no row comes back, an exception is thrown, so GetInfo never returns
						// an empty object for an unknown ID.
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.PartCustomSpecInfoGet, this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Column names here must match the result columns of every stored procedure whose rows
		/// reach this method, including those used by the list.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			// LoadProperty sets values directly without authorization checks, which is how CSLA
			// populates read-only objects.
			LoadProperty<int>(PartCustomSpecIDProperty, dr.GetInt32("PartCustomSpecID"));
			LoadProperty<int>(PartIDProperty, dr.GetInt32("PartID"));
			LoadProperty<int>(PartCustomSpecCategoryIDProperty, dr.GetInt32("PartCustomSpecCategoryID"));
			LoadProperty<string>(PartCustomSpecCategoryProperty, dr.GetNullableString("PartCustomSpecCategory"));
			LoadProperty<int>(PartCustomSpecTypeIDProperty, dr.GetInt32("PartCustomSpecTypeID"));
			LoadProperty<string>(PartCustomSpecTypeProperty, dr.GetNullableString("PartCustomSpecType"));
			// Unlike the category, type, number and description columns, the name is read with
			// GetString rather than a nullable read.
			LoadProperty<string>(PartCustomSpecNameProperty, dr.GetString("PartCustomSpecName"));
			LoadProperty<string>(PartCustomSpecNumberProperty, dr.GetNullableString("PartCustomSpecNumber"));
			LoadProperty<string>(PartCustomSpecDescProperty, dr.GetNullableString("PartCustomSpecDesc"));
			LoadProperty<decimal?>(PartCustomSpecQtyProperty, dr.GetNullableDecimal("PartCustomSpecQty"));
			
		}


		#endregion
	}
}

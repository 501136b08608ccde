/*
 * Offers a read-only view of one return reason, fetched by ID or by name through the same
 * `faster.TLReturnReasonGet` procedure with a different parameter. Each fetch variant throws a
 * `DataPortalException` when no row comes back, and `Fetch` then copies the three columns into the
 * properties. The internal reader constructor lets a list build items from rows it is already
 * reading.
 */
using Csla;
using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Host.View;

namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLReturnReasonInfo : ReadOnlyBase<TLReturnReasonInfo>
	{
		#region fields
		public static readonly PropertyInfo<int> ReturnReasonIDProperty = RegisterProperty<int>(typeof(TLReturnReasonInfo), new PropertyInfo<int>("ReturnReasonID", "Return Reason ID"));
		public static readonly PropertyInfo<string> ReturnReasonProperty = RegisterProperty<string>(typeof(TLReturnReasonInfo), new PropertyInfo<string>("ReturnReason", "Return Reason"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLReturnReasonInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));   
		#endregion

		#region authorization
		/// <summary>
		/// All permission checks return true, so the `SecurityException` branches in the factories
		/// never throw as written.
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

		#region factory methods
		#region contructors
		private TLReturnReasonInfo() { /* require use of factory methods */ }
		#endregion

		/// <summary>
		/// Used by `TLReturnReasonInfoList` to turn each row of its reader into an item, without a
		/// separate trip through the data portal.
		/// </summary>
		internal TLReturnReasonInfo(NullableDataReader rdr)
		{
			Fetch(rdr);
		}
		#endregion

		#region retrieving object
		public static TLReturnReasonInfo GetInfo(int returnReasonID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLReturnReasonInfo"));

			return DataPortal.Fetch<TLReturnReasonInfo>(returnReasonID);
		}

		/// <summary>
		/// The string overload looks the reason up by name. The data portal picks
		/// `DataPortal_Fetch(string)` by the runtime type of the criteria, so the two overloads
		/// send different parameters to the same procedure.
		/// </summary>
		public static TLReturnReasonInfo GetInfo(string returnReason)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLReturnReasonInfo"));

            return DataPortal.Fetch<TLReturnReasonInfo>(returnReason);
        }
		#endregion

		#region system level data access

		//retrieve existing object
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReasonID", criteria));

					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Only the first row returned is read; a missing row is reported as a
						// `TLReturnReasonGet` failure rather than returning an empty object.
						if (rdr.Read())
							Fetch(rdr);
						else
							throw new DataPortalException(ExceptionResources.TLReturnReasonGet, this);
					}

				}
			}
		}
        
        //retrieve existing object
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonGet"))
                {
                    // Sends `@p_ReturnReason` instead of `@p_ReturnReasonID`, so the procedure
                    // matches on the name.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReason", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.TLReturnReasonGet, this);
                    }

                }
            }
        }

		/// <summary>
		/// Loads the three columns by name; the reader must expose `ReturnReasonID`, `ReturnReason`
		/// and `IsObsolete`.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty<int>(ReturnReasonIDProperty, rdr.GetInt32("ReturnReasonID"));
			LoadProperty<string>(ReturnReasonProperty, rdr.GetString("ReturnReason"));
			LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
		}
		#endregion

		#region properties
		public int ReturnReasonID
		{
			get
			{
				return GetProperty(ReturnReasonIDProperty);
			}
		}

		public string ReturnReason
		{
			get
			{
				return GetProperty(ReturnReasonProperty);
			}
		}

        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }
		#endregion
	}
}

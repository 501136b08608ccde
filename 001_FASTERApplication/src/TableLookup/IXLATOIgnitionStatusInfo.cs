using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// IXLATOIgnitionStatusInfo (read only object).<br />
	/// This is a generated base class of <see cref="IXLATOIgnitionStatusInfo"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is an item of <see cref="IXLATOIgnitionStatusInfoList"/> collection.
	/// </remarks>
  [Serializable]
  public class IXLATOIgnitionStatusInfo : ReadOnlyBase<IXLATOIgnitionStatusInfo>
	{
		#region Business Properties

		/// <summary>
		/// Maintains metadata about <see cref="IgnitionStatusID"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> IgnitionStatusIDProperty = RegisterProperty<int>(c => c.IgnitionStatusID);
		/// <summary>
		/// Gets the Ignition Status I D value.
		/// </summary>
		/// <value>The Ignition Status I D.</value>
		public int IgnitionStatusID
		{
			get { return GetProperty(IgnitionStatusIDProperty); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="IgnitionStatusDesc"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> IgnitionStatusDescProperty = RegisterProperty<string>(c => c.IgnitionStatusDesc);
		/// <summary>
		/// Gets the Ignition Status Desc value.
		/// </summary>
		/// <value>The Ignition Status Desc.</value>
		public string IgnitionStatusDesc
		{
			get { return GetProperty(IgnitionStatusDescProperty); }
		}

		#endregion
        #region Factory Methods

            /// <summary>
            /// Factory method. Constructs a <see cref="IXLATOIgnitionStatusInfo"/> object from the given NullableDataReader.
            /// </summary>
            /// <param name="dr">The NullableDataReader to use.</param>
		private IXLATOIgnitionStatusInfo()
		{ /* Require use of factory methods */ }
		internal IXLATOIgnitionStatusInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		protected override object GetIdValue()
		{
			// Equality and identity within the list follow IgnitionStatusID.
			return ReadProperty(IgnitionStatusIDProperty);
		}

		/// <summary>
		/// Called to check if the object may be retrieved; if not
		/// a SecurityException is thrown.
		/// </summary>
		public static bool CanGetObject()
		{
			// This currently always allows access, so the SecurityException branches in GetInfo
			// never fire.
			return true;
		}

		public static IXLATOIgnitionStatusInfo GetInfo(int ignitionStatusID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOIgnitionStatusInfo"));
			// A missing ID makes DataPortal_Fetch(int) throw.
			return DataPortal.Fetch<IXLATOIgnitionStatusInfo>(ignitionStatusID);
		}
		public static IXLATOIgnitionStatusInfo GetInfo(string ignitionStatusDesc)
		{
		  if (!CanGetObject())
		    throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOIgnitionStatusInfo"));
		  // Looks the status up by its description, passed as @p_IgnitionStatusDesc.
		  return DataPortal.Fetch<IXLATOIgnitionStatusInfo>(ignitionStatusDesc);
		}

    #endregion

		#region Data Access


		/// <summary>
		/// The ID lookup and the description lookup call one procedure. Each sends only its own
		/// parameter.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOIgnitionStatusGet"))
			{
        cmd.Parameters.Add(ctx.CreateParameter("@p_IgnitionStatusID", criteria));
				using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
				{
					// Only the first matching row is read.
					if (dr.Read())
					{
						Fetch(dr);
					}
					else
					{
						// When nothing matches, this throws instead of returning a default object.
						throw new DataPortalException(ExceptionResources.IXLATOIgnitionStatusInfoGet, 
						  this);
					}
				}
			}
      }
		}


	  private void DataPortal_Fetch(string criteria)
	  {
	    using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
	    {
	      using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOIgnitionStatusGet"))
	      {
	        cmd.Parameters.Add(ctx.CreateParameter("@p_IgnitionStatusDesc", criteria));
	        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
	        {
	          if (dr.Read())
	          {
	            Fetch(dr);
	          }
	          else
	          {
	            throw new DataPortalException(ExceptionResources.IXLATOIgnitionStatusInfoGet,
	              this);
	          }
	        }
	      }
	    }
	  }

    private void Fetch(NullableDataReader dr)
		{
			// Both columns must be present in every result of the procedure.
			LoadProperty(IgnitionStatusIDProperty, dr.GetInt32("IgnitionStatusID"));
			LoadProperty(IgnitionStatusDescProperty, dr.GetString("IgnitionStatusDesc"));
		}
        #endregion
	}
}

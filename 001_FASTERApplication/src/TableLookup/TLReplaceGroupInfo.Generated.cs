using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Security;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Serialization;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLReplaceGroupInfo (read only object).<br/>
	/// This is a generated base class of <see cref="TLReplaceGroupInfo"/> business object.
	/// </summary>
	[Serializable()]
	public class TLReplaceGroupInfo : Csla.ReadOnlyBase<TLReplaceGroupInfo>
	{
		#region " Properties and Methods "

		#region " Properties "

		
		private static readonly PropertyInfo<int> ReplaceGroupIDProperty = RegisterProperty<int>(typeof(TLReplaceGroupInfo), new PropertyInfo<int>("ReplaceGroupID", "Replace Group ID"));
		/// <summary>
		/// Gets the Replace Group ID.
		/// </summary>
		/// <value>The Replace Group ID.</value>
		public int ReplaceGroupID
		{
			get { return GetProperty(ReplaceGroupIDProperty); }
		}

		
		private static readonly PropertyInfo<string> ReplaceGroupProperty = RegisterProperty<string>(typeof(TLReplaceGroupInfo), new PropertyInfo<string>("ReplaceGroup", "Replace Group"));
		/// <summary>
		/// Gets the Replace Group.
		/// </summary>
		/// <value>The Replace Group.</value>
		public string ReplaceGroup
		{
			get { return GetProperty(ReplaceGroupProperty); }
		}

		
		private static readonly PropertyInfo<string> ReplaceGroupDescProperty = RegisterProperty<string>(typeof(TLReplaceGroupInfo), new PropertyInfo<string>("ReplaceGroupDesc", "Replace Group Description"));
		/// <summary>
		/// Gets the Replace Group Description.
		/// </summary>
		/// <value>The Replace Group Description.</value>
		public string ReplaceGroupDesc
		{
			get { return GetProperty(ReplaceGroupDescProperty); }
		}

		
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLReplaceGroupInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// Gets the Is Obsolete.
		/// </summary>
		/// <value>The Is Obsolete.</value>
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		
		/// <summary>
		/// Display text derived at load time, not stored.
		/// </summary>
		private static readonly PropertyInfo<string> ReplaceGroupDescExProperty = RegisterProperty<string>(typeof(TLReplaceGroupInfo), new PropertyInfo<string>("ReplaceGroupDescEx", "Replace Group Description Extended"));
		/// <summary>
		/// Gets the Replace Group Description Extended.
		/// </summary>
		/// <value>The Replace Group Description Extended.</value>
		public string ReplaceGroupDescEx
		{
			get { return GetProperty(ReplaceGroupDescExProperty); }
		}

		#endregion

		#region " Factory Methods "

		/// <summary>
		/// Factory method. Loads a read-only <see cref="TLReplaceGroupInfo"/> object.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="TLReplaceGroupInfo"/> object.</returns>
		public static TLReplaceGroupInfo GetInfo()
		{
			// CanGetObject always returns true, so this guard never throws as written.
			if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLReplaceGroupInfo"));
			return Csla.DataPortal.Fetch<TLReplaceGroupInfo>();
		}

		#endregion

		#region " Constructor "

		/// <summary>
		/// Initializes a new instance of the <see cref="TLReplaceGroupInfo"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		private TLReplaceGroupInfo()
		{
			/* Require use of factory methods */
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TLReplaceGroupInfo"/> class.
		/// </summary>
		/// <param name="dr">The SafeDataReader to used.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		internal TLReplaceGroupInfo(FASTER.Application.Common.NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region " Server-Side Code "
		/// <summary>
		/// Returns Info values
		/// </summary>
    /// <returns> Returns Info values </returns>
    protected override object GetIdValue()
    {
      return ReadProperty(ReplaceGroupProperty);
    }

    /// <summary>
    /// Check if the user has permission
    /// </summary>
    /// <returns></returns>
    public static bool CanGetObject()
		{
      return true ;
		}

		/// <summary>
		/// Loads a <see cref="TLReplaceGroupInfo"/> object from the database.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope")]
		private void DataPortal_Fetch()
		{
			using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupGet"))
			{
				// With no parameters, the procedure's unfiltered result is read and only its first
				// row is used.
				using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
				{
					if (dr.Read())
					{
						Fetch(dr);
					}
					else
					{
						// An empty result throws rather than returning an object with default
						// values.
						throw new DataPortalException(FASTER.Application.Common.ExceptionResources.TLReplaceGroupInfoGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Loads a <see cref="TLReplaceGroupInfo"/> collection item from the given SafeDataReader.
		/// </summary>
		/// <param name="dr">The SafeDataReader to use.</param>

		private void Fetch(FASTER.Application.Common.NullableDataReader dr)
		{
			LoadProperty(ReplaceGroupIDProperty, dr.GetInt32("ReplaceGroupID"));
			LoadProperty(ReplaceGroupProperty, dr.GetString("ReplaceGroup"));
			LoadProperty(ReplaceGroupDescProperty, dr.GetString("ReplaceGroupDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// Combines description and code for display, for example description "Brakes" and code
			// "BRK" give "Brakes [BRK]".
			LoadProperty(ReplaceGroupDescExProperty, string.Format("{0} [{1}]", ReadProperty(ReplaceGroupDescProperty), ReadProperty(ReplaceGroupProperty)));
		}

		#endregion

		#endregion
	}
}

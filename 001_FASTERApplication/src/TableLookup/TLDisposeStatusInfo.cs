using System;
using Csla;
using Csla.Serialization;
using System.ComponentModel;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLDisposeStatusInfo (Read Only Object).<br />
	/// This class is a read-only object.<br />
	/// </summary>
	[Serializable()]
	public class TLDisposeStatusInfo : ReadOnlyBase<TLDisposeStatusInfo>
	{
		#region Business Properties and Methods

		private static readonly PropertyInfo<int> DisposeStatusIDProperty = RegisterProperty<int>(typeof(TLDisposeStatusInfo), new PropertyInfo<int>("DisposeStatusID", "Dispose Status ID"));
		/// <summary>
		/// Gets the Dispose Status ID.
		/// </summary>
		/// <value>The Dispose Status ID.</value>
		public int DisposeStatusID
		{
		  get { return GetProperty(DisposeStatusIDProperty); }
		}

		private static readonly PropertyInfo<string> DisposeStatusProperty = RegisterProperty<string>(typeof(TLDisposeStatusInfo), new PropertyInfo<string>("DisposeStatus", "Dispose Status"));
		/// <summary>
		/// Gets the Dispose Status.
		/// </summary>
		/// <value>The Dispose Status.</value>
		public string DisposeStatus
		{
		  get { return GetProperty(DisposeStatusProperty); }
		}

		private static readonly PropertyInfo<string> DisposeStatusDescProperty = RegisterProperty<string>(typeof(TLDisposeStatusInfo), new PropertyInfo<string>("DisposeStatusDesc", "Dispose Status Description"));
		/// <summary>
		/// Gets the Dispose Status Description.
		/// </summary>
		/// <value>The Dispose Status Description.</value>
		public string DisposeStatusDesc
		{
		  get { return GetProperty(DisposeStatusDescProperty); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLDisposeStatusInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// Gets the Is Obsolete.
		/// </summary>
		/// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
		public bool IsObsolete
		{
		  get { return GetProperty(IsObsoleteProperty); }
		}

		private static readonly PropertyInfo<string> DisposeStatusDescExProperty = RegisterProperty<string>(typeof(TLDisposeStatusInfo), new PropertyInfo<string>("DisposeStatusDescEx", "Dispose Status Description Extended"));
		/// <summary>
		/// Gets the Dispose Status Description Extended.
		/// </summary>
		/// <value>The Dispose Status Description Extended.</value>
		public string DisposeStatusDescEx
		{
		  get { return GetProperty(DisposeStatusDescExProperty); }
		}

		/// <summary>
		/// Return the value of the ID property.
		/// </summary>
		/// <returns>Value of the ID property.</returns>
		protected override object GetIdValue()
		{
			return ReadProperty(DisposeStatusIDProperty);
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Determines whether this instance can get object.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject ()
		{
			return true;
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLDisposeStatusInfo"/> object, based on given criteria.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="TLDisposeStatusInfo"/> object.</returns>
		public static TLDisposeStatusInfo GetInfo (string disposeStatus)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDisposeStatusInfo"));
			
			return DataPortal.Fetch<TLDisposeStatusInfo>(disposeStatus);
		}

		private TLDisposeStatusInfo ()
		{
			/* require use of factory method */
		}

		/// <summary>
		/// Creates a <see cref="TLDisposeStatusInfo"/> object from the given NullableDataReader.
		/// </summary>
		/// <param name="dr">The NullableDataReader to use.</param>
		internal TLDisposeStatusInfo (NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Loads a <see cref="TLDisposeStatusInfo"/> object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The Dispose Status.</param>
		private void DataPortal_Fetch (string criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatus", criteria));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							// A missing code raises an error instead of returning an empty view.
							throw new DataPortalException(ExceptionResources.TLDisposeStatusInfoGet,
														  this);
						}
					}
				}
			}
		}

		private void Fetch (NullableDataReader rdr)
		{
			LoadProperty(DisposeStatusIDProperty, rdr.GetInt32("DisposeStatusID"));
			LoadProperty(DisposeStatusProperty, rdr.GetString("DisposeStatus"));
			LoadProperty(DisposeStatusDescProperty, rdr.GetString("DisposeStatusDesc"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			// The extended text puts the code after the description in brackets, for example "Sold
			// at auction [S]" for code S, for use in pick lists.
			LoadProperty(DisposeStatusDescExProperty, $"{ReadProperty(DisposeStatusDescProperty)} [{ReadProperty(DisposeStatusProperty)}]");
		}

		#endregion
	}

	/// <summary>
	/// TLDisposeStatusInfoList (Read Only List).<br />
	/// This class is a read-only list.<br />
	/// </summary>
	[Serializable()]
	public class TLDisposeStatusInfoList : ReadOnlyListBase<TLDisposeStatusInfoList, TLDisposeStatusInfo>
	{
		#region Factory Methods

		/// <summary>
		/// Determines whether this instance can get object.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject ()
		{
			return true;
		}

		/// <summary>
		/// Loads a <see cref="TLDisposeStatusInfoList"/> collection.
		/// </summary>
		public static TLDisposeStatusInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDisposeStatusInfoList"));
			
			return Csla.DataPortal.Fetch<TLDisposeStatusInfoList>();
		}

		/// <summary>
		/// Loads a <see cref="TLDisposeStatusInfoList"/> collection.
		/// </summary>
		/// <param name="isObsolete">The obsolete flag to filter on.</param>
		public static TLDisposeStatusInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDisposeStatusInfoList"));
			
			return Csla.DataPortal.Fetch<TLDisposeStatusInfoList>(isObsolete);
		}

		private TLDisposeStatusInfoList () 
		{ 
			/* require use of factory method */ 
		}

		#endregion

		#region Data Access

		private void DataPortal_Fetch ()
		{
			// List change events are off and the list is writable only while rows load; both are
			// restored at the end so bound controls see one finished read-only list.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// No parameter is given, so the procedure is expected to return every row; an
				// empty table yields an empty list, not an error.
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							Add(new TLDisposeStatusInfo(dr));
						}
					}
				}
			}

			// Restored only when loading completes; an exception while reading leaves these flags
			// unrestored.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch(bool criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							// Filtering happens client side after all rows are read: true keeps
							// only obsolete codes, false only current ones.
							if (dr.GetBoolean("IsObsolete").Equals(criteria))
							{
								Add(new TLDisposeStatusInfo(dr));
							}
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion
	}
}

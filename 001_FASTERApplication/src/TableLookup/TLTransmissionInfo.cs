/*
 * Read-only view of one transmission row. It is loaded by code through the same stored procedure
 * the editable object uses, or built from a reader row by the list class, and Fetch maps the
 * columns and derives a combined display string.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Rules;
using Common = FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLTransmissionInfo : ReadOnlyBase<TLTransmissionInfo>
	{
		#region Business Methods

		private static readonly PropertyInfo<int> TransmissionIDProperty = RegisterProperty<int>(new PropertyInfo<int>("TransmissionID", "Transmission ID"));
		private static readonly PropertyInfo<string> TransmissionProperty = RegisterProperty<string>(new PropertyInfo<string>("Transmission", "Transmission"));
		private static readonly PropertyInfo<string> TransmissionDescProperty = RegisterProperty<string>(new PropertyInfo<string>("TransmissionDesc", "Transmission Description"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		private static readonly PropertyInfo<string> TransmissionDescExProperty = RegisterProperty<string>(new PropertyInfo<string>("TransmissionDescEx", "Transmission Description Extended"));

		private TLTransmissionInfo()
		/* Require use of factory methods */
		{ }
		/// <summary>
		/// Lets TLTransmissionInfoList build one item per reader row without a separate database
		/// call.
		/// </summary>
		internal TLTransmissionInfo(NullableDataReader dr)
		/* Require use of factory methods */
		{
			Fetch(dr);
		}

		/// <summary>
		/// The transmission code is the identity, matching the editable object.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(TransmissionProperty); ;
		}

		#region Factory Methods

		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// The code goes straight to the portal as criteria, which routes it to
		/// DataPortal_Fetch(string); if no row matches, DataPortalException is raised.
		/// </summary>
		public static TLTransmissionInfo GetInfo(string transmission)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTransmissionInfo"));

			return DataPortal.Fetch<TLTransmissionInfo>(transmission);
		}

		#endregion

		#region Data Access

		private void DataPortal_Fetch(string criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Transmission", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
							throw new DataPortalException(ExceptionResources.TLTransmissionInfoGet, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(TransmissionIDProperty, dr.GetInt32("TransmissionID"));
			LoadProperty(TransmissionProperty, dr.GetString("Transmission"));
			LoadProperty(TransmissionDescProperty, dr.GetString("TransmissionDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// Derived after code and description are loaded: description "Automatic" with code
			// "AT" gives "Automatic [AT]"; a null description or code leaves its slot in the
			// pattern empty.
			LoadProperty(TransmissionDescExProperty, string.Format("{0} [{1}]", ReadProperty(TransmissionDescProperty), ReadProperty(TransmissionProperty)));
		}

		#endregion

		#endregion

		#region Properties

		public int TransmissionID
		{
			get { return GetProperty(TransmissionIDProperty); }
		}

		public string Transmission
		{
			get { return GetProperty(TransmissionProperty); }
		}

		public string TransmissionDesc
		{
			get { return GetProperty(TransmissionDescProperty); }
		}

		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		public string TransmissionDescEx
		{
			get { return GetProperty(TransmissionDescExProperty); }
		}

		#endregion
	}
}

using System;
using System.Data;
using Csla;
using System.Security;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Read only business object that handle table look up ([faster].[TLAcquisitionStatusInfo])
	/// </summary>
	[Serializable()]
	public class TLAcquisitionStatusInfo : ReadOnlyBase<TLAcquisitionStatusInfo>
	{
		#region Data Elements

		/// <summary>
		/// Maps the <see cref="AcquisitionStatusID"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<int> AcquisitionStatusIDProperty = RegisterProperty<int>(typeof(TLAcquisitionStatusInfo), new PropertyInfo<int>("AcquisitionStatusID", "Acquisition Status ID"));
		/// <summary>
		/// Maps the <see cref="AcquisitionStatus"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<string> AcquisitionStatusProperty = RegisterProperty<string>(typeof(TLAcquisitionStatusInfo), new PropertyInfo<string>("AcquisitionStatus", "Acquisition Status"));
		/// <summary>
		/// Maps the <see cref="AcquisitionStatusDesc"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<string> AcquisitionStatusDescProperty = RegisterProperty<string>(typeof(TLAcquisitionStatusInfo), new PropertyInfo<string>("AcquisitionStatusDesc", "Acquisition Status Description"));
		/// <summary>
		/// Maps the <see cref="IsObsolete"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAcquisitionStatusInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// Maps the <see cref="IsSendAcquisitionNotification"/> property to the underlying database type.
		/// </summary>
		private static readonly PropertyInfo<bool> IsSendAcquisitionNotificationProperty = RegisterProperty<bool>(typeof(TLAcquisitionStatusInfo), new PropertyInfo<bool>("IsSendAcquisitionNotification", "Is Send Acquisition Notification"));
		/// <summary>
		/// Maps the <see cref="AcquisitionStatusDescEx"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> AcquisitionStatusDescExProperty = RegisterProperty<string>(typeof(TLAcquisitionStatusInfo), new PropertyInfo<string>("AcquisitionStatusDescEx", "Acquisition Status Description Extended"));

		#endregion

		#region Properties

		/// <summary>
		/// Gets the acquisition status ID, the primary key field '[faster].[TLAcquisitionStatus].[AcquisitionStatusID]'.
		/// </summary>
		public int AcquisitionStatusID
		{
			get { return GetProperty<int>(AcquisitionStatusIDProperty); }
		}

		/// <summary>
		/// Gets the field '[faster].[TLAcquisitionStatus].[AcquisitionStatus]'.
		/// </summary>
		public string AcquisitionStatus
		{
			get { return GetProperty<string>(AcquisitionStatusProperty); }
		}

		/// <summary>
		/// Gets the field '[faster].[TLAcquisitionStatus].[AcquisitionStatusDesc]'.
		/// </summary>
		public string AcquisitionStatusDesc
		{
			get { return GetProperty<string>(AcquisitionStatusDescProperty); }
		}

		/// <summary>
		/// Gets the field '[faster].[TLAcquisitionStatus].[IsObsolete]'.
		/// </summary>
		public bool IsObsolete
		{
			get { return GetProperty<bool>(IsObsoleteProperty); }
		}

		/// <summary>
		/// Gets the field '[faster].[TLAcquisitionStatus].[IsSendAcquisitionNotification]'.
		/// </summary>
		public bool IsSendAcquisitionNotification
		{
			get { return GetProperty<bool>(IsSendAcquisitionNotificationProperty); }
			private set { LoadProperty<bool>(IsSendAcquisitionNotificationProperty, value); }
		}

		/// <summary>
		/// Gets the description followed by the acquisition status in brackets.
		/// </summary>
		public string AcquisitionStatusDescEx
		{
			get { return GetProperty<string>(AcquisitionStatusDescExProperty); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the identity value of the object.
		/// </summary>
		protected override object GetIdValue()
		{
			// Unlike the editable object, identity here is the numeric ID.
			return ReadProperty<int>(AcquisitionStatusIDProperty);
		}

		#endregion

		#region Authorization Rules

		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Retrieves an existing <see cref="TLAcquisitionStatusInfo"/> type instance based on the provided parameters.
		/// </summary>
		/// <param name="acquisitionStatus">Criteria</param>
		/// <remarks>
		/// This method defers retrieval of the object from a server so that the actual implementation of the type
		/// can be hidden and loaded dynamically. This also allows for the enforcement of security checks on the type.
		/// </remarks>
		public static TLAcquisitionStatusInfo GetInfo(string acquisitionStatus)
		{
			if(CanGetObject() == false)
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAcquisitionStatusInfo"));

			// Lookup is by status code; a code with no row throws rather than returning null.
			return Csla.DataPortal.Fetch<TLAcquisitionStatusInfo>(acquisitionStatus);
		}
		#endregion

		#region Contructor

		private TLAcquisitionStatusInfo()
		{
		}

		/// <summary>
		/// Used by the list fetch to build one item per reader row without another query.
		/// </summary>
		internal TLAcquisitionStatusInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region Csla Data Portal Methods

		#region Fetch

		/// <summary>
		/// Loads a <see cref="TLAcquisitionStatusInfo"/> type instance from the database.
		/// </summary>
		private void DataPortal_Fetch(string criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusGet"))
				{
				cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionStatus", criteria));
				using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
				{
					if(rdr.Read())
					{
						Fetch(rdr);
					}
					else
						throw new DataPortalException(ExceptionResources.TLAcquisitionStatusInfoGet, this);
				}
			}
			}
		}

		/// <summary>
		/// Loads this object.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty<int>(AcquisitionStatusIDProperty, rdr.GetInt32("AcquisitionStatusID"));
			LoadProperty<string>(AcquisitionStatusProperty, rdr.GetString("AcquisitionStatus"));
			LoadProperty<string>(AcquisitionStatusDescProperty, rdr.GetString("AcquisitionStatusDesc"));
			LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			// The extended text puts the code in brackets after the description, for example "In
			// Service [IS]".
			LoadProperty<string>(AcquisitionStatusDescExProperty, string.Format("{0} [{1}]", ReadProperty<string>(AcquisitionStatusDescProperty), ReadProperty<string>(AcquisitionStatusProperty)));
			// The private setter loads the value without rule checks; this object is read only.
			IsSendAcquisitionNotification = rdr.GetBoolean("IsSendAcquisitionNotification");
		}

		#endregion

		#endregion

	}
}

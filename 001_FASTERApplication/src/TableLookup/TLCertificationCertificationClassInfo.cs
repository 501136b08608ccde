/*
 * Read-only view of one certification-to-class link, including the class name. GetInfo packs both
 * IDs into a serializable Criteria object, and the data portal passes it to DataPortal_Fetch. That
 * method runs the get procedure with both IDs and fills the three properties from the first row.
 * The info list builds instances directly from its own reader through the internal constructor.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
	[Serializable()]
	public class TLCertificationCertificationClassInfo : Csla.ReadOnlyBase<TLCertificationCertificationClassInfo>
	{
		private static readonly Csla.PropertyInfo<int> CertificationIDProperty = RegisterProperty<int>(typeof(TLCertificationCertificationClassInfo), new Csla.PropertyInfo<int>("CertificationID", "Certification ID"));
		public int CertificationID
		{
			get { return ReadProperty(CertificationIDProperty); }
		}

		private static readonly Csla.PropertyInfo<int> CertificationClassIDProperty = RegisterProperty<int>(typeof(TLCertificationCertificationClassInfo), new Csla.PropertyInfo<int>("CertificationClassID", "Certification Class ID"));
		public int CertificationClassID
		{
			get { return ReadProperty(CertificationClassIDProperty); }
		}

		private static readonly Csla.PropertyInfo<string> CertificationClassNameProperty = RegisterProperty<string>(typeof(TLCertificationCertificationClassInfo), new Csla.PropertyInfo<string>("CertificationClassName", "Certification Class Name"));
		public string CertificationClassName
		{
			get { return ReadProperty(CertificationClassNameProperty); }
		}

		/// <summary>
		/// Composite key "certificationID:classID", the same format as the editable link uses.
		/// </summary>
		protected override object GetIdValue()
		{
			return string.Format("{0}:{1}", ReadProperty(CertificationIDProperty), ReadProperty(CertificationClassIDProperty));
		}

		private TLCertificationCertificationClassInfo()
		{ /* require use of factory method */
		}
		/// <summary>
		/// Lets the info list fill items from its own reader without a second query per row.
		/// </summary>
		internal TLCertificationCertificationClassInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}
		/// <summary>
		/// Always true, so GetInfo never throws SecurityException.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}
		public static TLCertificationCertificationClassInfo GetInfo(int certificationID,int certificationClassID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationCertificationClassInfo"));

			return Csla.DataPortal.Fetch<TLCertificationCertificationClassInfo>(new Criteria(certificationID,certificationClassID));

		}
		/// <summary>
		/// Only the first row is read; if there is no row, DataPortalException is raised instead of
		/// returning an empty object.
		/// </summary>
		private void DataPortal_Fetch(Criteria criteria)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationCertificationClassGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", criteria.CertificationID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationClassID", criteria.CertificationClassID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read()) 
							Fetch(dr);
						else
							throw new Csla.DataPortalException(ExceptionResources.TLCertificationCertificatoinClassInfoGet, this); 
					}
				}
			}
		}

		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(CertificationIDProperty, rdr.GetInt32("CertificationID"));
			LoadProperty(CertificationClassIDProperty, rdr.GetInt32("CertificationClassID"));
			LoadProperty(CertificationClassNameProperty, rdr.GetString("CertificationClassName"));
		}
		/// <summary>
		/// Serializable so it can be passed through the data portal; it carries both halves of the
		/// key because the fetch needs the pair.
		/// </summary>
		[Serializable()]
		private class Criteria
		{
			private readonly int _certificationID;
			public int CertificationID 
			{
				get { return _certificationID; }
			}

			private readonly int _certificationClassID;
			public int CertificationClassID
			{
				get { return _certificationClassID; }
			}

			public Criteria(int certificationID, int certificationClassID)
			{
				_certificationID = certificationID;
				_certificationClassID = certificationClassID;
			}
		}
	}
}

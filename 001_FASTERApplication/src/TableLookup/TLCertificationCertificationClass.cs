/*
 * Editable child link between a certification and a certification class, loaded and saved only
 * through its parent list. A link loaded from a reader is marked old. A link created by class ID
 * alone stays new, with CertificationID 0, until Insert sets the parent's ID and writes the row.
 * Deletion runs the delete procedure with the two IDs passed in by the caller.
 */
using System;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup {
	[Serializable()]
	public class TLCertificationCertificationClass : Csla.BusinessBase<TLCertificationCertificationClass>
	{

#region Business Methods

		private static readonly Csla.PropertyInfo<int> CertificationIDProperty = RegisterProperty<int>(typeof(TLCertificationCertificationClass), new Csla.PropertyInfo<int>("CertificationID", "Certification ID"));
		public int CertificationID
		{
			get { return GetProperty(CertificationIDProperty); }
			set { SetProperty(CertificationIDProperty, value); }
		}

		private static readonly Csla.PropertyInfo<int> CertificationClassIDProperty = RegisterProperty<int>(typeof(TLCertificationCertificationClass), new Csla.PropertyInfo<int>("CertificationClassIDProperty", "CertificationClassIDProperty"));
		public int CertificationClassID
		{
			get { return GetProperty(CertificationClassIDProperty); }
			set { SetProperty(CertificationClassIDProperty, value); }
		}

		private static readonly Csla.PropertyInfo<string> CertificationClassNameProperty = RegisterProperty<string>(typeof(TLCertificationCertificationClass), new Csla.PropertyInfo<string>("CertificationClassName", "Certification Class Name"));
		public string CertificationClassName
		{
			get { return GetProperty(CertificationClassNameProperty); }
		}
		/// <summary>
		/// Composite key, so certification 7 with class 3 gives "7:3"; a new link gives "0:3" until
		/// inserted.
		/// </summary>
		protected override object GetIdValue()
		{
			return string.Format("{0}:{1}", ReadProperty(CertificationIDProperty), ReadProperty(CertificationClassIDProperty));
		}

#endregion





#region Factory Methods

		private TLCertificationCertificationClass()
		{
			// require use of factory methods
            MarkAsChild();
		}
		/// <summary>
		/// Only the class ID is set; CertificationID stays 0 until Insert supplies the parent's ID.
		/// </summary>
		private TLCertificationCertificationClass(int certificationClassID)
		{
            MarkAsChild();
			LoadProperty(CertificationClassIDProperty, certificationClassID); 
		}
		/// <summary>
		/// MarkOld after loading, so the list's Update does not insert rows that already exist.
		/// </summary>
		private TLCertificationCertificationClass(NullableDataReader dr)
		{
            MarkAsChild();
			Fetch(dr);
			MarkOld();
		}
		internal static TLCertificationCertificationClass NewTLCertificationCertificationClass(int certificationClassID)
		{
			return new TLCertificationCertificationClass(certificationClassID);
		}
		internal static TLCertificationCertificationClass GetTLCertificationCertificationClass(NullableDataReader dr)
		{
			return new TLCertificationCertificationClass(dr);
		}

#endregion





#region Data Access

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(CertificationClassNameProperty, dr.GetString("CertificationClassName"));
			LoadProperty(CertificationIDProperty, dr.GetInt32("CertificationID"));
			LoadProperty(CertificationClassIDProperty, dr.GetInt32("CertificationClassID"));
		}

		/// <summary>
		/// The parent ID is stored on the object first because SetParameters reads it from the
		/// property.
		/// </summary>
		internal void Insert(int certificationID)
		{
			LoadProperty(CertificationIDProperty, certificationID); 
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationCertificationClassInsert"))
				{
					SetParameters(ctx, cmd);
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCertificationCertificationClassNew, this); 
				}
			}
		}
		/// <summary>
		/// Uses the IDs given by the caller rather than reading this object's properties.
		/// </summary>
		internal void DeleteSelf(int certificationID, int certificationClassID)
		{
			Delete(certificationID, certificationClassID); 
  		}
		/// <summary>
		/// Removes the row keyed by the two IDs given and passes the affected row count to
		/// CheckRowsAffected.
		/// </summary>
		internal void Delete(int certificationID, int certificationClassID)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationCertificationClassDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", certificationID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationClassID", certificationClassID));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCertificationCertificationClassDelete, this); 
				}
			}
		}
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
				cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", ReadProperty(CertificationIDProperty)));
				cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationClassID", ReadProperty(CertificationClassIDProperty)));
		}

		#endregion
	}
}

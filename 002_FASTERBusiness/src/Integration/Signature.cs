#region Using Directives

using Csla;
using Csla.Data;
using SD = System.Data;
using CommonRules = Csla.Rules.CommonRules;
using System;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

#endregion

namespace FASTER.Business.Integration
{
	#region Signature

	/// <summary>
	/// Integration.Signature (editable root object).
	/// </summary>
	[Serializable()]
	public class Signature : BusinessBase<Signature>
	{
		#region Static Fields

		private static readonly PropertyInfo<int> SignatureIDProperty =
			RegisterProperty(c => c.SignatureID);

		private static readonly PropertyInfo<int> IntegrationIDProperty =
			RegisterProperty(c => c.IntegrationID);

		private static readonly PropertyInfo<Guid> RuntimeIDProperty =
			RegisterProperty(c => c.RuntimeID);

		#endregion

		#region Properties

		/// <summary>
		/// Gets the Signature ID value.
		/// </summary>
        /// <value>The Signature ID.</value>

		public int SignatureID {
			get { return GetProperty(SignatureIDProperty); }
			set { SetProperty(SignatureIDProperty, value); }
		}

		/// <summary>
		/// Gets the Integration ID value.
		/// </summary>
        /// <value>The Integration ID.</value>

		public int IntegrationID {
			get { return GetProperty(IntegrationIDProperty); }
			set { SetProperty(IntegrationIDProperty, value); }
		}

		/// <summary>
		/// Gets the Runtime ID value.
		/// </summary>
        /// <value>The Runtime ID.</value>

		public Guid RuntimeID {
			get { return GetProperty(RuntimeIDProperty); }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Signature"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
		public Signature()
		{
			// Use factory methods and do not use direct creation.
		}

		#endregion

		#region Extended Properties

		/// <summary>
		/// Determines if object add is permitted based upon user.
		/// </summary>
        /// <returns>True if object creation per current user, otherwise false.</returns>
        public static bool CanAddObject()
		{
			return true;
		}

		/// <summary>
		/// Determines if object reading is permitted based upon user.
		/// </summary>
        /// <returns>True if object read per current user, otherwise false.</returns>
        public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Determines if object removal is permitted based upon user.
		/// </summary>
        /// <returns>True if object removal per current user, otherwise false.</returns>
        public static bool CanDeleteObject()
		{
			return true;
		}

		/// <summary>
		/// Determines if object update is permitted based upon user.
		/// </summary>
        /// <returns>True if object update per current user, otherwise false.</returns>
        public static bool CanEditObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Creates a new <see cref="Signature"/> object.
		/// </summary>
		/// <returns>A reference to the created <see cref="Signature"/> object.</returns>
		public static Signature NewSignature()
		{
            if (!CanAddObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed,
                        "integration.Signature"));

			// The factory goes through DataPortal so that DataPortal_Create assigns the RuntimeID.
			// A Signature built with the public constructor has an empty Guid.
			return DataPortal.Create<Signature>();
		}

		/// <summary>
		/// Factory method. Deletes a <see cref="Signature"/> object, based on given parameters.
		/// </summary>
		/// <param name="runtimeID">The RuntimeID parameter of the Signature to be deleted.</param>
		public static void DeleteSignature(Guid runtimeID)
		{
            if (!CanDeleteObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                        "integration.Signature"));

			DataPortal.Delete<Signature>(runtimeID);
		}

		/// <summary>
		/// Factory method. Saves a <see cref="Signature"/> object, based on given parameters.
		/// </summary>
		/// <returns>A reference to the created <see cref="Signature"/> object.</returns>
		public Signature Save()
		{
            // Permission is checked for the operation the Save will perform. The edit check below
            // also applies to adds and deletes.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                        "IntegrationSignature"));

			if (IsNew && !CanAddObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed,
                        "IntegrationSignature"));

			if (!CanEditObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed,
                        "IntegrationSignature"));

			return base.Save();
		}

        /// <summary>
        /// Factory method. Saves a <see cref="Signature"/> object, based on given parameters and rule set.
        /// </summary>
        /// <returns>A reference to the created <see cref="Signature"/> object.</returns>
        public Signature Save(string ruleSet)
        {
            // The rule set is switched before the check, so rules from the named set decide
            // validity. It stays switched on this object after Save.
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return Save();
        }

		#endregion

		#region Data Access

		/// <summary>
		/// Called by the server-side DataPortal to create a new object.
		/// </summary>
		[RunLocal]
        protected override void DataPortal_Create()
		{
			// RuntimeID is assigned once when the object is created, and it has no public setter.
			// It is the key that DeleteSignature uses to remove this row.
			LoadProperty(RuntimeIDProperty, Guid.NewGuid());

			// Rules run once after the ID is loaded, because LoadProperty does not trigger them.
			CheckObjectRules();
		}

		/// <summary>
		/// Called by the server-side DataPortal to create insert a new object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.SignatureInsert"))
				{
					SetParameters(ctx, cmd);

					// Insert fails through CheckRowsAffected when the procedure reports no
					// affected rows, and the TransactionScope rolls the insert back.
					Function.CheckRowsAffected(
						cmd.ExecuteNonQuery(), false,
						ExceptionResources.IntegrationSignatureInsert, this);
				}
			}
		}

		/// <summary>
		/// Called by the server-side DataPortal to create remove an object.
		/// </summary>
		/// <param name="criteria">The Runtimeid parameter of the Signature to be deleted.</param>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(Guid criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.SignatureDelete"))
				{
					// Delete works only by RuntimeID. SignatureID and IntegrationID play no part.
					cmd.Parameters.Add(ctx.CreateParameter("@p_RuntimeID", criteria));

					// The true flag is passed where Insert passes false, so CheckRowsAffected
					// treats a delete's affected-row count differently from an insert's.
					Function.CheckRowsAffected(
						cmd.ExecuteNonQuery(), true,
						ExceptionResources.IntegrationSignatureDelete, this);
				}
			}
		}

		/// <summary>
		/// Sets the parameters.
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			// Only RuntimeID and IntegrationID are sent. SignatureID is never written by this
			// object.
			cmd.Parameters.Add(ctx.CreateParameter("@p_RuntimeID", ReadProperty(RuntimeIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", ReadProperty(IntegrationIDProperty)));
		}

		#endregion
	}

	#endregion
}

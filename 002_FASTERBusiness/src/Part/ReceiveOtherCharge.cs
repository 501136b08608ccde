/*
 * Represents one "other charge" on a received line item: a charge type with a unit price, an
 * effective tax rate and a tax cost. It is saved through CSLA data portal methods that call
 * Inventory stored procedures. Root saves use DataPortal_Insert, DataPortal_Update and
 * DataPortal_DeleteSelf, and child saves run from a parent ReceiveLineItem. Both paths check funds
 * on the credit card or purchase order account linked to the line item, write the row, and then
 * adjust that account's Expended, Encumbered or LineItemCost. OldReceiveOtherChargeTotal keeps the
 * last read or saved total, so later saves post only the difference. Root deletes compare a
 * checksum (Crc32) against a fresh read of the stored row to detect concurrent edits.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using Csla;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Part;
using FASTER.Business.Vendor;
using FASTER.Business.Accounting;
using FASTER.Business.Inventory;
using FASTER.BusinessInfo.Vendor;
using FASTER.BusinessInfo.Accounting;

namespace FASTER.Business.Part
{
	/// <summary>
	/// CSLA editable business object. BusinessBase tracks IsNew, IsDeleted and IsDirty, and Save
	/// uses these to choose insert, update or delete.
	/// </summary>
	[Serializable()]
	public class ReceiveOtherCharge : BusinessBase<ReceiveOtherCharge>
	{
		#region Business Properties and Methods

		/// <summary>
		/// Has no setter. It is zero after create, set from the insert's output parameter, or
		/// loaded from a reader.
		/// </summary>
		private static readonly PropertyInfo<int> ReceiveOtherChargeIDProperty = RegisterProperty<int>(c => c.ReceiveOtherChargeID);
		public int ReceiveOtherChargeID
		{
			get { return GetProperty(ReceiveOtherChargeIDProperty); }
		}

		private static readonly PropertyInfo<int> ReceiveLineItemIDProperty = RegisterProperty<int>(c => c.ReceiveLineItemID);
		public int ReceiveLineItemID
		{
			get { return GetProperty(ReceiveLineItemIDProperty); }
			set { SetProperty(ReceiveLineItemIDProperty, value); }
		}

		private static readonly PropertyInfo<int> OtherChargeTypeIDProperty = RegisterProperty<int>(c => c.OtherChargeTypeID);
		public int OtherChargeTypeID
		{
			get { return GetProperty(OtherChargeTypeIDProperty); }
			set { SetProperty(OtherChargeTypeIDProperty, value); }
		}

		/// <summary>
		/// The charge type as last read or saved. CheckUpdate compares the current
		/// OtherChargeTypeID with it, so the duplicate check runs only when the type has changed.
		/// </summary>
		private static readonly PropertyInfo<int> OriginalOtherChargeTypeIDProperty =
			RegisterProperty<int>(c => c.OriginalOtherChargeTypeID);
		public int OriginalOtherChargeTypeID
		{
			get { return GetProperty(OriginalOtherChargeTypeIDProperty); }
		}

		/// <summary>
		/// A display name loaded from the reader. No stored procedure here is sent this value.
		/// </summary>
		private static readonly PropertyInfo<string> OtherChargeTypeProperty = RegisterProperty<string>(c => c.OtherChargeType);
		public string OtherChargeType
		{
			get { return GetProperty(OtherChargeTypeProperty); }
		}

		private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice);
		public decimal UnitPrice
		{
			get { return GetProperty(UnitPriceProperty); }
			set { SetProperty(UnitPriceProperty, value); }
		}

		private static readonly PropertyInfo<decimal> EffectiveTaxRateProperty = RegisterProperty<decimal>(c => c.EffectiveTaxRate);
		public decimal EffectiveTaxRate
		{
			get { return GetProperty(EffectiveTaxRateProperty); }
			set { SetProperty(EffectiveTaxRateProperty, value); }
		}

		/// <summary>
		/// Added once per charge, not once per unit. Every total is ReceiveQty * UnitPrice +
		/// TaxCost; for example, quantity 4 at 2.50 with 0.80 tax gives 10.80.
		/// </summary>
		private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
		public decimal TaxCost
		{
			get { return GetProperty(TaxCostProperty); }
			set { SetProperty(TaxCostProperty, value); }
		}

		private static readonly PropertyInfo<bool> UpdateFieldProperty = RegisterProperty<bool>(c => c.UpdateField);
		public bool UpdateField
		{
			get { return GetProperty(UpdateFieldProperty); }
			set { SetProperty(UpdateFieldProperty, value); }
		}

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
		}

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
		}

		/// <summary>
		/// Root saves use this quantity. Child saves use the parent ReceiveLineItem's ReceiveQty
		/// instead.
		/// </summary>
		private static readonly PropertyInfo<decimal> ReceiveQtyProperty = RegisterProperty<decimal>(c => c.ReceiveQty);
		public decimal ReceiveQty
		{
			get { return GetProperty(ReceiveQtyProperty); }
			set { SetProperty(ReceiveQtyProperty, value); }
		}

		private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderID);
		public int? PurchaseOrderID
		{
			get { return GetProperty(PurchaseOrderIDProperty); }
			set { SetProperty(PurchaseOrderIDProperty, value); }
		}

		/// <summary>
		/// Set by Fetch and after each root insert or update. Account postings move by the new
		/// total minus this value; for example, old 10.80 and new 12.00 post +1.20.
		/// </summary>
		private static readonly PropertyInfo<decimal> OldReceiveOtherChargeTotalProperty =
			RegisterProperty<decimal>(c => c.OldReceiveOtherChargeTotal);
		public decimal OldReceiveOtherChargeTotal
		{
			get { return GetProperty(OldReceiveOtherChargeTotalProperty); }
			set { SetProperty(OldReceiveOtherChargeTotalProperty, value); }
		}

		/// <summary>
		/// When set, root saves push per-unit cost changes into the part's transactions and refresh
		/// fuel unit costs through TransactionHelper.
		/// </summary>
		private static readonly PropertyInfo<int?> PartIDProperty = RegisterProperty<int?>(c => c.PartID);
		public int? PartID
		{
			get { return GetProperty(PartIDProperty); }
			set { SetProperty(PartIDProperty, value); }
		}

		/// <summary>
		/// Checksum of the field values from Function.GetChecksum. CheckConcurrency compares it
		/// with the checksum of a freshly read stored row.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		/// <summary>
		/// Copied from the parent in Child_Update. When it is zero, the account updates release
		/// encumbrance for the quantity now received.
		/// </summary>
		private static readonly PropertyInfo<decimal> OriginalReceiveQtyProperty = RegisterProperty<decimal>(c => c.OriginalReceiveQty);
		public decimal OriginalReceiveQty
		{
			get { return GetProperty(OriginalReceiveQtyProperty); }
			set { SetProperty(OriginalReceiveQtyProperty, value); }
		}
		#endregion

		#region Authorization Rules

		/// <summary>
		/// Add object authorization rules
		/// </summary>
		private static void AddObjectAuthorizationRules()
		{
		}

		/// <summary>
		/// Can the user add this object?
		/// </summary>
		public static bool CanAddObject()
		{
			// All four permission checks return true, so the SecurityException branches in the
			// factories and Save do not fire as written.
			return true;
		}

		/// <summary>
		/// Can the user retrieve this object?
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Can the user delete this object?
		/// </summary>
		public static bool CanDeleteObject()
		{
			return true;
		}

		/// <summary>
		/// Can the user edit this object?
		/// </summary>
		public static bool CanEditObject()
		{
			return true;
		}
		#endregion

		#region Factory Methods

		/// <summary>
		/// Root creation runs DataPortal_Create. The parameterless NewReceiveOtherCharge below
		/// creates a child through Child_Create, and a child is then saved through its parent.
		/// </summary>
		public static ReceiveOtherCharge NewReceiveOtherCharge2()
		{
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReceiveOtherCharge"));

			return DataPortal.Create<ReceiveOtherCharge>();
		}

		public static ReceiveOtherCharge NewReceiveOtherCharge()
		{
			return DataPortal.CreateChild<ReceiveOtherCharge>();
		}

		/// <summary>
		/// Child fetch runs Child_Fetch(int), which throws when no row exists. Unlike Get, it does
		/// not compute Crc32.
		/// </summary>
		internal static ReceiveOtherCharge GetReceiveOtherCharge(int receiveOtherChargeID)
		{
			return DataPortal.FetchChild<ReceiveOtherCharge>(receiveOtherChargeID);
		}

		private ReceiveOtherCharge() { /* Require use of factory methods */ }
		/// <summary>
		/// True by default. Child_Insert sets it to false so that UpdateCreditCardAccount does not
		/// set LineItemCost for a newly inserted child charge.
		/// </summary>
		private bool _isReceived = true;
		/// <summary>
		/// GetStored uses this constructor to build a snapshot of the stored row. MarkOld flags the
		/// object as existing, and the checksum is computed the same way DataPortal_Fetch does, so
		/// a fetched object and a snapshot of the same row compare equal.
		/// </summary>
		internal ReceiveOtherCharge(NullableDataReader rdr)
		{
			this.MarkOld();
			Fetch(rdr);
			LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
		}

		/// <summary>
		/// Runs Child_Create(NullableDataReader), which marks the object old and loads it. No
		/// checksum is computed on this path.
		/// </summary>
		internal static ReceiveOtherCharge NewReceiveOtherCharge(NullableDataReader rdr)
		{
			return DataPortal.CreateChild<ReceiveOtherCharge>(rdr);
		}

		/// <summary>
		/// Root fetch through DataPortal_Fetch, which also sets the Crc32 that CheckConcurrency
		/// needs when this object is later deleted.
		/// </summary>
		public static ReceiveOtherCharge Get(int receiveOtherChargeID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReceiveOtherCharge"));

			return DataPortal.Fetch<ReceiveOtherCharge>(receiveOtherChargeID);
		}

		/// <summary>
		/// Permission is checked by state, then base.Save dispatches to insert, update or
		/// DeleteSelf. CSLA's Save returns a new instance, so callers must keep the returned
		/// object.
		/// </summary>
		public ReceiveOtherCharge Save()
		{
			if (IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReceiveOtherCharge"));
			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReceiveOtherCharge"));
			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ReceiveOtherCharge"));

			return base.Save();
		}
		#endregion

		#region Data Access Portal

		/// <summary>
		/// Creates a new <see cref="ReceiveOtherCharge" /> object.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// A zero ID marks the object as unsaved. The real ID comes from the insert's output
			// parameter.
			LoadProperty(ReceiveOtherChargeIDProperty, 0);

			base.DataPortal_Create();
		}

		/// <summary>
		/// Loads a <see cref="ReceiveOtherCharge" /> object from the database: the child fetch's
		/// read, followed by the checksum.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			// Child_Fetch throws a DataPortalException when the ID has no row, so the checksum is
			// computed only over loaded data.
			Child_Fetch(criteria);
			LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
			Logger.Bug("Fetch Crc32: {0}", ReadProperty(Crc32Property));
		}

		/// <summary>
		/// Inserts a <see cref="ReceiveOtherCharge" /> object in the database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			// Order of steps: read the account links, check funds, check for duplicates, snapshot
			// fuel transactions, insert the row, then update part costs, the account and extended
			// cost, and reset the tracking fields. The TransactionScope attribute means an
			// exception in any later step rolls back the insert.
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// On insert, the modified user starts out equal to the created user.
				LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
				LoadProperty(ModifiedUserIDProperty, ReadProperty(CreatedUserIDProperty));

				// Either account ID on the line item may be null. When both are set, both are
				// checked below, but only the credit card account is posted.
				ReceiveLineItemInfo.POCardInfo POCardInfo = ReceiveLineItemInfo.GetPOCardID(ReadProperty(ReceiveLineItemIDProperty));
				int? poAccountID = POCardInfo.PurchaseOrderAccountID;
				int? ccAccountID = POCardInfo.CreditCardAccountID;
				// The first total is this charge alone, rounded to two places. The second adds
				// stored totals of other charge types on the line item; for example, 10.80 plus
				// 5.00 gives 15.80, which the limit checks use.
				decimal otherChargeTotal = CalcReceiveChargeTotal();
				decimal totalOtherChargeTotal = CalcTotalReceiveChargeTotal();

				if (ccAccountID.HasValue)
				{
					CheckCreditCardAccountAvailableAmount(ccAccountID.Value, totalOtherChargeTotal);
				}

				if (poAccountID.HasValue)
				{
					CheckPurchaseOrderAccountAvailableAmount(poAccountID.Value, totalOtherChargeTotal);
				}
				// Throws when a row for this charge type already exists on the line item. This
				// happens before anything is written.
				CheckInsert(ReadProperty(OtherChargeTypeIDProperty), ReadProperty(ReceiveLineItemIDProperty));

				Dictionary<int, decimal> fuelTransactionsBefore = new Dictionary<int, decimal>();
				// The fuel transaction snapshot must be taken before the insert so that
				// UpdateFuelUnitCost can compare before and after. It is null when there is no
				// part.
				fuelTransactionsBefore = ReadProperty(PartIDProperty).HasValue ? TransactionHelper.FetchFuelTransactions(ReadProperty(ReceiveLineItemIDProperty), ReadProperty(PartIDProperty).Value) : null;

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeInsert"))
				{
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReceiveOtherChargeID", DbType.Int32));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveLineItemID", ReadProperty(ReceiveLineItemIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTypeID", ReadProperty(OtherChargeTypeIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_UnitPrice", ReadProperty(UnitPriceProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveTaxRate", ReadProperty(EffectiveTaxRateProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReceiveOtherChargeNew, this);
					// The new ID must be loaded before LoadStoredChecksum re-reads the row by this
					// ID.
					LoadProperty(ReceiveOtherChargeIDProperty, (int)cmd.Parameters["@p_ReceiveOtherChargeID"].Value);
					if (ReadProperty(PartIDProperty).HasValue)
					{
						// Adds the per-unit cost to the part's transactions; for example, price
						// 2.50, tax 0.80 and quantity 4 give 2.70. A zero ReceiveQty makes the
						// decimal division throw DivideByZeroException, which rolls back the
						// transaction.
						TransactionHelper.UpdateTransactionOtherCharge(ReadProperty(PartIDProperty).Value, ReadProperty(ReceiveLineItemIDProperty), 0, PerUnitCost());
						if (fuelTransactionsBefore != null)
						{
							TransactionHelper.UpdateFuelUnitCost(ReadProperty(PartIDProperty).Value, ReadProperty(ReceiveLineItemIDProperty), fuelTransactionsBefore, false);
						}
					}
					// The credit card account takes precedence. Expended rises by this charge's
					// total, and LineItemCost is set to the same amount.
					if (ccAccountID.HasValue)
					{
						CreditCardAccount ccAccount = CreditCardAccount.Get(ccAccountID.Value);

						ccAccount.Expended += otherChargeTotal;
						ccAccount.LineItemCost = otherChargeTotal;
						ccAccount.Save();
					}
					else if (poAccountID.HasValue)
					{
						PurchaseOrderAccount poAccount = PurchaseOrderAccount.Get(poAccountID.Value, true);
						poAccount.Expended += otherChargeTotal;
						poAccount = poAccount.Save();
					}
					// Extended cost is recomputed only after the account posting.
					ReceiveLineItem.UpdateExtendedCost(ReadProperty(ReceiveLineItemIDProperty));
					// Resets the tracking fields, so the next update posts only the change and
					// CheckUpdate sees the type as unchanged.
					LoadProperty(OldReceiveOtherChargeTotalProperty, otherChargeTotal);
					LoadProperty(OriginalOtherChargeTypeIDProperty, ReadProperty(OtherChargeTypeIDProperty));
					// Crc32 is taken from a snapshot of the stored row, so it matches what a later
					// fetch computes. It falls back to the in-memory fields if the row is not
					// found.
					LoadStoredChecksum(ReadProperty(ReceiveOtherChargeIDProperty));
					Logger.Bug("Update Crc32: {0}", ReadProperty(Crc32Property));
				}
			}
		}

		/// <summary>
		/// Updates a <see cref="ReceiveOtherCharge" /> object in the database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
		protected override void DataPortal_Update()
		{
			// Runs the same fund checks as insert, but CheckUpdate checks duplicates only when the
			// type changed. Part, fuel and account changes are posted as the difference from
			// OldReceiveOtherChargeTotal, and are skipped when the totals are equal.
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				ReceiveLineItemInfo.POCardInfo POCardInfo = ReceiveLineItemInfo.GetPOCardID(ReadProperty(ReceiveLineItemIDProperty));
				int? poAccountID = POCardInfo.PurchaseOrderAccountID;
				int? ccAccountID = POCardInfo.CreditCardAccountID;

				decimal otherChargeTotal = CalcReceiveChargeTotal();
				decimal totalOtherChargeTotal = CalcTotalReceiveChargeTotal();
				if (ccAccountID.HasValue)
				{
					CheckCreditCardAccountAvailableAmount(ccAccountID.Value, totalOtherChargeTotal);
				}

				if (poAccountID.HasValue)
				{
					CheckPurchaseOrderAccountAvailableAmount(poAccountID.Value, totalOtherChargeTotal);
				}

				CheckUpdate(ReadProperty(OtherChargeTypeIDProperty), ReadProperty(ReceiveLineItemIDProperty));

				// ModifiedUserID must be loaded before SetParameters reads it into the command.
				LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

				Dictionary<int, decimal> fuelTransactionsBefore = new Dictionary<int, decimal>();
				fuelTransactionsBefore = ReadProperty(PartIDProperty).HasValue ? TransactionHelper.FetchFuelTransactions(ReadProperty(ReceiveLineItemIDProperty), ReadProperty(PartIDProperty).Value) : null;
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeUpdate"))
				{
					using (BypassPropertyChecks)
					{
						// SetParameters sends type, price, tax cost, modified user and context.
						// EffectiveTaxRate is not sent on update.
						SetParameters(ctx, cmd);
						cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveOtherChargeID", ReceiveOtherChargeID));
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.ReceiveOtherChargeUpdate, this);

						// For example, old 10.80 and new 12.00 differ by +1.20. When the totals
						// are equal, nothing is posted, but extended cost, the tracking fields and
						// Crc32 are still refreshed.
						if (!OldReceiveOtherChargeTotal.Equals(otherChargeTotal))
						{
							if (PartID.HasValue)
							{
								// Posts the per-unit change; for example, (12.00 - 10.80) / 4 =
								// 0.30 per unit.
								TransactionHelper.UpdateTransactionOtherCharge(PartID.Value, ReceiveLineItemID, 0, GetDifferenceOfCost());
								if (fuelTransactionsBefore != null)
								{
									TransactionHelper.UpdateFuelUnitCost(ReadProperty(PartIDProperty).Value, ReadProperty(ReceiveLineItemIDProperty), fuelTransactionsBefore, false);
								}
							}
							if (ccAccountID.HasValue)
							{
								CreditCardAccount ccAccount = CreditCardAccount.Get(ccAccountID.Value);
								// Both branches below give LineItemCost the same signed difference
								// as Expended; for example, old 12.00 and new 10.80 give -1.20.
								ccAccount.Expended += otherChargeTotal - OldReceiveOtherChargeTotal;

								using (BypassPropertyChecks)
								{
									if (OldReceiveOtherChargeTotal > otherChargeTotal)
									{
										ccAccount.LineItemCost = -1 * (OldReceiveOtherChargeTotal - otherChargeTotal);
									}
									else
									{
										ccAccount.LineItemCost = otherChargeTotal - OldReceiveOtherChargeTotal;
									}
								}

								ccAccount = ccAccount.Save();
							}
							else if (poAccountID.HasValue)
							{
								PurchaseOrderAccount poAccount = PurchaseOrderAccount.Get(poAccountID.Value, true);
								poAccount.Expended += otherChargeTotal - OldReceiveOtherChargeTotal;
								poAccount = poAccount.Save();
							}
						}
						ReceiveLineItem.UpdateExtendedCost(ReadProperty(ReceiveLineItemIDProperty));
						LoadProperty(OldReceiveOtherChargeTotalProperty, otherChargeTotal);
						LoadProperty(OriginalOtherChargeTypeIDProperty, ReadProperty(OtherChargeTypeIDProperty));
						// Unlike insert, the checksum is computed from the in-memory fields rather
						// than from a re-read row.
						LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
						Logger.Bug("Update Crc32: {0}", this.Crc32);
					}
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// Deletes by this instance's ID. The delete also reads PartID, ReceiveLineItemID and
			// OldReceiveOtherChargeTotal from this instance, so the object must be loaded.
			Logger.Bug("ReceiveOtherCharge DataPortal_DeleteSelf()");
			DataPortal_Delete(GetProperty(ReceiveOtherChargeIDProperty));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			Dictionary<int, decimal> fuelTransactionsBefore = new Dictionary<int, decimal>();
			// The fuel snapshot is taken before the row is removed, for comparison after the
			// delete.
			fuelTransactionsBefore = ReadProperty(PartIDProperty).HasValue ? TransactionHelper.FetchFuelTransactions(ReadProperty(ReceiveLineItemIDProperty), ReadProperty(PartIDProperty).Value) : null;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Throws when the row is gone or its checksum differs from this object's Crc32,
				// before any account or row change.
				CheckConcurrency(criteria);

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveOtherChargeID", criteria));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

					ReceiveLineItemInfo.POCardInfo POCardInfo = ReceiveLineItemInfo.GetPOCardID(ReadProperty(ReceiveLineItemIDProperty));
					int? poAccountID = POCardInfo.PurchaseOrderAccountID;
					int? ccAccountID = POCardInfo.CreditCardAccountID;
					// The account is reversed before the delete command runs, with the credit card
					// taking precedence. For example, an old total of 10.80 lowers Expended by
					// 10.80 and sets LineItemCost to -10.80.
					if (ccAccountID.HasValue)
					{
						CreditCardAccount ccAccount = CreditCardAccount.Get(ccAccountID.Value);
						ccAccount.Expended -= ReadProperty(OldReceiveOtherChargeTotalProperty);
						ccAccount.LineItemCost = (-1 * ReadProperty(OldReceiveOtherChargeTotalProperty));
						ccAccount.Save();
					}
					else if (poAccountID.HasValue)
					{
						PurchaseOrderAccount poAccount = PurchaseOrderAccount.Get(poAccountID.Value, true);
						poAccount.Expended -= ReadProperty(OldReceiveOtherChargeTotalProperty);
						poAccount.Save();
					}

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReceiveOtherChargeDelete, this);
					if (ReadProperty(PartIDProperty).HasValue)
					{
						// The negated per-unit cost removes this charge's share from the part's
						// transactions.
						TransactionHelper.UpdateTransactionOtherCharge(ReadProperty(PartIDProperty).Value, ReadProperty(ReceiveLineItemIDProperty), 0, (-1) * PerUnitCost());
						if (fuelTransactionsBefore != null)
						{
							TransactionHelper.UpdateFuelUnitCost(ReadProperty(PartIDProperty).Value, ReadProperty(ReceiveLineItemIDProperty), fuelTransactionsBefore, false);
						}
					}
					ReceiveLineItem.UpdateExtendedCost(ReadProperty(ReceiveLineItemIDProperty));
				}
			}
		}

		/// <summary>
		/// Builds a snapshot of the stored row and requires its Crc32 to equal this object's. A
		/// missing row and a mismatch throw different messages.
		/// </summary>
		private void CheckConcurrency(int receiveOtherChargeID)
		{
			ReceiveOtherCharge temp = GetStored(receiveOtherChargeID);

			if (object.Equals(temp, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "ReceiveOtherCharge"), this);

			Logger.Bug("temp: {0} {1} {2}", temp, temp.ReceiveOtherChargeID, temp.Crc32);
			Logger.Bug("this: {0} {1} {2}", this, ReceiveOtherChargeID, this.Crc32);

			if (ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(false))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "ReceiveOtherCharge"), this);
		}

		/// <summary>
		/// Used after insert. The stored row's checksum wins, and the in-memory checksum is used
		/// only when the row cannot be read.
		/// </summary>
		private void LoadStoredChecksum(int receiveOtherChargeID)
		{
			ReceiveOtherCharge stored = GetStored(receiveOtherChargeID);
			LoadProperty(Crc32Property, object.Equals(stored, null) ? Function.GetChecksum(this.FieldManager) : stored.Crc32);
		}

		/// <summary>
		/// The stored row for the ID, built by the reader constructor, or null when there is none.
		/// </summary>
		private ReceiveOtherCharge GetStored(int receiveOtherChargeID)
		{
			// Opens its own connection and command and reads only the first row returned.
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveOtherChargeID", receiveOtherChargeID));

					using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (reader.Read())
						{
							return new ReceiveOtherCharge(reader);
						}
					}
				}
			}
			return null;
		}
		#endregion

		#region Child Data Access Portals

		#region Child Create
		protected override void Child_Create()
		{
			LoadProperty(ReceiveOtherChargeIDProperty, 0);
			base.Child_Create();
		}

		/// <summary>
		/// Calls the parameterless Child_Create first to reset the ID. MarkOld then makes the
		/// parent's save treat this object as existing, so it is updated or deleted rather than
		/// inserted.
		/// </summary>
		private void Child_Create(NullableDataReader rdr)
		{
			Child_Create();
			this.MarkOld();
			Fetch(rdr);
		}

		private void Child_Fetch(int criteria)
		{

			// The read is by ID. A missing row throws the ReceiveOtherChargeGet message rather
			// than leaving a blank object.
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveOtherChargeID", criteria));

					using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (reader.Read())
						{
							Fetch(reader);
						}
						else
							throw new DataPortalException(ExceptionResources.ReceiveOtherChargeGet, this);
					}
				}
			}
		}

		/// <summary>
		/// OriginalOtherChargeTypeID copies the type just loaded. OldReceiveOtherChargeTotal is
		/// computed from the loaded values, rounded to three places with Math.Round's default
		/// to-even rule; for example, 3 * 1.2345 + 0.5 = 4.2035 gives 4.204.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			using (BypassPropertyChecks)
			{
				LoadProperty(ReceiveOtherChargeIDProperty, rdr.GetInt32("ReceiveOtherChargeID"));
				LoadProperty(ReceiveLineItemIDProperty, rdr.GetInt32("ReceiveLineItemID"));
				LoadProperty(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
				LoadProperty(OriginalOtherChargeTypeIDProperty, OtherChargeTypeID);
				LoadProperty(OtherChargeTypeProperty, rdr.GetString("OtherChargeType"));
				LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
				LoadProperty(ReceiveQtyProperty, rdr.GetDecimal("ReceiveQty"));
				LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
				LoadProperty(EffectiveTaxRateProperty, rdr.GetDecimal("EffectiveTaxRate"));
				LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
				decimal otherChargeTotal = Math.Round(ReceiveQty * UnitPrice + TaxCost, 3);
				LoadProperty(PartIDProperty, rdr.GetNullableInt32("PartID"));
				LoadProperty(OldReceiveOtherChargeTotalProperty, otherChargeTotal);
			}
		}
		#endregion

		#region Child Insert
		/// <summary>
		/// Takes the parent's ID first, so the checks and the insert use it. Account IDs come from
		/// the parent's order line item, and totals use the parent's ReceiveQty. Unlike the root
		/// insert, this path does not touch part transactions or extended cost, and does not reset
		/// OldReceiveOtherChargeTotal.
		/// </summary>
		private void Child_Insert(ReceiveLineItem parent)
		{
			LoadProperty(ReceiveLineItemIDProperty, parent.ReceiveLineItemID);
			LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
			LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				OrderLineItemInfo OLI = OrderLineItemInfo.GetInfo(parent.OrderLineItemID);
				if (OLI.CreditCardAccountID != null)
				{
					CheckCreditCardAccountAvailableAmount((int)OLI.CreditCardAccountID, parent);
				}

				if (OLI.PurchaseOrderAccountID != null)
				{
					CheckPurchaseOrderAccountAvailableAmount((int)OLI.PurchaseOrderAccountID, parent);
				}

				CheckInsert(ReadProperty(OtherChargeTypeIDProperty), ReadProperty(ReceiveLineItemIDProperty));

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeInsert"))
				{
					using (BypassPropertyChecks)
					{
						// Marks this as a new child charge, so UpdateCreditCardAccount leaves
						// LineItemCost alone.
						_isReceived = false;
						SetParameters(ctx, cmd);
						cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReceiveOtherChargeID", DbType.Int32));
						cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
						cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));
						cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveLineItemID", ReceiveLineItemID));
						cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveTaxRate", EffectiveTaxRate));
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReceiveOtherChargeNew, this);
						LoadProperty(ReceiveOtherChargeIDProperty, (int)cmd.Parameters["@p_ReceiveOtherChargeID"].Value);
						// Rounded to five places; for example, quantity 4 at 2.50 with 0.80 tax
						// gives 10.80000. On a new object OldReceiveOtherChargeTotal is zero, so
						// the account update moves the full amount.
						decimal otherChargeTotal = Math.Round(parent.ReceiveQty * UnitPrice + TaxCost, 5);
						// Both are called. Each one acts only when the receive line item has that
						// kind of account.
						UpdatePurchaseOrderAccount(otherChargeTotal);
						UpdateCreditCardAccount(otherChargeTotal);
					}
				}
			}
		}
		#endregion

		#region Child Update
		/// <summary>
		/// OriginalReceiveQty must be copied from the parent before the account updates read it.
		/// </summary>
		private void Child_Update(ReceiveLineItem parent)
		{
			LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
			LoadProperty(OriginalReceiveQtyProperty, parent.OriginalReceiveQty);

			OrderLineItemInfo OLI = OrderLineItemInfo.GetInfo(parent.OrderLineItemID);
			if (OLI.CreditCardAccountID != null)
			{
				CheckCreditCardAccountAvailableAmount((int)OLI.CreditCardAccountID, parent);
			}

			if (OLI.PurchaseOrderAccountID != null)
			{
				CheckPurchaseOrderAccountAvailableAmount((int)OLI.PurchaseOrderAccountID, parent);
			}

			CheckUpdate(ReadProperty(OtherChargeTypeIDProperty), ReadProperty(ReceiveLineItemIDProperty));

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeUpdate"))
				{
					using (BypassPropertyChecks)
					{
						SetParameters(ctx, cmd);
						cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveOtherChargeID", ReceiveOtherChargeID));
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReceiveOtherChargeUpdate, this);
						decimal otherChargeTotal = Math.Round(parent.ReceiveQty * UnitPrice + TaxCost, 5);
						UpdatePurchaseOrderAccount(otherChargeTotal);
						UpdateCreditCardAccount(otherChargeTotal);

					}
				}
			}
		}
		#endregion

		#region Update or Insert Account
		/// <summary>
		/// The old account comes from the order line item and the new one from the receive line
		/// item. It returns early when neither the total nor the account changed. On the same
		/// account, Expended moves by the difference. On different accounts, the change is split
		/// between the old account's Encumbered and the new account's Expended.
		/// </summary>
		private void UpdatePurchaseOrderAccount(decimal otherChargeTotal)
		{
			ReceiveLineItemInfo RLI = GetReceiveLineItemInfo();
			OrderLineItemInfo OLI = GetOrderLineItemInfo(RLI.OrderLineItemID);
			// Does nothing when there is no order line item info, or when the receive line item
			// has no purchase order account.
			if (OLI != null)
			{
				if (RLI.PurchaseOrderAccountID != null)
				{
					int oldPurchaseOrderAccountID = (int)OLI.PurchaseOrderAccountID;
					int newPurchaseOrderAccountID = (int)RLI.PurchaseOrderAccountID;
					decimal originalOCT = 0.0M;
					foreach (OrderOtherChargeInfo info in OLI.OtherChargeInfoList)
					{
						if (info.OtherChargeTypeID == OtherChargeTypeID)
						{
							// The ordered per-unit cost for this charge type: unit price plus
							// applied tax spread over the ordered quantity. For example, 2.50 +
							// 1.00 / 5 = 2.70. If several entries share the type, the last one
							// wins.
							originalOCT = info.UnitPrice + (info.AppliedTaxRate / OLI.OrderQty);
						}
					}
					if (OldReceiveOtherChargeTotal == otherChargeTotal && oldPurchaseOrderAccountID == newPurchaseOrderAccountID)
					{
						return;
					}
					PurchaseOrderAccount poAccount = PurchaseOrderAccount.Get((newPurchaseOrderAccountID), true);
					if (oldPurchaseOrderAccountID.Equals(newPurchaseOrderAccountID))
					{
						if (OriginalReceiveQty == 0.0M)
						{
							// Only when the line had not been received before. For example,
							// originalOCT 2.70 times a received quantity of 4 releases 10.80 of
							// encumbrance.
							poAccount.Encumbered -= originalOCT * RLI.ReceiveQty;
						}

						// Subtracting (old - new) adds the increase; for example, old 10.80 and
						// new 12.00 raise Expended by 1.20.
						poAccount.Expended -= OldReceiveOtherChargeTotal - otherChargeTotal;
					}
					else
					{
						PurchaseOrderAccount oldpoAccount = PurchaseOrderAccount.Get(oldPurchaseOrderAccountID, true);
						// When the total fell, the old account's encumbrance gets the decrease
						// back, and the new account's Expended drops only for an existing charge.
						// Otherwise the old encumbrance shrinks, with a floor of zero, and the new
						// Expended grows.
						if (OldReceiveOtherChargeTotal > otherChargeTotal)
						{
							oldpoAccount.Encumbered += (OldReceiveOtherChargeTotal - otherChargeTotal);
							if (!this.IsNew)
							{
								poAccount.Expended -= OldReceiveOtherChargeTotal - otherChargeTotal;
							}
						}
						else
						{
							oldpoAccount.Encumbered -= (otherChargeTotal - OldReceiveOtherChargeTotal);
							if (oldpoAccount.Encumbered < 0)
							{
								oldpoAccount.Encumbered = 0;
							}
							poAccount.Expended += otherChargeTotal - OldReceiveOtherChargeTotal;
						}
						// The old account is saved before the new one.
						oldpoAccount.Save();
					}
					poAccount = poAccount.Save();
				}
			}
		}

		/// <summary>
		/// Follows UpdatePurchaseOrderAccount. It differs in three ways: it floors Encumbered at
		/// zero in the same-account case, sets LineItemCost only when _isReceived is true, and
		/// computes originalOCT before checking for a credit card account.
		/// </summary>
		private void UpdateCreditCardAccount(decimal otherChargeTotal)
		{
			ReceiveLineItemInfo RLI = GetReceiveLineItemInfo();
			OrderLineItemInfo OLI = GetOrderLineItemInfo(RLI.OrderLineItemID);
			decimal originalOCT = 0.0M;
			foreach (OrderOtherChargeInfo info in OLI.OtherChargeInfoList)
			{
				if (info.OtherChargeTypeID == OtherChargeTypeID)
				{
					originalOCT = info.UnitPrice + (info.AppliedTaxRate / OLI.OrderQty);
				}
			}
			if (RLI.CreditCardAccountID != null)
			{
				int oldCreditCardAccountID = (int)OLI.CreditCardAccountID;
				int newCreditCardAccountID = (int)RLI.CreditCardAccountID;
				if (OldReceiveOtherChargeTotal == otherChargeTotal && oldCreditCardAccountID == newCreditCardAccountID)
				{
					return;
				}
				CreditCardAccount ccAccount = CreditCardAccount.Get(newCreditCardAccountID);
				if (oldCreditCardAccountID.Equals(newCreditCardAccountID))
				{
					if (OriginalReceiveQty == 0.0M)
					{
						ccAccount.Encumbered -= originalOCT * RLI.ReceiveQty;
					}
					if (ccAccount.Encumbered < 0)
					{
						ccAccount.Encumbered = 0;
					}
					ccAccount.Expended -= OldReceiveOtherChargeTotal - otherChargeTotal;
					if (_isReceived)
					{
						// For example, old 10.80, new 12.00, originalOCT 2.70, OriginalReceiveQty
						// 4 and received quantity 5 give 1.20 + 2.70 * (4 - 5) = -1.50.
						ccAccount.LineItemCost = otherChargeTotal - OldReceiveOtherChargeTotal + originalOCT * (OriginalReceiveQty - RLI.ReceiveQty);
					}
				}
				else
				{
					CreditCardAccount oldccAccount = CreditCardAccount.Get(oldCreditCardAccountID);
					if (OldReceiveOtherChargeTotal > otherChargeTotal)
					{
						oldccAccount.Encumbered += (OldReceiveOtherChargeTotal - otherChargeTotal);
						if (!this.IsNew)
						{
							ccAccount.Expended -= OldReceiveOtherChargeTotal - otherChargeTotal;
						}
					}
					else
					{
						oldccAccount.Encumbered -= (otherChargeTotal - OldReceiveOtherChargeTotal);
						if (oldccAccount.Encumbered < 0)
						{
							oldccAccount.Encumbered = 0;
						}
						ccAccount.Expended += otherChargeTotal - OldReceiveOtherChargeTotal;
					}
					oldccAccount.Save();

				}
				ccAccount = ccAccount.Save();
			}
		}
		#endregion

		private static OrderLineItemInfo GetOrderLineItemInfo(int orderLineItemID)
		{
			return OrderLineItemInfo.GetInfo(orderLineItemID);
		}

		private ReceiveLineItemInfo GetReceiveLineItemInfo()
		{
			return ReceiveLineItemInfo.GetInfo(ReceiveLineItemID);
		}

		/// <summary>
		/// Shared by the root update and the child insert and update. The caller adds the ID and
		/// any other parameters before executing.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTypeID", ReadProperty(OtherChargeTypeIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_UnitPrice", ReadProperty(UnitPriceProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
		}
		#region Child DeleteSelf
		/// <summary>
		/// Reverses account postings before the delete runs. The purchase order account is used
		/// when both the order line and the parent have one; otherwise the credit card account is
		/// used when both have one. No concurrency check is made, unlike the root delete.
		/// </summary>
		private void Child_DeleteSelf(ReceiveLineItem parent)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveOtherChargeID", ReadProperty(ReceiveOtherChargeIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

					OrderLineItemInfo OLI = OrderLineItemInfo.GetInfo(parent.OrderLineItemID);
					bool isOrderOtherChargeTypeExists = OrderOtherChargeInfo.OrderOtherChargeIsExists(OLI.OrderLineItemID, OtherChargeTypeID);

					if (OLI.PurchaseOrderAccountID != null && parent.PurchaseOrderAccountID != null)
					{
						PurchaseOrderAccount poAccount = PurchaseOrderAccount.Get(parent.PurchaseOrderAccountID.Value, true);
						poAccount.Expended -= ReadProperty(OldReceiveOtherChargeTotalProperty);
						poAccount.Save();
					}
					else if (OLI.CreditCardAccountID != null)
					{
						if (parent.CreditCardAccountID != null)
						{
							CreditCardAccount ccAccount = CreditCardAccount.Get(parent.CreditCardAccountID.Value);
							// When the order still has this charge type, LineItemCost is the
							// ordered cost of the received quantity minus the charged total. For
							// example, 2.70 * 4 - 12.00 = -1.20. Otherwise it is the negative of
							// the old total.
							if (isOrderOtherChargeTypeExists)
							{
								foreach (OrderOtherChargeInfo info in OLI.OtherChargeInfoList)
								{
									if (info.OtherChargeTypeID == OtherChargeTypeID)
									{
										decimal originalOCT = info.UnitPrice + (info.AppliedTaxRate / OLI.OrderQty);
										ccAccount.LineItemCost = (originalOCT * ReceiveQty) - OldReceiveOtherChargeTotal;
									}
								}

							}
							else
							{
								using (BypassPropertyChecks)
								{
									ccAccount.LineItemCost = (-1 * OldReceiveOtherChargeTotal);
								}
							}
							ccAccount.Expended -= ReadProperty(OldReceiveOtherChargeTotalProperty);
							ccAccount.Save();
						}
					}
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReceiveOtherChargeDelete, this);
				}
			}
		}
		#endregion

		#region Check Insert and Update
		/// <summary>
		/// Calls ReceiveOtherChargeGet with the type and line item IDs. Any non-null scalar counts
		/// as an existing row, and the method then throws EntityExist.
		/// </summary>
		private void CheckInsert(int otherChargeTypeID, int receiveLineItemID)
		{
			bool exists = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveOtherChargeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTypeID", otherChargeTypeID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveLineItemID", receiveLineItemID));
					exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
			}
			if (exists)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// Runs the duplicate check only when Function.GetChangeState reports that the type differs
		/// from OriginalOtherChargeTypeID.
		/// </summary>
		private void CheckUpdate(int otherChargeTypeID, int receiveLineItemID)
		{
			if (Function.GetChangeState(ReadProperty(OriginalOtherChargeTypeIDProperty), otherChargeTypeID).Equals(ChangeState.NoChange))
			{
				return;
			}
			CheckInsert(otherChargeTypeID, receiveLineItemID);
		}
		#endregion

		#region Update Other Methods
		/// <summary>
		/// Used by the child paths, with totals from the parent's quantity. The increase over the
		/// old total must not exceed Encumbered + AvailableAmount; for example, an increase of 1.20
		/// against 0.50 + 0.50 throws. The charge total alone must not exceed MaxPurchaseLimit.
		/// </summary>
		private void CheckPurchaseOrderAccountAvailableAmount(int purchaseOrderAccountID, ReceiveLineItem parent)
		{
			PurchaseOrderAccountInfo POAccountInfo = PurchaseOrderAccountInfo.GetInfo(purchaseOrderAccountID);
			decimal poDifferenceAmount = CalcReceiveChargeTotal(parent) - ReadProperty(OldReceiveOtherChargeTotalProperty);
			decimal poAvailableAmount = POAccountInfo.Encumbered + POAccountInfo.AvailableAmount;
			decimal limitAmount = CalcReceiveChargeTotal(parent);

			if (poDifferenceAmount > poAvailableAmount)
			{
				throw new Exception(FASTER.Application.Common.StringResources.PurchaseOrderOtherChargeReceiveInsufficientFunds);
			}

			if (limitAmount > POAccountInfo.MaxPurchaseLimit)
			{
				throw new Exception(StringResources.PurchaseOrderOtherChargeExceedMaxPurchaseLimit);
			}
		}

		private void CheckCreditCardAccountAvailableAmount(int creditCardAccountID, ReceiveLineItem parent)
		{
			CreditCardAccountInfo CCAccountInfo = CreditCardAccountInfo.GetInfo(creditCardAccountID);
			decimal ccDifferenceAmount = CalcReceiveChargeTotal(parent) - ReadProperty(OldReceiveOtherChargeTotalProperty);
			decimal ccAvailableAmount = CCAccountInfo.Encumbered + CCAccountInfo.AvailableAmount;
			decimal limitAmount = CalcReceiveChargeTotal(parent);

			if (ccDifferenceAmount > ccAvailableAmount)
			{
				throw new Exception(FASTER.Application.Common.StringResources.CreditCardOtherChargeReceiveInsufficientFunds);
			}

			if (limitAmount > CCAccountInfo.MaxPurchaseLimit)
			{
				throw new Exception(StringResources.CreditCardReceiveAmountExceedsMaxPurchaseLimit);
			}
		}

		/// <summary>
		/// Used by the root paths. The limit check compares recChargeTotal plus the line item's own
		/// total with MaxPurchaseLimit; for example, 15.80 + 100.00 = 115.80.
		/// </summary>
		private void CheckPurchaseOrderAccountAvailableAmount(int purchaseOrderAccountID, decimal recChargeTotal)
		{
			PurchaseOrderAccountInfo POAccountInfo = PurchaseOrderAccountInfo.GetInfo(purchaseOrderAccountID);
			decimal poDifferenceAmount = CalcReceiveChargeTotal() - ReadProperty(OldReceiveOtherChargeTotalProperty);
			decimal poAvailableAmount = POAccountInfo.Encumbered + POAccountInfo.AvailableAmount;
			decimal limitAmount = recChargeTotal + ReceivedLineItemTotal();

			if (poDifferenceAmount > poAvailableAmount)
			{
				throw new Exception(FASTER.Application.Common.StringResources.PurchaseOrderOtherChargeReceiveInsufficientFunds);
			}

			if (limitAmount > POAccountInfo.MaxPurchaseLimit)
			{
				throw new Exception(StringResources.PurchaseOrderOtherChargeExceedMaxPurchaseLimit);
			}
		}

		private void CheckCreditCardAccountAvailableAmount(int creditCardAccountID, decimal recChargeTotal)
		{
			CreditCardAccountInfo CCAccountInfo = CreditCardAccountInfo.GetInfo(creditCardAccountID);
			decimal ccDifferenceAmount = CalcReceiveChargeTotal() - ReadProperty(OldReceiveOtherChargeTotalProperty);
			// Here the available amount is budget plus amended budget minus budget encumbrances,
			// not Encumbered + AvailableAmount as in the parent overload.
			decimal ccAvailableAmount = (CCAccountInfo.BudgetAmount + CCAccountInfo.BudgetAmendedAmount) - CCAccountInfo.BudgetEncumbrancesAmount;
			decimal limitAmount = recChargeTotal + ReceivedLineItemTotal();

			if (ccDifferenceAmount > ccAvailableAmount)
			{
				throw new Exception(FASTER.Application.Common.StringResources.CreditCardOtherChargeReceiveInsufficientFunds);
			}

			if (limitAmount > CCAccountInfo.MaxPurchaseLimit)
			{
				throw new Exception(StringResources.CreditCardReceiveAmountExceedsMaxPurchaseLimit);
			}
		}

		/// <summary>
		/// The line item's own cost: quantity times unit price, plus shipping and applied tax.
		/// </summary>
		private decimal ReceivedLineItemTotal()
		{
			ReceiveLineItemInfo RLI = ReceiveLineItemInfo.GetInfo(ReadProperty(ReceiveLineItemIDProperty));
			return (RLI.ReceiveQty * RLI.UnitPrice) + RLI.Shipping + RLI.AppliedTaxRate;
		}

		private decimal CalcReceiveChargeTotal(ReceiveLineItem parent)
		{
			decimal ocTotal = 0;
			using (BypassPropertyChecks)
			{
				ocTotal = parent.ReceiveQty * UnitPrice + TaxCost;
			}
			return Math.Round(ocTotal, 2);
		}

		/// <summary>
		/// This charge's in-memory total plus the stored totals of other types on the line item.
		/// Rows of the same type, including this charge's own stored row, are skipped so it is not
		/// counted twice.
		/// </summary>
		private decimal CalcTotalReceiveChargeTotal()
		{
			decimal ocTotal = 0;
			using (BypassPropertyChecks)
			{
				ReceiveLineItemInfo RLI = ReceiveLineItemInfo.GetInfo(ReadProperty(ReceiveLineItemIDProperty));

				ocTotal = ReceiveQty * UnitPrice + TaxCost;
				foreach(ReceiveOtherChargeInfo info in RLI.ReceiveOtherChargeList)
				{
					if (OtherChargeTypeID != info.OtherChargeTypeID)
					{
						ocTotal += info.ReceiveOtherChargeTotal;
					}
				}
			}
			return Math.Round(ocTotal, 2);
		}

		private decimal CalcReceiveChargeTotal()
		{
			decimal ocTotal = 0;
			using (BypassPropertyChecks)
			{
				ocTotal = ReceiveQty * UnitPrice + TaxCost;
			}
			return Math.Round(ocTotal, 2);
		}

		/// <summary>
		/// Tax is spread over the received quantity; for example, 2.50 + 0.80 / 4 = 2.70. A zero
		/// quantity throws DivideByZeroException.
		/// </summary>
		private decimal PerUnitCost()
		{
			return UnitPrice + (TaxCost / ReceiveQty);
		}

		private decimal GetDifferenceOfCost()
		{
			decimal differenceOfCost = 0;
			using (BypassPropertyChecks)
			{
				// The change in total divided by quantity; for example, (2.50 * 4 + 0.80 - 10.00)
				// / 4 = 0.20. It also divides by ReceiveQty, so a zero quantity throws.
				differenceOfCost = ((UnitPrice * ReceiveQty) + TaxCost - OldReceiveOtherChargeTotal) / ReceiveQty;
			}
			return differenceOfCost;
		}
		#endregion

		#endregion
	}
}

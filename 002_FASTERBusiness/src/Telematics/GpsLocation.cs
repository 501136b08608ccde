/*
 * Holds one GPS position for an asset: coordinates, location time, ignition status, and a display
 * label made from the asset number and organisation. Existing objects are built by Fetch, called
 * either from the reader constructor or from a fetch by ID, and Fetch ends with a checksum of the
 * loaded fields. Before their procedure runs, insert looks for a duplicate point, while update and
 * delete reload the stored row and compare its checksum. Validation uses two rule sets. Default
 * checks coordinate ranges, and WebApi adds required coordinates, VIN checks, ignition status
 * lookup and date validation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.ComponentModel.DataAnnotations;

using FASTER.Application.TableLookup;
using FASTER.Application.Security;
using FASTER.Application.Common;
namespace FASTER.Business.Telematics
{
	[Serializable]
	public class GpsLocation : BusinessBase<GpsLocation>
	{
		#region  Business Methods 

        public static readonly PropertyInfo<int> GpsLocationIDProperty = RegisterProperty<int>(c => c.GpsLocationID);
        public int GpsLocationID
        {
            get
            {
                return GetProperty(GpsLocationIDProperty);
            }
            // The private setter uses LoadProperty, so assigning the ID marks nothing dirty and
            // runs no rules.
            private set
            {
                LoadProperty(GpsLocationIDProperty, value);
            }
        }
        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }
        public static readonly PropertyInfo<DateTime> LocationDateProperty = RegisterProperty<DateTime>(c => c.LocationDate);
        public DateTime LocationDate
        {
            get
            {
                return GetProperty(LocationDateProperty);
            }
            set
            {
                SetProperty(LocationDateProperty, value);
            }
        }
        public static readonly PropertyInfo<decimal?> LatitudeProperty = RegisterProperty<decimal?>(c => c.Latitude);
        public decimal? Latitude
        {
            get
            {
                return GetProperty(LatitudeProperty);
            }
            set
            {
                SetProperty(LatitudeProperty, value);
            }
        }
        public static readonly PropertyInfo<decimal?> LongitudeProperty = RegisterProperty<decimal?>(c => c.Longitude);
        public decimal? Longitude
        {
            get
            {
                return GetProperty(LongitudeProperty);
            }
            set
            {
                SetProperty(LongitudeProperty, value);
            }
        }
        /// <summary>
        /// Display text built in Fetch as "number [organisation]"; for example, number A12 and
        /// organisation North give "A12 [North]". SetValues does not send it to the database.
        /// </summary>
        public static readonly PropertyInfo<string> AssetNumberExProperty = RegisterProperty<string>(c => c.AssetNumberEx);
        public string AssetNumberEx
        {
            get { return GetProperty(AssetNumberExProperty); }
            private set { LoadProperty(AssetNumberExProperty, value); }
        }
        /// <summary>
        /// Set with Function.GetChecksum after each fetch, insert and update. CheckConcurrency
        /// compares it with the checksum of a fresh read of the same row, and it is left out of
        /// undo snapshots.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }
        #region WebServiceField
        /// <summary>
        /// The setter uses LoadProperty, so the value marks nothing dirty; IgnitionStatusRule fills
        /// it from the IgnitionStatus text.
        /// </summary>
        public static readonly PropertyInfo<int> IgnitionStatusIDProperty = RegisterProperty<int>(c => c.IgnitionStatusID);
        public int IgnitionStatusID
        {
            get
            {
                return GetProperty(IgnitionStatusIDProperty);
            }
            set
            {
                LoadProperty(IgnitionStatusIDProperty, value);
            }
        }
        /// <summary>
        /// Checked only by the WebApi rules (at most 25 characters, plus VinSerialIsExistsRule
        /// against the asset ID); SetValues does not send it to the insert or update procedures.
        /// </summary>
        public static readonly PropertyInfo<string> VinSerialProperty = RegisterProperty<string>(c => c.VinSerial);
        public string VinSerial
        {
            get
            {
                return GetProperty(VinSerialProperty);
            }
            set
            {
                SetProperty(VinSerialProperty, value);
            }
        }
        public static readonly PropertyInfo<string> IgnitionStatusProperty = RegisterProperty<string>(c => c.IgnitionStatus);
        public string IgnitionStatus
        {
            get
            {
                return GetProperty(IgnitionStatusProperty);
            }
            set
            {
                SetProperty(IgnitionStatusProperty, value);
            }
        }
        #endregion
		#region Custom
		/// <summary>
		/// Range rule for a nullable decimal coordinate: its absolute value may not exceed the
		/// limit, and a value equal to the limit passes because the test is strict. With limit 180
		/// and coordinate type text T, the message reads "T can only be between -180 and 180".
		/// </summary>
		[Serializable]
        public class CoordinateLimit : BusinessRule
        {
            private short limit;
            private string coordinateType;

            public CoordinateLimit(IPropertyInfo primaryProperty, short limit, string coordinateType)
                : base(primaryProperty)
            {
                InputProperties = new List<IPropertyInfo> { primaryProperty };
                this.limit = limit;
                this.coordinateType = coordinateType;
            }

            protected override void Execute(IRuleContext context)
            {
                // A null value passes here and is left to the Required rules; a cast of any other
                // value assumes the property holds a decimal. Example: latitude -91.5 against
                // limit 90 gives an error result, which makes the object invalid.
                if (context.InputPropertyValues[this.PrimaryProperty] != null && Math.Abs(((Decimal)context.InputPropertyValues[this.PrimaryProperty])) > this.limit)
                {
                    context.AddErrorResult(string.Format("{1} can only be between -{0} and {0}", this.limit, this.coordinateType));
                }
            }
        }
        /// <summary>
        /// Turns the ignition status text into its ID and writes that ID to IgnitionStatusID as an
        /// out value.
        /// </summary>
        [Serializable]
        public class IgnitionStatusRule : BusinessRule
        {
            public IgnitionStatusRule(IPropertyInfo ignitionStatusProperty, IPropertyInfo ignitionStatusIDProperty, int priority) : base(ignitionStatusProperty)
            {
                this.InputProperties = new List<IPropertyInfo> { ignitionStatusProperty };
                this.AffectedProperties.Add(ignitionStatusIDProperty);
                this.Priority = priority;
            }

            protected override void Execute(IRuleContext context)
            {
                // Starts at NotAvailable, which is also the result for blank text or a failed
                // lookup.
                int ignitionStatusID = (int)FASTER.Application.Common.IgnitionStatus.NotAvailable;
                // With a null context or no input values, no out value is written and
                // IgnitionStatusID keeps its current value.
                if (context != null && context.InputPropertyValues.Count > 0)
                {
                    string ignitionStatus = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                    if (!String.IsNullOrWhiteSpace(ignitionStatus))
                    {
                        try
                        {
                            // Any exception from the lookup, such as one for unknown status text,
                            // falls back to NotAvailable instead of failing the rule.
                            ignitionStatusID = IXLATOIgnitionStatusInfo.GetInfo(ignitionStatus).IgnitionStatusID;
                        }
                        catch (Exception)
                        {
                            ignitionStatusID = (int)FASTER.Application.Common.IgnitionStatus.NotAvailable;
                        }

                    }
                    // Index 1 is the ID property added in the constructor; the base constructor
                    // registered the primary property at index 0.
                    context.AddOutValue(AffectedProperties[1], ignitionStatusID);
                }
            }
        }
        #endregion
        #region Rules
		/// <summary>
		/// Each rule joins the rule set that is current when it is added, so the coordinate limits
		/// are registered once in Default and again in WebApi. Save(string) picks which set to
		/// check.
		/// </summary>
		protected override void AddBusinessRules()
		{
            base.AddBusinessRules();
            BusinessRules.RuleSet = "Default";

            BusinessRules.AddRule(new CoordinateLimit(LatitudeProperty, 90, StringResources.Latitude));
            BusinessRules.AddRule(new CoordinateLimit(LongitudeProperty, 180, StringResources.Longitude));

            BusinessRules.RuleSet = "WebApi";
            // Priority 1 makes this rule run after any default-priority rules in the WebApi set.
            BusinessRules.AddRule(new VinSerialIsExistsRule(VinSerialProperty, AssetIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(VinSerialProperty, 25));

            BusinessRules.AddRule(new Required(LatitudeProperty, StringResources.LatitudeRequired));
            BusinessRules.AddRule(new Required(LongitudeProperty, StringResources.LongitudeRequired));
            BusinessRules.AddRule(new CoordinateLimit(LatitudeProperty, 90, StringResources.Latitude));
            BusinessRules.AddRule(new CoordinateLimit(LongitudeProperty, 180, StringResources.Longitude));
            BusinessRules.AddRule(new IgnitionStatusRule(IgnitionStatusProperty, IgnitionStatusIDProperty, 1));
            BusinessRules.AddRule(new DateTimeValidationRule(LocationDateProperty, false));
        }
		#endregion

			#endregion

		#region  Constructors 


		private GpsLocation() {}//Prevent direct creation
		/// <summary>
		/// Builds an existing object from the reader's current row; MarkOld clears the new state,
		/// so a later Save goes to update or delete, not insert. GpsLocationList and
		/// CheckConcurrency use this constructor.
		/// </summary>
		internal GpsLocation(SafeDataReader reader)
		{
			MarkOld();
			Fetch(reader);
		}
		#endregion
		
		#region  Factory Methods 


        /// <summary>
        /// Returns the database ID as the object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(GpsLocationIDProperty);
        }

		/// <summary>
		/// All four permission checks return true, so the guards in the factory methods and Save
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

		public static GpsLocation NewGpsLocation()
		{
			if (!CanAddObject())
			{
				throw new System.Security.SecurityException("User is not authorized to add a GpsLocation");
			}
			return DataPortal.Create<GpsLocation>();
		}

        public static GpsLocation Get(int gpsLocationID)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException("User not authorized to view a GpsLocation");
			}
            return DataPortal.Fetch<GpsLocation>(gpsLocationID);
		}

		/// <summary>
		/// Deletes the GpsLocation unconditionally
		/// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int assetEngineID)
		{
			// The Obsolete error flag makes any call fail to compile, so deletion goes through
			// marking the object deleted and saving, which reaches DataPortal_DeleteSelf.
			if (!CanDeleteObject())
			{
				throw new System.Security.SecurityException("User not authorized to delete a GpsLocation");
			}
            DataPortal.Delete<GpsLocation>(new SingleCriteria<GpsLocation, int>(assetEngineID));
		}

		/// <summary>
		/// Hides the base Save and runs three guards in order: deleted, then new, then edit. The
		/// edit check runs on every save, inserts and deletes included.
		/// </summary>
		public new GpsLocation Save()
        {
            if (IsDeleted && !CanDeleteObject())
			{
				throw new System.Security.SecurityException("User not authorized to delete a GpsLocation");
			}
            if (IsNew && !CanAddObject())
			{
				throw new System.Security.SecurityException("User not authorized to add a GpsLocation");
			}
            if (!CanEditObject())
			{
				throw new System.Security.SecurityException("User not authorized to edit a GpsLocation");
			}

            return base.Save();
        }

        /// <summary>
        /// Switches the active rule set, reruns all of its rules and then saves; for example,
        /// Save("WebApi") checks required coordinates and the VIN rules first. The rule set stays
        /// switched afterwards.
        /// </summary>
        public GpsLocation Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return Save();
        }
		#endregion

		#region  Server Side Code 


		/// <summary>
		/// RunLocal keeps creation on the calling side; it only runs the object-level rules on the
		/// empty object.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}


        /// <summary>
        /// Loads the row for one ID and throws if the procedure returns no row, so no empty object
        /// is handed back.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
		{
            using (ZennotiaConnectionManager sqlManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = sqlManager.CreateCommand(CommandType.StoredProcedure, "asset.GpsLocationGet"))
                {
                    command.Parameters.Add(sqlManager.CreateParameter("@p_GpsLocationID", criteria));

                    using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                            return;
                        }

                        throw new DataPortalException("GpsLocation could not be retrieved.", this);
                    }
                }
            }
		}

        /// <summary>
        /// Assigns each column inside BypassPropertyChecks, so no rules or authorization run. The
        /// checksum is taken last, after every field is loaded, so it covers the fetched values.
        /// Taking it earlier would give CheckConcurrency a checksum of a half-loaded state.
        /// </summary>
        private void Fetch(SafeDataReader reader)
		{
			using (BypassPropertyChecks)
			{
				GpsLocationID = reader.GetInt32("GpsLocationID");
				AssetID = reader.GetInt32("AssetID");
                // The database holds UTC and the object holds local time; SetValues converts back
                // with ToUtc.
                LocationDate = Function.ToLocalTime(reader.GetDateTime("LocationDate"));
				Latitude = reader.GetDecimal("Latitude");
				Longitude = reader.GetDecimal("Longitude");
                AssetNumberEx = string.Format("{0} [{1}]",
                     arg0: reader.GetString("AssetNumber"),
                     arg1: reader.GetString("AssetOrganization")
                     );
                IgnitionStatusID = reader.GetInt32("IgnitionStatusID");
                Crc32 = Function.GetChecksum(this.FieldManager);
			}
		}

		/// <summary>
		/// Refuses a duplicate asset and location time, inserts the row, then loads the generated
		/// ID before the checksum so the checksum covers the new ID.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
            using (ZennotiaConnectionManager sqlManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    CheckInsert(AssetID, LocationDate);
                    using (CommandWrapper command = sqlManager.CreateCommand(CommandType.StoredProcedure, "asset.GpsLocationInsert"))
                    {
                        SetValues(sqlManager, command);
                        // The ID is added outside SetValues so insert can add it as an output
                        // while update adds the same name as an input.
                        command.Parameters.Add(sqlManager.CreateOutParameter("@p_GpsLocationID", DbType.Int32));

                        FASTER.Application.Common.Function.CheckRowsAffected(command.ExecuteNonQuery(), true, "GpsLocation could not be created.", this);

                        this.GpsLocationID = (int)command.Parameters["@p_GpsLocationID"].Value;
                        Crc32 = FASTER.Application.Common.Function.GetChecksum(this.FieldManager);
                    }
                }
            }
		}

		/// <summary>
		/// Makes sure the stored row still has the checksum this object was loaded with, updates
		/// it, then takes a new checksum so the next save compares against the updated state.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
            using (ZennotiaConnectionManager sqlManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    CheckConcurrency(GpsLocationID);

                    using (CommandWrapper command = sqlManager.CreateCommand(CommandType.StoredProcedure, "asset.GpsLocationUpdate"))
                    {
                        SetValues(sqlManager, command);
                        command.Parameters.Add(sqlManager.CreateParameter("@p_GpsLocationID", GpsLocationID));

                        FASTER.Application.Common.Function.CheckRowsAffected(command.ExecuteNonQuery(), true, "GpsLocation could not be updated.", this);
                        Crc32 = FASTER.Application.Common.Function.GetChecksum(this.FieldManager);
                    }
                }
            }
		}

        /// <summary>
        /// Shared by insert and update; sends the location date converted to UTC and the nullable
        /// coordinates as they stand.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", AssetID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_LocationDate", LocationDate.ToUtc()));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Latitude", Latitude));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Longitude", Longitude));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IgnitionStatusID", IgnitionStatusID));
            }
        }

		/// <summary>
		/// Passes the object's own ID to DataPortal_Delete, so the same concurrency and foreign key
		/// checks apply.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            using (BypassPropertyChecks)
            {
                DataPortal_Delete(GpsLocationID);
            }
        }

		/// <summary>
		/// Checks the checksum first, refuses deletion when any foreign key count for this ID is
		/// above zero, then runs the delete procedure.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
		{
            using (ZennotiaConnectionManager sqlManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                //check foreign key
                if (ForeignKeyInfoList.GetForeignKeyCount("GpsLocationID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (CommandWrapper command = sqlManager.CreateCommand(CommandType.StoredProcedure, "asset.GpsLocationDelete"))
                {
                    command.Parameters.Add(sqlManager.CreateParameter("@p_GpsLocationID", criteria));

                    FASTER.Application.Common.Function.CheckRowsAffected(command.ExecuteNonQuery(), true, "GpsLocation could not be deleted.", this);
                }
            }
		}

		#endregion

		#region  Common Routines 

        /// <summary>
        /// Reads the stored row into a temporary object, whose reader constructor computes a
        /// checksum through Fetch just as this object's was computed. A missing row throws
        /// EntityNotExist. A different checksum throws ConcurrencyException, for example when
        /// another save changed the latitude after this object was loaded.
        /// </summary>
        private void CheckConcurrency(int gpsLocationID)
        {
            GpsLocation temp = null;
            using (ZennotiaConnectionManager sqlManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = sqlManager.CreateCommand(CommandType.StoredProcedure, "asset.GpsLocationGet"))
                {
                    command.Parameters.Add(sqlManager.CreateParameter("@p_GpsLocationID", gpsLocationID));

                    using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader()))
                    {
                        if (reader.Read())
                            temp = new GpsLocation(reader);
                    }
                }
            }

            if ((object.Equals(temp, null)))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "GpsLocation"), this);
            }

            using (BypassPropertyChecks)
                if (this.Crc32.Equals(temp.Crc32).Equals(false))
                {
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "GpsLocation"), this);
                }
        }

        /// <summary>
        /// Calls the get procedure with the asset ID and UTC location date; any non-null first
        /// column counts as an existing point, so a second point for the same asset and time is
        /// refused with EntityExist.
        /// </summary>
        private void CheckInsert(int assetID, DateTime locationDate)
        {
            var executeValue = false;
            using (ZennotiaConnectionManager sqlManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = sqlManager.CreateCommand(CommandType.StoredProcedure, "asset.GpsLocationGet"))
                {
                    command.Parameters.Add(sqlManager.CreateParameter("@p_AssetID", assetID));
                    command.Parameters.Add(sqlManager.CreateParameter("@p_LocationDate", locationDate.ToUtc()));

                    executeValue = object.Equals(command.ExecuteScalar(), null).Equals(false);
                }
            }

            if (executeValue)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
		#endregion

		
	}
}

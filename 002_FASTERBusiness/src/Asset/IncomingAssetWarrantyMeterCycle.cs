/*
 * Links one asset warranty to one asset meter, carrying the warranty length and start value, and
 * adds a companion child list of these links. New cycles come from NewAssetWarrantyMeterCycle
 * through the CSLA data portal and are added to IncomingAssetWarrantyMeterCycleList. The list's
 * Insert calls Insert on each new child, which sends the meter ID, start, warranty ID and length
 * to the faster.AssetWarrantyMeterCycleInsert stored procedure. WarrantyNext and MeterDesc are
 * held on the object but not sent by that insert.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset;

[Serializable]
public class IncomingAssetWarrantyMeterCycle
    : BusinessBase<IncomingAssetWarrantyMeterCycle>
{
    #region Business Properties
    public int AssetWarrantyID
    {
        get { return GetProperty(AssetWarrantyIDProperty); }
        set { SetProperty(AssetWarrantyIDProperty, value); }
    }
    public int WarrantyLength
    {
        get { return GetProperty(WarrantyLengthProperty); }
        set { SetProperty(WarrantyLengthProperty, value); }
    }
    public int? WarrantyStart
    {
        get { return GetProperty(WarrantyStartProperty); }
        set { SetProperty(WarrantyStartProperty, value); }
    }
    public int AssetMeterID
    {
        get { return GetProperty(AssetMeterIDProperty); }
        set { SetProperty(AssetMeterIDProperty, value); }
    }
    public int? WarrantyNext
    {
        get { return GetProperty(WarrantyNextProperty); }
        set { SetProperty(WarrantyNextProperty, value); }

    }
    public string MeterDesc
    {
        get { return GetProperty(MeterDescProperty); }
        set { SetProperty(MeterDescProperty, value); }
    }




    /// <summary>
    /// Property metadata is registered once per type, and the getters and setters above go through
    /// it; the strings are display names.
    /// </summary>
    private static readonly PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(c => c.AssetWarrantyID, "Asset Warranty ID");
    private static readonly PropertyInfo<int> WarrantyLengthProperty = RegisterProperty<int>(c => c.WarrantyLength, "Warranty Length");
    private static readonly PropertyInfo<int?> WarrantyStartProperty = RegisterProperty<int?>(c => c.WarrantyStart, "Warranty Start");
    private static readonly PropertyInfo<int> AssetMeterIDProperty = RegisterProperty<int>(c => c.AssetMeterID, "Asset Meter ID");
    private static readonly PropertyInfo<int?> WarrantyNextProperty = RegisterProperty<int?>(c => c.WarrantyNext, "Warranty Next");
    private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc, "Meter Description");

    #endregion

    #region Private Constructor
    private IncomingAssetWarrantyMeterCycle() { }
    /// <summary>
    /// Marks the object as a child that is already stored, so the list's Insert skips it; the
    /// reader is not read, so every property keeps its default.
    /// </summary>
    internal IncomingAssetWarrantyMeterCycle(NullableDataReader rdr)
    {
        MarkAsChild();
        MarkOld();
    }
    #endregion

    /// <summary>
    /// The identity joins the warranty ID and the meter ID with a colon. Warranty 12 on meter 5
    /// gives "12:5", and any two cycles with both IDs at 0 give "0:0".
    /// </summary>
    protected override object GetIdValue()
    {
        return string.Format("{0}:{1}", ReadProperty(AssetWarrantyIDProperty), ReadProperty(AssetMeterIDProperty));
    }

    #region Authorization Rules

    /// <summary>
    /// All four permission checks return true, so the factory's SecurityException is not thrown as
    /// written.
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

    #endregion

    #region Factory Methods

    public static IncomingAssetWarrantyMeterCycle NewAssetWarrantyMeterCycle()
    {
        if (!CanAddObject())
            throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, nameof(IncomingAssetWarrantyMeterCycle)));

        // Routes through the data portal to DataPortal_Create, which RunLocal keeps on the calling
        // machine.
        return DataPortal.Create<IncomingAssetWarrantyMeterCycle>();
    }
    #endregion

    #region Data Access

    [RunLocal]
    protected override void DataPortal_Create()
    {
        // Runs the object-level validation rules so a new instance starts with its broken-rule
        // state set.
        this.CheckObjectRules();
    }

    internal void Insert()
    {
        using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
        {
            using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleInsert"))
            {
                command.Parameters.Add(connectionManager.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                command.Parameters.Add(connectionManager.CreateParameter("@p_WarrantyStart", ReadProperty(WarrantyStartProperty)));
                command.Parameters.Add(connectionManager.CreateParameter("@p_AssetWarrantyID", ReadProperty(AssetWarrantyIDProperty)));
                command.Parameters.Add(connectionManager.CreateParameter("@p_WarrantyLength", ReadProperty(WarrantyLengthProperty)));
                // The affected-row count goes to Function.CheckRowsAffected along with the
                // resource message.
                Function.CheckRowsAffected(command.ExecuteNonQuery(true), true, ExceptionResources.AssetPmMeterCycleNew, this);
            }
        }

    }

    #endregion
}


/// <summary>
/// Child list of meter cycles, saved through its parent; it offers adding and inserting only.
/// </summary>
[Serializable]
public class IncomingAssetWarrantyMeterCycleList
    : BusinessListBase<IncomingAssetWarrantyMeterCycleList, IncomingAssetWarrantyMeterCycle>
{
    #region Factory Methods
    /// <summary>
    /// assetID is ignored; the new cycle is added unless Contains finds an equal item.
    /// </summary>
    public void AddWarrantyMeterCycle(int assetID)
    {
        IncomingAssetWarrantyMeterCycle warrantyMeter = IncomingAssetWarrantyMeterCycle.NewAssetWarrantyMeterCycle();
        if (!this.Contains(warrantyMeter))
        {
            this.Add(warrantyMeter);
        }
    }

    internal static IncomingAssetWarrantyMeterCycleList NewAssetWarrantyMeterCycleList()
    {
        return new IncomingAssetWarrantyMeterCycleList();
    }

    private IncomingAssetWarrantyMeterCycleList()
    {
        MarkAsChild();
    }

    #endregion

    internal void Insert()
    {
        RaiseListChangedEvents = false;
        foreach (IncomingAssetWarrantyMeterCycle child in this)
            if (child.IsNew)
                child.Insert();
        RaiseListChangedEvents = true;
    }
}

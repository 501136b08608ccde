/*
 * Holds the warranties of one incoming asset as a child list that the parent asset saves. Get
 * loads existing warranties and AddWarranty appends blank ones. On save, Insert or Update writes
 * the new warranties and passes the asset ID and its meter list to each one.
 */
using System;
using System.Collections.Generic;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset;

[Serializable]
public class IncomingAssetWarrantyList
    : BusinessListBase<IncomingAssetWarrantyList, IncomingAssetWarranty>
{
    #region Factory Methods

    /// <summary>
    /// The assetID argument is not used; every call appends a freshly created warranty. Unsaved
    /// warranties all share ID 0, so a new one is added without the Contains check.
    /// </summary>
    public void AddWarranty(int assetID)
    {
        IncomingAssetWarranty warranty = IncomingAssetWarranty.NewAssetWarranty();
        if (warranty.IsNew || !this.Contains(warranty))
        {
            this.Add(warranty);
        }
    }

    internal static IncomingAssetWarrantyList NewAssetWarrantyList()
    {
        return new IncomingAssetWarrantyList();
    }

    /// <summary>
    /// Marked as a child so it is saved through its parent asset rather than on its own; callers
    /// obtain lists from NewAssetWarrantyList.
    /// </summary>
    private IncomingAssetWarrantyList()
    {
        MarkAsChild();
    }

    /// <summary>
    /// Adds one warranty per row returned by the stored procedure to this same instance and returns
    /// it; an asset with no warranties leaves the list empty.
    /// </summary>
    internal IncomingAssetWarrantyList Get(int incomingAssetID)
    {
        using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
        {
            using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyGetAllByAssetID"))
            {
                command.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", incomingAssetID));
                using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                {
                    while (reader.Read())
                        this.Add(new IncomingAssetWarranty(reader));
                }
            }
        }
        return this;
    }

    internal void Insert(int incomingAssetID, IncomingAssetMeterList incomingAssetMeterList)
    {
        // List-changed notifications are off while children save and come back on afterwards.
        RaiseListChangedEvents = false;
        foreach (IncomingAssetWarranty child in this)
        {
            if (child.IsNew)
            {
                child.Insert(incomingAssetID, incomingAssetMeterList);
            }
        }

        RaiseListChangedEvents = true;
    }

    internal void Update(int incomingAssetID, IncomingAssetMeterList incomingAssetMeterList)
    {
        RaiseListChangedEvents = false;

        // DeletedList holds removed children, and they are deleted before any new child is
        // inserted.
        List<IncomingAssetWarranty> deletedList = DeletedList;

        foreach (IncomingAssetWarranty child in deletedList)
        {
            child.Delete();
        }

        // Only children flagged as new are inserted; children already saved are not written again
        // here.
        foreach (IncomingAssetWarranty child in this)
        {
            if (child.IsNew)
            {
                child.Insert(incomingAssetID, incomingAssetMeterList);
            }
        }

        RaiseListChangedEvents = true;
    }

    #endregion
}

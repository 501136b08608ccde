/*
 * Represents one read-only part issued against an asset, loaded row by row from a
 * NullableDataReader inside the list's fetch. Most fields are registered with an explicit name and
 * display text, and two use the lambda form. Fetch maps each result column onto a field through
 * LoadProperty. DateLastIssued is shifted to local time only when it is read.
 */
using System;
using System.Text;
using Csla;
using System.Data;
using FASTER.Application.Common;
using System.Web;

namespace FASTER.Business.Asset.AssetDetail
{
  /// <summary>
  /// Class to represent a Read only Asset Part Issue Info
  /// </summary>
  [Serializable()]
  public class AssetPartIssueInfo : ReadOnlyBase<AssetPartIssueInfo>
  {

    //Owned Properties
    static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(AssetPartIssueInfo) , new PropertyInfo<int>( "PartID", "Part ID" ) );
    /// <summary>
    /// Explicit registration: the first string must equal the property name for CSLA to map it, and
    /// the second is the friendly display name.
    /// </summary>
    static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetPartIssueInfo) , new PropertyInfo<int>( "AssetID", "Asset ID" ) );
    static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(AssetPartIssueInfo) , new PropertyInfo<string>( "PartNumber", "Part Number" ) );
    static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(AssetPartIssueInfo) , new PropertyInfo<string>( "Storeroom", "Storeroom" ) );
    static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(typeof(AssetPartIssueInfo) , new PropertyInfo<string>( "BinLocation", "Bin Location" ) );
    static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(typeof(AssetPartIssueInfo) , new PropertyInfo<string>( "PartDesc", "Part Description" ) );
    static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(AssetPartIssueInfo) , new PropertyInfo<string>( "PartName", "Part Name" ) );
    /// <summary>
    /// Lambda registration derives the name "NetIssuedQty" from the expression, so no name string
    /// is needed here.
    /// </summary>
    static readonly PropertyInfo<decimal> NetIssuedQtyProperty = RegisterProperty<decimal>(c => c.NetIssuedQty);
    static readonly PropertyInfo<DateTime> DateLastIssuedProperty = RegisterProperty<DateTime>(typeof(AssetPartIssueInfo), new PropertyInfo<DateTime>("DateLastIssued", "Date Last Issued"));
    static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(typeof(AssetPartIssueInfo) , new PropertyInfo<string>("GroupDesc", "Group Description"));
    static readonly PropertyInfo<decimal> QtyLeftProperty = RegisterProperty<decimal>(c => c.QtyLeft);

    //Public Properties
    public int PartID
    {
      get { return GetProperty(PartIDProperty); }
    }

    public int AssetID
    {
      get { return GetProperty(AssetIDProperty); }
    }

    public string PartNumber
    {
      get { return GetProperty(PartNumberProperty); }
    }

    public string Storeroom
    {
      get { return GetProperty(StoreroomProperty); }
    }

    public string BinLocation
    {
      get { return GetProperty(BinLocationProperty); }
    }

    public string PartDesc
    {
      get { return GetProperty(PartDescProperty); }
    }

    public string PartName
    {
      get { return GetProperty(PartNameProperty); }
    }

    public decimal NetIssuedQty
    {
      get { return GetProperty(NetIssuedQtyProperty); }
    }

    public DateTime DateLastIssued
    {
      get 
      {
        // The field holds the value as it came from the reader. Conversion to local time happens
        // on every get through Function.ToLocalTime.
        return Function.ToLocalTime(GetProperty(DateLastIssuedProperty));
      }
    }

    public string GroupDesc
    {
      get { return GetProperty(GroupDescProperty); }
    }

    public decimal QtyLeft
    {
      get { return GetProperty(QtyLeftProperty); }
    }


    /// <summary>
    /// CSLA needs a parameterless constructor to create and deserialize the object; keeping it
    /// private forces normal creation through the internal reader constructor.
    /// </summary>
    private AssetPartIssueInfo()
    { 
      /* This is required by CSLA for serialization and MUST be private*/
    }


    /// <summary>
    /// Constructor for list child objects
    /// </summary>
    internal AssetPartIssueInfo(NullableDataReader dr)
    {
      // Loads every field straight from the reader's current row, so the caller must have already
      // advanced the reader with Read.
      Fetch(dr);
    }

    private void Fetch(NullableDataReader dr)
    {
      // Each column name must exist in the procedure's result set. Only BinLocation and PartDesc
      // go through GetNullableString; the rest use GetString, GetInt32, GetDecimal or GetDateTime.
      LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
      LoadProperty(PartNumberProperty, dr.GetString("PartNumber"));
      LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
      LoadProperty(BinLocationProperty, dr.GetNullableString("BinLocation"));
      LoadProperty(PartDescProperty, dr.GetNullableString("PartDesc"));
      LoadProperty(PartNameProperty, dr.GetString("PartName"));
      // Quantities are decimals, so fractional amounts such as 2.5 pass through without rounding.
      LoadProperty(NetIssuedQtyProperty, dr.GetDecimal("NetIssuedQty"));
      LoadProperty(QtyLeftProperty, dr.GetDecimal("QtyLeft"));
      LoadProperty(DateLastIssuedProperty, dr.GetDateTime("DateLastIssued"));
      LoadProperty(GroupDescProperty, dr.GetString("GroupDesc"));
    }
  }
}

/*
 * Loads two maps for one document, each from a due item's description to its repair group
 * component action id: one for PM items and one for SA items. Each public method builds a command
 * that holds the document id and an empty dictionary, runs it through the CSLA data portal, and
 * returns the dictionary the command filled. The command opens a multi-tenant connection manager,
 * calls a stored procedure with the document id, and adds one entry per row read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Csla;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
  public partial class RepairInfoList
  {
    #region Factory Methods

    /// <summary>
    /// Load the due PM descriptions and their repair group component action ids
    /// </summary>
    /// <param name="documentID">document id</param>
    public static Dictionary<string, int> GetPmDueList(int documentID)
    {
      // DataPortal.Execute runs DataPortal_Execute locally or on a server, depending on portal
      // configuration; the command is serializable, so the filled dictionary travels back with it.
      return DataPortal.Execute(new GetPmDueListCommand(documentID)).PmGroupComponentActionIDDict;
    }

    /// <summary>
    /// Load the due SA descriptions and their repair group component action ids
    /// </summary>
    /// <param name="documentID">document id</param>
    public static Dictionary<string, int> GetSaDueList(int documentID)
    {
      // Same path as GetPmDueList, but it reads the SA stored procedure and the Sa column.
      return DataPortal.Execute(new GetSaDueListCommand(documentID)).SaGroupComponentActionIDDict;
    }

    #endregion
    #region Data Access

    /// <summary>
    /// Loads the due PM descriptions and their repair group component action ids
    /// </summary>
    [Serializable()]
    private class GetPmDueListCommand : CommandBase<GetPmDueListCommand>
    {

      private readonly int _documentID;
      /// <summary>
      /// The reference is fixed in the constructor, but the contents are added only during
      /// DataPortal_Execute, so reading the property before execution gives an empty dictionary.
      /// </summary>
      private readonly Dictionary<string, int> _pmGroupComponentActionIDDict;

      public Dictionary<string, int> PmGroupComponentActionIDDict
      {
        get { return _pmGroupComponentActionIDDict; }
      }

      public GetPmDueListCommand(int documentID)
      {
        _pmGroupComponentActionIDDict = new Dictionary<string, int>();
        _documentID = documentID;
      }
      protected override void DataPortal_Execute()
      {
        using (var connectionManager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
        {
          using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Maint.RepairPmDueGet"))
          {
            cmd.Parameters.Add(connectionManager.CreateParameter("@p_DocumentID", _documentID));

            // The using blocks dispose the reader first, then the command, then the connection
            // manager.
            using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
            {
              while (dr.Read())
              {
                // Dictionary.Add throws ArgumentException if two rows share the same PmDesc, which
                // aborts the whole load. An empty result set leaves the dictionary empty.
                _pmGroupComponentActionIDDict.Add(dr.GetString("PmDesc"), dr.GetInt32("RepairGroupComponentActionID"));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Loads the due SA descriptions and their repair group component action ids
    /// </summary>
    [Serializable()]
    private class GetSaDueListCommand : CommandBase<GetSaDueListCommand>
    {

      private readonly int _documentID;
      private readonly Dictionary<string, int> _saGroupComponentActionIDDict;

      public Dictionary<string, int> SaGroupComponentActionIDDict
      {
        get { return _saGroupComponentActionIDDict; }
      }

      public GetSaDueListCommand(int documentID)
      {
        _saGroupComponentActionIDDict = new Dictionary<string, int>();
        _documentID = documentID;
      }
      protected override void DataPortal_Execute()
      {
        using (var connectionManager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
        {
          using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Maint.RepairSaDueGet"))
          {
            cmd.Parameters.Add(connectionManager.CreateParameter("@p_DocumentID", _documentID));

            using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
            {
              while (dr.Read())
              {
                // As in the PM command, a repeated Sa value throws on Add, and no rows gives an
                // empty dictionary.
                _saGroupComponentActionIDDict.Add(dr.GetString("Sa"), dr.GetInt32("RepairGroupComponentActionID"));
              }
            }
          }
        }
      }
    }
    #endregion
  }
}

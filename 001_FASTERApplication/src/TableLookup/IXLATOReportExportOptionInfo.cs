using System;
using Csla;
using Csla.Data;
using System.Data;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// IXLATOReportExportOption Business Object (Read-Only).
  /// </summary>
  [Serializable()]
  public class IXLATOReportExportOptionInfo : ReadOnlyBase<IXLATOReportExportOptionInfo>
  {

    #region Business Properties and Methods

    //define the fields
    /// <summary>
    /// Get the Report Export Option ID 
    /// </summary>
    public int ReportExportOptionID
    {
      // CSLA property storage, written only by Fetch through the private setter.
      get { return GetProperty(ReportExportOptionIDProperty); }
      private set { LoadProperty(ReportExportOptionIDProperty, value); }
    }

    /// <summary>
    /// Get the Extension Name
    /// </summary>
    public string ExtensionName
    {
      get { return GetProperty(ExtensionNameProperty); }
      private set { LoadProperty(ExtensionNameProperty, value); }
    }

    /// <summary>
    /// Get the Export Type
    /// </summary>
    public string ExportType
    {
      get { return GetProperty(ExportTypeProperty); }
      private set { LoadProperty(ExportTypeProperty, value); }
    }

    /// <summary>
    /// Get the File Extension
    /// </summary>
    public string FileExtension
    {
      get { return GetProperty(FileExtensionProperty); }
      private set { LoadProperty(FileExtensionProperty, value); }
    }

    #endregion

    #region Business Rules

    #endregion

    #region Factory Methods
    /// <summary>
    /// Private constructor to prevent direct creation
    /// </summary>
    private IXLATOReportExportOptionInfo()
    {
      // Prevent creation of this object directly
    }

    /// <summary>
    /// Internal constructor to create the object
    /// </summary>
    /// <param name="dr">A valid SafeDataReader</param>
    internal IXLATOReportExportOptionInfo(SafeDataReader dr)
    {
      // Reads the current row of the list reader without advancing it.
      Fetch(dr);
    }

    /// <summary>
    /// Returns true if the user has rights
    /// </summary>
    public static bool CanGetObject()
    {
      // Always true, so neither GetInfo overload throws the security exception.
      return true;
    }

    /// <summary>
    /// Factory method. Loads a <see cref="IXLATOReportExportOptionInfo" /> object, based on <see cref="ReportExportOptionID" />.
    /// </summary>
    /// <param name="reportExportOptionID">The Report Export Option ID.</param>
    /// <returns>A reference to the fetched <see cref="IXLATOReportExportOptionInfo" /> object.</returns>
    public static IXLATOReportExportOptionInfo GetInfo(int reportExportOptionID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException("User is not allowed to view a Report Export Format");

      // Looks up a format by ID. Unlike the other lookups here, an unknown ID does not throw and
      // returns an object with unloaded properties.
      return DataPortal.Fetch<IXLATOReportExportOptionInfo>(reportExportOptionID);
    }

    /// <summary>
    /// Factory method. Loads a <see cref="IXLATOReportExportOptionInfo" /> object, based on <see cref="ExportType" />.
    /// </summary>
    /// <param name="exportType">The Export Type.</param>
    /// <returns>A reference to the fetched <see cref="IXLATOReportExportOptionInfo" /> object.</returns>
    public static IXLATOReportExportOptionInfo GetInfo(string exportType)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException("User is not allowed to view a Report Export Format");

      // Looks up a format by export type text. A string criteria selects the string
      // DataPortal_Fetch overload, which passes a different procedure parameter.
      return DataPortal.Fetch<IXLATOReportExportOptionInfo>(exportType);
    }


    /// <summary>
    /// Loads a <see cref="IXLATOReportExportOptionInfo" /> object from the database, based on given criteria.
    /// </summary>
    /// <param name="criteria">The Report Export Option ID.</param>
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cm = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOReportExportOptionGet"))
        {
          cm.Parameters.Add(connManager.CreateParameter("@p_ReportExportOptionID", criteria));
          using (SafeDataReader dr = new SafeDataReader(cm.ExecuteReader(true)))
          {
            // With no matching row nothing is loaded and no error is raised, so callers can get an
            // object whose ID is the int default and whose strings are unloaded.
            if (dr.Read())
              Fetch(dr);
          }
        }
      }
    }

    /// <summary>
    /// Loads a <see cref="IXLATOReportExportOptionInfo" /> object from the database, based on given criteria.
    /// </summary>
    /// <param name="criteria">The Export Type.</param>
    private void DataPortal_Fetch(string criteria)
    {
      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cm = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOReportExportOptionGet"))
        {
          // The same procedure is filtered by export type here instead of by ID.
          cm.Parameters.Add(connManager.CreateParameter("@p_ExportType", criteria));

          using (SafeDataReader dr = new SafeDataReader(cm.ExecuteReader(true)))
          {
            if (dr.Read())
              Fetch(dr);
          }
        }
      }
    }

    /// <summary>
    /// Loads the data from the given data reader.
    /// </summary>
    /// <param name="dr">The SafeDataReader object containing the data to load.</param>
    private void Fetch(SafeDataReader dr)
    {
      // Assigning through the private setters uses LoadProperty, which bypasses authorization and
      // rule checks while loading.
      ReportExportOptionID = dr.GetInt32("ReportExportOptionID");
      ExtensionName = dr.GetString("ExtensionName");
      ExportType = dr.GetString("ExportType");
      FileExtension = dr.GetString("FileExtension");
    }
    #endregion

    #region CSLA Properties
    /// <summary>
    /// Identifies the ReportExportOptionID property.
    /// </summary>
    public static readonly PropertyInfo<Int32> ReportExportOptionIDProperty = RegisterProperty<Int32>(c => c.ReportExportOptionID);

    /// <summary>
    /// Identifies the ExtensionName property.
    /// </summary>
    public static readonly PropertyInfo<String> ExtensionNameProperty = RegisterProperty<String>(c => c.ExtensionName);

    /// <summary>
    /// Identifies the ExportType property.
    /// </summary>
    public static readonly PropertyInfo<String> ExportTypeProperty = RegisterProperty<String>(c => c.ExportType);

    /// <summary>
    /// Identifies the FileExtension property.
    /// </summary>
   public static readonly PropertyInfo<String> FileExtensionProperty = RegisterProperty<String>(c => c.FileExtension);

    #endregion

  }

}

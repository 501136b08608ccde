/*
 * Turns one mass-update request into named parameters on a database command, then returns a text
 * record of every parameter the command holds. The request arrives as parallel lists that share
 * one index. For each index, the field ID picks a case. That case converts the value to a decimal,
 * date, integer, double or boolean, or leaves it as text, and adds it under a name made of a fixed
 * prefix plus the index. PM and SA entries also read the cycle-type lists at the same index, and
 * meter entries read the meter-type list. Parameters already on the command when this is called
 * also appear in the returned text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
  public partial class AssetMassUpdateInfoList : ReadOnlyListBase<AssetMassUpdateInfoList, AssetMassUpdateInfo>
  {

    #region SetParameters
    /// <summary>
    /// Set the database parameters before executing
    /// </summary>
    /// <returns>The values to be stored in the workflow log</returns>
    private static string SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd, List<int> fieldIDList, List<string> fieldValueList, List<string> pmSaCycleTypeIDList, List<string> pmSaCycleTypeList, List<int> meterTypeIDList)
    {
      // The index i drives every list at once. fieldValueList, pmSaCycleTypeIDList and
      // pmSaCycleTypeList are read for each entry, and meterTypeIDList for the meter cases, so
      // each must be at least as long as fieldIDList or ArgumentOutOfRangeException is raised when
      // that entry is reached. With an empty fieldIDList nothing is added, and the result lists
      // only parameters the command already had.
      for (int i = 0; i < fieldIDList.Count; i++)
      {
        // Entries whose value is exactly the empty string are skipped. The exception is a PM or SA
        // last-completed date whose cycle type ID is set, so the cycle type can still be sent
        // without a date. For example, PmLastCompletedDate with value "" and cycle type ID "4"
        // enters and adds only the cycle type parameter. A value of only spaces is not "" and
        // passes this test. Values should be non-null strings, since most cases call Trim on them.
        if (fieldValueList[i] != String.Empty || ((fieldIDList[i] == (int)Fields.SaLastCompletedDate || fieldIDList[i] == (int)Fields.PmLastCompletedDate) && pmSaCycleTypeIDList[i].ToString() != String.Empty))
        {
          #region Acquire X
          // Each case matches the field ID against a Fields member cast to int. The index suffix
          // keeps names unique within one call, so the same field at positions 0 and 3 gives two
          // separate parameters, such as @p_AssetNumber0 and @p_AssetNumber3.
          switch (fieldIDList[i])
          {
            case (int)Fields.AcquireCost:
              // This blank check, repeated in most cases, leaves the parameter off entirely when
              // the value is only spaces. The untrimmed value is then what gets converted or
              // stored.
              if (fieldValueList[i].Trim() != String.Empty)
              {
                // Convert.ToDecimal parses with the current culture. For example, "1500.50" at
                // index 0 becomes @p_AcquireCost0 = 1500.50. Text that does not parse raises
                // FormatException, which ends the loop, and parameters added before it stay on
                // cmd.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AcquireCost{0}", i), Convert.ToDecimal(fieldValueList[i])));
              }
              break;
            case (int)Fields.AcquireDate:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                // Convert.ToDateTime also uses the current culture, so the accepted date layout
                // depends on the thread's culture, and text that does not parse raises
                // FormatException.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AcquireDate{0}", i), Convert.ToDateTime(fieldValueList[i])));
              }
              break;
            case (int)Fields.AcquirePurchaseOrderID:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                // Convert.ToInt32 rejects text such as "12.5" with FormatException and numbers
                // outside the Int32 range with OverflowException.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AcquirePurchaseOrderID{0}", i), Convert.ToInt32(fieldValueList[i])));
              }
              break;
            case (int)Fields.AcquireTitle:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                // Text fields are passed unchanged, with surrounding spaces kept; Trim is used
                // only for the blank test.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AcquireTitle{0}", i), fieldValueList[i]));
              }
              break;
            case (int)Fields.AcquireVendorID:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AcquireVendorID{0}", i), Convert.ToInt32(fieldValueList[i])));
              }
              break;
          #endregion Acquire X
          #region Asset X
            case (int)Fields.AssetDepartment:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetDepartment{0}", i), fieldValueList[i]));
              }
              break;
            case (int)Fields.AssetNumber:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetNumber{0}", i), fieldValueList[i]));
              }
              break;
          #endregion Asset X
          #region PM/SA X
          case (int)Fields.PMCycleType:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                // A PMCycleType entry at its own index uses the same prefix that the cycle length
                // and last-completed cases below use for their cycle type IDs, so the index suffix
                // keeps them apart.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_PMCycleType{0}", i), Convert.ToInt32(fieldValueList[i])));
              }
              break;
            case (int)Fields.SACycleType:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SACycleType{0}", i), Convert.ToInt32(fieldValueList[i])));
              }
              break;
            case (int)Fields.PMCycleLength:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_PMCycleLength{0}", i), Convert.ToInt32(fieldValueList[i])));
              }
              // A cycle length also carries the cycle type ID stored at the same index. For
              // example, index 2 with length "30" and ID "5" adds @p_PMCycleLength2 = 30 and
              // @p_PMCycleType2 = 5. Calling ToString on a string returns the same string, so this
              // entry must be non-null.
              if (pmSaCycleTypeIDList[i].ToString() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_PMCycleType{0}", i), Convert.ToInt32(pmSaCycleTypeIDList[i])));
              }
              break;
            case (int)Fields.SACycleLength:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SACycleLength{0}", i), Convert.ToInt32(fieldValueList[i])));
              }
              // Same as the PM cycle length case, but the SA prefixes are used and the ID is read
              // from the same pmSaCycleTypeIDList.
              if (pmSaCycleTypeIDList[i].ToString() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SACycleType{0}", i), Convert.ToInt32(pmSaCycleTypeIDList[i])));
              }
              break;
          #endregion PM/SA X
          #region Dispose X
            case (int)Fields.DisposePurchaseOrderID:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                // Unlike AcquirePurchaseOrderID, this value is passed as text, not converted to an
                // integer, under the name @p_DisposePurchaseOrder.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_DisposePurchaseOrder{0}", i), fieldValueList[i]));
              }
              break;
            case (int)Fields.DisposeVendorID:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_DisposeVendorID{0}", i), Convert.ToInt32(fieldValueList[i])));
              }
              break;
          case (int)Fields.InServiceDate:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_InServiceDate{0}", i), Convert.ToDateTime(fieldValueList[i])));
                }
                break;
          #endregion Dispose X
          #region Organization
          case (int)Fields.Organization:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_Organization{0}", i), fieldValueList[i]));
                }
                break;
          #endregion
          #region Dispose X
          case (int)Fields.OutServiceDate:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_OutServiceDate{0}", i), Convert.ToDateTime(fieldValueList[i])));
                }
                break;
            case (int)Fields.PmLastCompletedDate:
              // The value may be blank here, because the outer test lets this field in on the
              // cycle type ID alone. In that case only the cycle type parameter below is added.
              if (fieldValueList[i].Trim() != String.Empty)
              {
                // The cycle type code at the same index decides how the value is read. For "D" in
                // either case (ToUpper is applied first), the value is a date; otherwise it is an
                // integer. Both go under the same @p_PMPreviousDueBegins name. For example, code
                // "M" with value "5000" adds the Int32 5000. A null or empty code takes the
                // integer branch, so date text then raises FormatException.
                if (!String.IsNullOrEmpty(pmSaCycleTypeList[i]) && pmSaCycleTypeList[i].ToUpper() == "D")
                {
                  cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_PMPreviousDueBegins{0}", i), Convert.ToDateTime(fieldValueList[i])));
                }
                else
                {
                  cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_PMPreviousDueBegins{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
              }
              // The cycle type ID is added whether or not a date or count was given, under the
              // same name the cycle length cases use.
              if (pmSaCycleTypeIDList[i].ToString() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_PMCycleType{0}", i), Convert.ToInt32(pmSaCycleTypeIDList[i])));
              }
              break;
            case (int)Fields.SaLastCompletedDate:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                // Same rule as the PM case. The cycle type code "D" in either case selects a date;
                // any other code, null or empty, selects an integer, written under
                // @p_SAPreviousDueBegins.
                if (!String.IsNullOrEmpty(pmSaCycleTypeList[i]) && pmSaCycleTypeList[i].ToUpper() == "D")
                {
                  cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SAPreviousDueBegins{0}", i), Convert.ToDateTime(fieldValueList[i])));
                }
                else
                {
                  cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SAPreviousDueBegins{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
              }
              // The SA cycle type ID is added even when the value was blank and this entry was
              // admitted on the ID alone.
              if (pmSaCycleTypeIDList[i].ToString() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SACycleType{0}", i), Convert.ToInt32(pmSaCycleTypeIDList[i])));
              }
              break;
            case (int)Fields.SaleProceeds:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SaleProceeds{0}", i), Convert.ToDecimal(fieldValueList[i])));
              }
              break;
          #endregion Dispose X
          #region Fee X
            case (int)Fields.BaseRate:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_BaseRate{0}", i), Convert.ToDecimal(fieldValueList[i])));
              }
              break;
            case (int)Fields.BaseRateDetails:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_BaseRateDetails{0}", i), fieldValueList[i]));
              }
              break;
            case (int)Fields.BillCode:
                // No blank check here. The outer test only drops exactly "", so a value of spaces
                // is passed as that text. The same holds for every case below that adds the raw
                // string directly.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_BillCode{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.CustomRate:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_CustomRate{0}", i), Convert.ToDecimal(fieldValueList[i])));
              }
              break;
            case (int)Fields.CustomRateType:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_CustomRateType{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.InsuranceCoverAmount:
                // Insurance amount and premium rate are left as text here, not converted to
                // decimal, and the names are shortened to @p_InsurCoverAmount and
                // @p_InsurPremiumRate.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_InsurCoverAmount{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.InsurancePremiumRate:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_InsurPremiumRate{0}", i), fieldValueList[i]));
              break;
          #endregion Fee X
          #region Hourly Rate X
            case (int)Fields.MeterRateOverride:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_MeterRateOverride{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.RepairRateOverride:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_RepairRateOverride{0}", i), fieldValueList[i]));
              break;
          #endregion Hourly Rate X
          #region Replacement X
            case (int)Fields.ReplaceFundCostRate:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ReplaceFundRate{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.AssetCustomSpecCategory:
                    // The custom spec category and type values go under names ending in ID, but as
                    // unconverted text. Only AssetCustomSpecQuantity, further down, is converted,
                    // to decimal.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetCustomSpecCategoryID{0}", i), fieldValueList[i]));
                    break;
            case (int)Fields.AssetCustomSpecType:
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetCustomSpecTypeID{0}", i), fieldValueList[i]));
                    break;
            case (int)Fields.AssetCustomSpecText:
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetCustomSpecText{0}", i), fieldValueList[i]));
                    break;
            case (int)Fields.AssetCustomSpecNumber:
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetCustomSpecNumber{0}", i), fieldValueList[i]));
                    break;
            case (int)Fields.AssetCustomSpecDesc:
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetCustomSpecDesc{0}", i), fieldValueList[i]));
                break;
                case (int)Fields.DisposeCost:
                    // DisposeCost is sent as raw text, while DisposeDate below is blank-checked
                    // and converted to a date.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_DisposeCost{0}", i), fieldValueList[i]));
                    break;
                case (int)Fields.DisposeDate:
                    if (fieldValueList[i].Trim() != String.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_DisposeDate{0}", i), Convert.ToDateTime(fieldValueList[i])));
                    }
                    break;
                case (int)Fields.DisposeStatus:
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_DisposeStatus{0}", i), fieldValueList[i]));
                    break;
          #endregion Replacement X
          #region Engine X
            case (int)Fields.EngineSerialNumber:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_EngineSerialNumber{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.FuelID:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FuelID{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.FuelCapacity:
              if (fieldValueList[i].Trim() != String.Empty)
              {
                // FuelCapacity is converted to double, while the fluid and engine-oil capacities
                // below use decimal.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FuelCapacity{0}", i), Convert.ToDouble(fieldValueList[i])));
              }
              break;
          #endregion Engine X
          #region Reference Value X
            case (int)Fields.ReferenceValue:
                // Several parameter names do not follow the field names: this one is @p_Pm,
                // Extent_Comment uses @p_AssetComment, PriorityID uses @p_AssetPriorityID, Usage
                // uses @p_AssetUsage and RoleID uses @p_AssetRoleID. Keep the name strings
                // unchanged if the enum members are renamed.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_Pm{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.ConditionFactor:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ConditionFactor{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.DeprecLifeExpect:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_DeprecLifeExpect{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.InflationRate:
                // The percentage is turned into a fraction, for example "3.5" becomes 0.035. There
                // is no blank check here, so the value must parse as a decimal or FormatException
                // is raised.
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_InflationRate{0}", i), Convert.ToDecimal(fieldValueList[i]) / 100));
              break;
            case (int)Fields.ReplaceCollected:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ReplaceCollected{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.ReplaceFundID:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ReplaceFundID{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.ReplaceGroupID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ReplaceGroupID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
              break;
            case (int)Fields.ResidualValue:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    // The percentage is turned into a fraction, for example "25" becomes 0.25.
                    // Unlike InflationRate, a value of only spaces is skipped.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ResidualValue{0}", i), Convert.ToDecimal(fieldValueList[i])/100));
                }
              break;
            case (int)Fields.SalvageRate:
                    if (fieldValueList[i].Trim() != String.Empty)
                    {
                        // The same percent-to-fraction step as ResidualValue, for example "12.5"
                        // becomes 0.125, with blanks skipped.
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SalvageRate{0}", i), Convert.ToDecimal(fieldValueList[i])/100));
                    }
                    break;
               case (int)Fields.UsefulLife:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_UsefulLife{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.Extent_Comment:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetComment{0}", i), fieldValueList[i]));
                break;
            #endregion Reference Value X
            #region White List X
            case (int)Fields.PriorityID:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetPriorityID{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.AssetShop:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetShop{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.AssetStatus:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetStatus{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.Availability:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_Availability{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.Class:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_Class{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.DriveTrain:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_DriveTrain{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.GVW:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_GVW{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.License:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_License{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.Location:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_Location{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.MonitorGroup:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_MonitorGroup{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.SerialNumber:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SerialNumber{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.BodySerialNumber:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_BodySerialNumber{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.ChassisSerialNumber:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ChassisSerialNumber{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.Site:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_Site{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.Year:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    // Year is converted to Int16, so only -32768 to 32767 is accepted, and a
                    // larger number raises OverflowException.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_Year{0}", i), Convert.ToInt16(fieldValueList[i])));
                }
                break;
            case (int)Fields.AirPressure:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AirPressure{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.TireSerialNumber:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_TireSerialNumber{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.TreadDepth:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    // Tread depth keeps fractions as a decimal, while AirPressure above is a whole
                    // Int32.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_TreadDepth{0}", i), Convert.ToDecimal(fieldValueList[i])));
                }
                break;
            case (int)Fields.Transmission:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_Transmission{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.FluidCapacity:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FluidCapacity{0}", i), Convert.ToDecimal(fieldValueList[i])));
                }
                break;
            case (int)Fields.TransmissionSerialNumber:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_TransmissionSerialNumber{0}", i), fieldValueList[i]));
              break;
            case (int)Fields.Usage:
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetUsage{0}", i), fieldValueList[i]));
              break;
            #endregion White List
            #region Picklist X
            case (int)Fields.EngineID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    // Picklist IDs in this group are converted to Int32 and left off when blank,
                    // so an ID that is not chosen sends no parameter rather than zero.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_EngineID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.OilID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_OilID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.FuelUnitID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FuelUnitID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.ColorID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ColorID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.MakeID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_MakeID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.ModelID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ModelID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.TirePositionID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_TirePositionID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.AirPressureUnitID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AirPressureUnitID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.TireID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_TireID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.FluidID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FluidID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.FluidUnitID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FluidUnitID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.RoleID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetRoleID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            case (int)Fields.AssetCustomSpecQuantity:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    // The quantity goes under the shorter name @p_AssetCustomSpecQty and, unlike
                    // the other custom spec fields, is converted to decimal.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AssetCustomSpecQty{0}", i), Convert.ToDecimal(fieldValueList[i])));
                }
                break;
            case (int)Fields.EngineLocation:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_EngineLocationID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
          case (int)Fields.AcquireType:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_AcquireTypeID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;
            #endregion Picklist X
			#region Fuel X
            case (int)Fields.FuelCardNumber:
                    // Fuel card number, ZIP code, fuel number and fleet number stay as text, so
                    // leading zeros are kept. Only StateID is converted to an integer.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FuelCardNumber{0}", i), fieldValueList[i]));
                break;
            case (int)Fields.StateID:
                    if (fieldValueList[i].Trim() != String.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_StateID{0}", i), Convert.ToInt32(fieldValueList[i])));
                    }
                    break;
            case (int)Fields.ZIPCode:
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ZIPCode{0}", i), fieldValueList[i]));
                    break;
            case (int)Fields.FuelNumber:
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FuelNumber{0}", i), fieldValueList[i]));
                break;
            case (int)Fields.FleetNumber:
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FleetNumber{0}", i), fieldValueList[i]));
                break;
            #endregion Fuel X
			#region Engine Oil X
            case (int)Fields.EngineOilUnitID:
                    if (fieldValueList[i].Trim() != String.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_EngineOilUnitID{0}", i), Convert.ToInt32(fieldValueList[i])));
                    }
                    break;
            case (int)Fields.EngineOilCapacity:
                    if (fieldValueList[i].Trim() != String.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_EngineOilCapacity{0}", i), Convert.ToDecimal(fieldValueList[i])));
                    }
                    break;
            case (int)Fields.FuelHistoryQuantityReference:
                    if (fieldValueList[i].Trim() != String.Empty)
                    {
                        // The fuel history quantity reference is converted to Int32, so a value
                        // such as "1.5" raises FormatException.
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_FuelHistoryQuantityReference{0}", i), Convert.ToInt32(fieldValueList[i])));
                    }
                    break;
            #endregion Engine Oil X
			#region Alert X
            
            case (int)Fields.IsAppliedPastResidualValue:
                    if (fieldValueList[i].Trim() != String.Empty)
                    {
                        // Convert.ToBoolean accepts "True" or "false" in any case, with
                        // surrounding spaces. Values such as "1" or "yes" raise FormatException.
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_IsAppliedPastResidualValue{0}", i), Convert.ToBoolean(fieldValueList[i])));
                    }
                    break;
            #endregion Alert X
            #region Customer

		    case (int)Fields.SaID:
                    if (fieldValueList[i].Trim() != String.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_SaID{0}", i), Convert.ToInt32(fieldValueList[i])));
                    }
                    break;
            #endregion Customer

            #region Meter Master

            case (int)Fields.IsRequiredFuelValue:
              // A meter type ID of 0, the int default, means none was given and adds nothing.
              // Otherwise it is added as an int under @p_MeterTypeID with this entry's index. Each
              // of the four meter cases repeats this, so each meter entry carries its own copy.
              if (meterTypeIDList[i] != default(int))
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_MeterTypeID{0}", i), meterTypeIDList[i]));
              }     
                // Trimming before IsNullOrWhiteSpace repeats the blank test used elsewhere. The
                // value itself is sent as unconverted text.
                if (!String.IsNullOrWhiteSpace(fieldValueList[i].Trim()))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_IsRequiredFuelValue{0}", i), fieldValueList[i]));
                    }
                    break;
            case (int)Fields.IsRequiredTelematicsValue:
              if (meterTypeIDList[i] != default(int))
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_MeterTypeID{0}", i), meterTypeIDList[i]));
              }
                if (!String.IsNullOrWhiteSpace(fieldValueList[i].Trim()))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_IsRequiredTelematicsValue{0}", i), fieldValueList[i]));
                    }
                    break;
          case (int)Fields.IsRequiredWorkOrderValue:
            if (meterTypeIDList[i] != default(int))
            {
              // This is the same meter type step as for IsRequiredFuelValue. Because it runs
              // before the value check, the meter type ID is sent even when the value is blank.
              cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_MeterTypeID{0}", i), meterTypeIDList[i]));
            }
            if (!String.IsNullOrWhiteSpace(fieldValueList[i].Trim()))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_IsRequiredWorkOrderValue{0}", i), fieldValueList[i]));
                    }
                    break;
            case (int)Fields.ValidateOnImportValue:
              if (meterTypeIDList[i] != default(int))
              {
                cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_MeterTypeID{0}", i), meterTypeIDList[i]));
              }
                if (!String.IsNullOrWhiteSpace(fieldValueList[i].Trim()))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ValidateOnImportValue{0}", i), fieldValueList[i]));
                    }
                    break;

            #endregion Meter Master

          #region ContactX

          case (int)Fields.PersonID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    // Contact person and role IDs follow the picklist pattern: they are converted
                    // to Int32 and left off when blank.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_PersonID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;

          case (int)Fields.ContactRoleID:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ContactRoleID{0}", i), Convert.ToInt32(fieldValueList[i])));
                }
                break;

          case (int)Fields.ContactStartDate:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    // Contact start and end dates use the current culture's date parsing, and
                    // blank values are left off.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ContactStartDate{0}", i), Convert.ToDateTime(fieldValueList[i])));
                }
                break;

          case (int)Fields.ContactEndDate:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_ContactEndDate{0}", i), Convert.ToDateTime(fieldValueList[i])));
                }
                break;

          case (int)Fields.CanEmailService:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    // The contact email and text flags use the same Convert.ToBoolean rules as
                    // IsAppliedPastResidualValue: only true or false text is accepted.
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_CanEmailService{0}", i), Convert.ToBoolean(fieldValueList[i])));
                }
                break;

          case (int)Fields.CanEmailAlerts:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_CanEmailAlerts{0}", i), Convert.ToBoolean(fieldValueList[i])));
                }
                break;

          case (int)Fields.CanEmailPM:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_CanEmailPM{0}", i), Convert.ToBoolean(fieldValueList[i])));
                }
                break;

          case (int)Fields.CanEmailAppointment:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_CanEmailAppointment{0}", i), Convert.ToBoolean(fieldValueList[i])));
                }
                break;

          case (int)Fields.CanTextService:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_CanTextService{0}", i), Convert.ToBoolean(fieldValueList[i])));
                }
                break;

          case (int)Fields.CanTextAlerts:
                if (fieldValueList[i].Trim() != String.Empty)
                {
                    cmd.Parameters.Add(ctx.CreateParameter(String.Format("@p_CanTextAlerts{0}", i), Convert.ToBoolean(fieldValueList[i])));
                }
                break;

          #endregion Contact X
          // Field IDs with no matching case are ignored without error. They add no parameter and
          // so do not appear in the returned text.
          default:
              break;
          }
        }
      }

      // This reads every parameter on cmd, not only the ones added in the loop above. Each entry
      // is written as the parameter name, then StringResources.MassUpdateFieldSeparator, then the
      // DbType name, the separator again, and finally the value. A null value formats as empty
      // text.
      string[] parameterList = (from p in cmd.Parameters.Cast<IDataParameter>()
                                select String.Format("{1}{0}{2}{0}{3}", StringResources.MassUpdateFieldSeparator, p.ParameterName, p.DbType, p.Value)).ToArray();
      // The entries are joined with a plain comma, with none at the end. A command with no
      // parameters gives the empty string.
      return String.Join(",", parameterList);
    }
    #endregion SetParameters
  }
}

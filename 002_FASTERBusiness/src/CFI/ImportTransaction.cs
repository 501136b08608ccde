using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using FASTER.Application.Common;
using FASTER.Business.Fuel;
using FASTER.BusinessInfo.Fuel;

namespace FASTER.Business.CFI
{
    /// <summary>
    /// Reads a vendor's fuel file by the vendor's <see cref="FuelImportConfigurationInfo"/>: record
    /// validations pick the lines to import, the layout cuts each line into fields (fixed columns
    /// or delimited), the layout transformations reshape the fields and the field validations
    /// accept or reject the record. Every record read is staged as a
    /// <see cref="TempFuelTransaction"/> under the run's guid, where rejected rows are repaired.
    /// </summary>
    [Serializable]
    public class ImportTransaction
    {
        #region Properties

        /// <summary>
        /// The vendor's import configuration; set before <see cref="Import"/> runs.
        /// </summary>
        public FuelImportConfigurationInfo Configuration { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Imports the records of the reader. A rejected record adds to rejectedTransactions, a
        /// record with a field that could not be read adds to transactionsWithErrors and any other
        /// to successfulTransactions; lines skipped by a record validation count in none.
        /// </summary>
        public void Import(ref int rejectedTransactions, ref int successfulTransactions, ref int transactionsWithErrors,
            StreamReader streamReader, Guid guid, int totalRecords, string fuelSite, string fileExtension)
        {
            if (Configuration == null)
                throw new InvalidOperationException("Configuration");

            int configurationID = Configuration.FuelImportConfigurationID;
            var layouts = FuelImportLayoutInfoList.GetInfoList(configurationID).Where(layout => !layout.IsObsolete).ToList();
            var transformations = FuelImportLayoutTransformationInfoList.GetInfoListByConfigurationID(configurationID).ToList();
            var validations = FuelImportValidationInfoList.GetInfoList(null, configurationID).Where(validation => !validation.IsObsolete).ToList();
            var recordValidations = FuelImportRecordValidationInfoList.GetInfoList(configurationID).ToList();
            char delimiter = GetDelimiter(fileExtension);

            var stagedRows = TempFuelTransactionList.NewTempFuelTransactionList();
            string line;
            int lineNumber = 0;
            while ((line = streamReader.ReadLine()) != null)
            {
                lineNumber++;
                if (line.Trim().Length == 0 || !IsRecordImported(line, recordValidations))
                    continue;

                var fuelImport = FuelImport.NewFuelImport(lineNumber, line);
                ReadFields(fuelImport, layouts, transformations, delimiter);
                Validate(fuelImport, layouts, validations);

                if (fuelImport.IsRejected)
                    rejectedTransactions++;
                else if (fuelImport.Errors.Count > 0)
                    transactionsWithErrors++;
                else
                    successfulTransactions++;

                stagedRows.Add(fuelImport.ToTempFuelTransaction(guid, Configuration.VendorID, fuelSite, null));
            }

            if (stagedRows.Count > 0)
                stagedRows.Save();
        }

        /// <summary>
        /// The configured delimiter: its description is either the character itself or its name
        /// (comma, tab, pipe, semicolon, space). Without one a .csv file is read with commas.
        /// </summary>
        private char GetDelimiter(string fileExtension)
        {
            string description = (Configuration.DelimeterDesc ?? string.Empty).Trim();
            if (description.Length == 1)
                return description[0];

            switch (FuelImport.Normalize(description))
            {
                case "comma": return ',';
                case "tab": return '\t';
                case "pipe": return '|';
                case "semicolon": return ';';
                case "space": return ' ';
            }

            return ',';
        }

        /// <summary>
        /// A line matching a record validation marked Ignore is skipped. When there are record
        /// validations not marked Ignore, the line must match one of them.
        /// </summary>
        private static bool IsRecordImported(string line, IList<FuelImportRecordValidationInfo> recordValidations)
        {
            bool hasRequired = false;
            bool matchesRequired = false;
            foreach (var recordValidation in recordValidations)
            {
                string part = Cut(line, recordValidation.StartingPosition, recordValidation.Length);
                bool matches = Compare(part, (Operator)recordValidation.FuelImportOperatorID, recordValidation.Value, null);
                if (recordValidation.Ignore)
                {
                    if (matches)
                        return false;
                }
                else
                {
                    hasRequired = true;
                    matchesRequired |= matches;
                }
            }

            return !hasRequired || matchesRequired;
        }

        private void ReadFields(FuelImport fuelImport, IList<FuelImportLayoutInfo> layouts,
            IList<FuelImportLayoutTransformationInfo> transformations, char delimiter)
        {
            string[] columns = Configuration.IsColumnFixed ? null : Split(fuelImport.Record, delimiter, Configuration.SupportQuotedValue);

            foreach (var layout in layouts)
            {
                string value;
                if (Configuration.IsColumnFixed)
                {
                    value = Cut(fuelImport.Record, layout.StartValue, layout.LengthValue ?? int.MaxValue);
                }
                else
                {
                    int index = Math.Max(layout.StartValue, 1) - 1;
                    value = index < columns.Length ? columns[index] : null;
                    if (value != null && layout.LengthValue.HasValue && value.Length > layout.LengthValue.Value)
                        value = value.Substring(0, layout.LengthValue.Value);
                }

                if (value == null)
                {
                    fuelImport.AddError(layout.FieldID, string.Format("{0}: no value at line {1}", layout.FieldDesc, fuelImport.LineNumber));
                    continue;
                }

                value = value.Trim();
                foreach (var transformation in transformations.Where(t => t.FuelImportLayoutID == layout.FuelImportLayoutID))
                {
                    value = Transform(value, transformation);
                }

                if (!string.IsNullOrEmpty(layout.FieldFormat) && value.Length > 0 && FuelImport.Normalize(layout.FieldDesc).Contains("date"))
                {
                    DateTime date;
                    if (DateTime.TryParseExact(value, layout.FieldFormat, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
                        value = date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    else
                        fuelImport.AddError(layout.FieldID, string.Format("{0}: '{1}' does not match {2}", layout.FieldDesc, value, layout.FieldFormat));
                }

                fuelImport.SetValue(layout.FieldDesc, value);
            }
        }

        private static string Transform(string value, FuelImportLayoutTransformationInfo transformation)
        {
            var leadingZero = transformation.FuelImportLeadingZeroTransformationInfo;
            if (leadingZero == null)
                return value;

            switch (leadingZero.Behavior)
            {
                case LeadingZeroTransformationBehavior.AddStaticNumberOfZeros:
                    return new string('0', leadingZero.Value) + value;
                case LeadingZeroTransformationBehavior.RemoveStaticNumberOfZeros:
                    int zeros = 0;
                    while (zeros < leadingZero.Value && zeros < value.Length && value[zeros] == '0')
                        zeros++;
                    return value.Substring(zeros);
                case LeadingZeroTransformationBehavior.TargetLengthZeros:
                    return value.PadLeft(leadingZero.Value, '0');
                case LeadingZeroTransformationBehavior.RemoveAllLeadingZeros:
                    return value.TrimStart('0');
            }

            return value;
        }

        /// <summary>
        /// For each field, the record is rejected when its value matches a validation that is not
        /// accepted, or when the field has accepted validations and its value matches none.
        /// </summary>
        private static void Validate(FuelImport fuelImport, IList<FuelImportLayoutInfo> layouts, IList<FuelImportValidationInfo> validations)
        {
            foreach (var fieldValidations in validations.GroupBy(validation => validation.FieldID))
            {
                var layout = layouts.FirstOrDefault(l => l.FieldID == fieldValidations.Key);
                if (layout == null)
                    continue;

                string value = fuelImport.GetValue(layout.FieldDesc) ?? string.Empty;
                var accepted = fieldValidations.Where(validation => validation.IsAccepted).ToList();
                var refused = fieldValidations.FirstOrDefault(validation => !validation.IsAccepted
                    && Compare(value, (Operator)validation.FuelImportOperatorID, validation.FromValue, validation.ToValue));

                if (refused != null)
                {
                    fuelImport.Reject(layout.FieldID, string.Format("{0} '{1}' {2} {3}", layout.FieldDesc, value, refused.FuelImportOperatorDesc, refused.FromValue));
                }
                else if (accepted.Count > 0 && !accepted.Any(validation => Compare(value, (Operator)validation.FuelImportOperatorID, validation.FromValue, validation.ToValue)))
                {
                    fuelImport.Reject(layout.FieldID, string.Format("{0} '{1}' is not accepted", layout.FieldDesc, value));
                }
            }
        }

        /// <summary>
        /// Compares as numbers when both sides are numbers, otherwise as text ignoring case. In
        /// takes a comma-separated list; Between takes both bounds.
        /// </summary>
        private static bool Compare(string value, Operator op, string fromValue, string toValue)
        {
            value = value ?? string.Empty;
            fromValue = fromValue ?? string.Empty;
            switch (op)
            {
                case Operator.EqualTo: return CompareValues(value, fromValue) == 0;
                case Operator.NotEqualTo: return CompareValues(value, fromValue) != 0;
                case Operator.In: return fromValue.Split(',').Any(item => CompareValues(value, item.Trim()) == 0);
                case Operator.GreaterThan: return CompareValues(value, fromValue) > 0;
                case Operator.LessThan: return CompareValues(value, fromValue) < 0;
                case Operator.GreaterThanOrEqualTo: return CompareValues(value, fromValue) >= 0;
                case Operator.LessThanOrEqualTo: return CompareValues(value, fromValue) <= 0;
                case Operator.Between: return CompareValues(value, fromValue) >= 0 && CompareValues(value, toValue ?? string.Empty) <= 0;
                case Operator.BeginWith:
                case Operator.StartsWith: return value.StartsWith(fromValue, StringComparison.OrdinalIgnoreCase);
                case Operator.EndsWith: return value.EndsWith(fromValue, StringComparison.OrdinalIgnoreCase);
                case Operator.Contains: return value.IndexOf(fromValue, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            return false;
        }

        private static int CompareValues(string left, string right)
        {
            decimal leftNumber, rightNumber;
            if (decimal.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftNumber)
                && decimal.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightNumber))
                return leftNumber.CompareTo(rightNumber);

            return string.Compare(left.Trim(), right.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Part of the line from a 1-based position; a position past the end gives null.
        /// </summary>
        private static string Cut(string line, int startPosition, int length)
        {
            int start = Math.Max(startPosition, 1) - 1;
            if (start >= line.Length)
                return null;

            return line.Substring(start, Math.Min(Math.Max(length, 0), line.Length - start));
        }

        /// <summary>
        /// Splits a delimited line; with quoted values on, a delimiter inside double quotes is
        /// part of the value and two double quotes stand for one.
        /// </summary>
        private static string[] Split(string line, char delimiter, bool supportQuotedValue)
        {
            if (!supportQuotedValue)
                return line.Split(delimiter);

            var columns = new List<string>();
            var column = new StringBuilder();
            bool inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"')
                {
                    if (inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        column.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = !inQuotes;
                    }
                }
                else if (c == delimiter && !inQuotes)
                {
                    columns.Add(column.ToString());
                    column.Clear();
                }
                else
                {
                    column.Append(c);
                }
            }

            columns.Add(column.ToString());
            return columns.ToArray();
        }

        #endregion Methods
    }
}

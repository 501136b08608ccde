/*
 * Rejects a data-map entry when a matching record already exists for the same integration ID,
 * schema, table, column and column value. The five inputs are read by position. A lookup runs when
 * any of them is set, meaning a positive ID or a non-empty string. A returned record with a
 * positive DatamapID counts as an existing mapping and produces an error.
 */
using Csla.Core;
using Csla.Properties;
using Csla.Rules;
using FASTER.BusinessInfo.Integration;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    [Serializable]
    public class ColumnValueExistsRule : BusinessRule
    {

        public ColumnValueExistsRule(IPropertyInfo integrationIDProperty,
            IPropertyInfo tableSchemaProperty, IPropertyInfo tableNameProperty, IPropertyInfo columnNameProperty,IPropertyInfo columnValueProperty)
          : base(integrationIDProperty)
        {
            // The order of this list matters: Execute reads the five values by index, 0 through 4.
            this.InputProperties = new List<Csla.Core.IPropertyInfo>() { integrationIDProperty,
                tableSchemaProperty,tableNameProperty,
                columnNameProperty,columnValueProperty };
        }

        protected override void Execute(IRuleContext context)
        {
            // The ID is unboxed directly to int and each string input is read with ToString, so
            // every input must hold a value of the expected type.
            int integrationID = (int)context.InputPropertyValues[this.InputProperties[0]];
            string tableSchemaName = context.InputPropertyValues[this.InputProperties[1]].ToString();
            string tableName = context.InputPropertyValues[this.InputProperties[2]].ToString();
            string columnName = context.InputPropertyValues[this.InputProperties[3]].ToString();
            string columnValue = context.InputPropertyValues[this.InputProperties[4]].ToString();
            if (integrationID > 0 || tableSchemaName.Length > 0 || tableName.Length > 0 || columnName.Length > 0 || columnValue.Length > 0)
            {
                DataMapInfo infoExists = DataMapInfo.GetInfo(integrationID, tableSchemaName, tableName, columnName, columnValue, null);
                // A DatamapID of zero or less on the returned record means no existing mapping was
                // found.
                if (infoExists.DatamapID > 0)
                    context.AddErrorResult($"Mapping for {infoExists}:{infoExists.ColumnValue} already exists");
            }
        }
    }
}

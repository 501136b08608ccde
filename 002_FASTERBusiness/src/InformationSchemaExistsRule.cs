/*
 * Checks that a schema, table and column name together identify an existing database column, by
 * looking them up and testing whether a data type came back.
 */
using Csla.Core;
using Csla.Properties;
using Csla.Rules;
using FASTER.BusinessInfo;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    [Serializable]
    public class InformationSchemaExistsRule : BusinessRule
    {

        public InformationSchemaExistsRule(IPropertyInfo tableSchemaProperty, IPropertyInfo tableNameProperty, IPropertyInfo columnNameProperty)
          : base(tableSchemaProperty)
        {
            this.InputProperties = new List<Csla.Core.IPropertyInfo>() { tableSchemaProperty,
                tableNameProperty, columnNameProperty };
        }

        protected override void Execute(IRuleContext context)
        {
            string schemaName = context.InputPropertyValues[this.InputProperties[0]].ToString();
            string tableName = context.InputPropertyValues[this.InputProperties[1]].ToString();
            string columnName = context.InputPropertyValues[this.InputProperties[2]].ToString();
            // All three names must be non-blank after trimming; if any is blank, no lookup or
            // error occurs.
            if (schemaName.Trim().Length > 0 && tableName.Trim().Length > 0 && columnName.Trim().Length > 0)
            {
                InformationSchemaInfo infoExists = InformationSchemaInfo.GetInfo(schemaName, tableName, columnName);
                // An empty or whitespace DataType on the returned record means no such column was
                // found.
                if (string.IsNullOrWhiteSpace(infoExists.DataType))
                    context.AddErrorResult($"Database object [{schemaName}].[{tableName}].[{columnName}] does not exist");
            }
        }
    }
}

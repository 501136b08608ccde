/*
 * Loads an editable list of Role objects from Security.Role_Get, with one flag choosing what is
 * passed as @p_IsCustom. GetRoleList hands the flag to the data portal. DataPortal_Fetch sets the
 * parameter and runs the procedure, and Fetch turns each row into a Role added to the list.
 */
using System;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;


namespace FASTER.Application.Security
{
    [Serializable()]
    public class RoleList : BusinessListBase<RoleList, Role>
    {

        #region Factory Methods

        private RoleList()
        { /* require use of factory methods */ }

        public static RoleList GetRoleList(bool includeCustom)
        {
            return DataPortal.Fetch<RoleList>(new object[] { includeCustom });
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="RoleList"/> collection from the database.
        /// </summary>
        protected void DataPortal_Fetch(Boolean includeCustom)
        {
            // Change notifications stay off while rows are added and are turned back on after the
            // connection closes.
            this.RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd =
                  ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure,
                    "Security.Role_Get"))
                {
                    // With includeCustom true the procedure gets a null @p_IsCustom; with false it
                    // gets the value false. Which roles come back in each case is decided by the
                    // procedure.
                    if (includeCustom.Equals(true))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsCustom", null));
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsCustom", false));
                    }
                    

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr);
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetches data from the database.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        protected void Fetch(SafeDataReader rdr)
        {
            // Reads to the end of the result set, passing each row to Role's reader constructor.
            // An empty set leaves the list empty.
            while (rdr.Read())
            {
                Role product = new Role(rdr);
                this.Add(product);
            }
        }
                
        #endregion
    }
}

using System;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>                                       
    /// TLTaxLineInfoList (read only list).   
    /// </summary>                                      
    /// <remarks>                                       
    /// <para>
    /// Before changing a business object class, view its Use Case document.
    /// </para><para>
    /// Some of the override methods may be omitted.
    /// Omit region but do not change it.
    /// Include only methods you need to override.
    /// </para><para>Do not remove the following:</para>
    /// <list type="number">
    /// <item>
    /// <term>[Serializable]</term>
    /// <description>Classes with CSLA object base that is [Serializable].
    /// Class with standard .NET base can omit this.</description>
    /// </item>
    /// </list><para>
    /// Prefix automatically generated methods with "Child_", "DataPortal_", 
    /// or no prefix (example: Save becomes DataPortal_Save).</para>
    /// <para>
    /// Add methods that are not part of CSLA
    /// signified by T:Csla.ReadOnlyListBase`1[[FASTER.Application.TableLookup.TLTaxLineInfoList],[FASTER.Application.TableLookup.TLTaxLineInfo]] <br />
    /// <br />
    /// This read only list consists of TLTaxLineInfo children.<br />
    /// The TLTaxLineInfo object contains read-only properties only.
    /// </para>
    /// </remarks>   
    [Serializable]
    public class TLTaxLineInfoList : ReadOnlyListBase<TLTaxLineInfoList, TLTaxLineInfo>
    {
        #region Construction.  

        /// <summary>
        /// Initializes a new instance of the <see cref="TLTaxLineInfoList"/> class
        /// private so can not be directly created from outside of this generated base class
        /// </summary>
        private TLTaxLineInfoList()
        {
        }

        #endregion // Constructors

        #region Factory Methods.
        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static TLTaxLineInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLTaxLineInfoList"));
            return DataPortal.Fetch<TLTaxLineInfoList>();
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static TLTaxLineInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLTaxLineInfoList"));
            return DataPortal.Fetch<TLTaxLineInfoList>(isObsolete);
        }       

        #endregion // Factory Methods
        #region Data Access
        /// <summary>
        /// Fetches all TaxLine items
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Loading is done with list-change events off and the read-only flag cleared, because
            // Add is refused on a read-only list and each Add would otherwise raise a change event
            // for listeners.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTaxLineGet"))
                {
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            // Each row becomes one child in the order the procedure returns it. An
                            // empty result set leaves an empty list and does not raise an error.
                            TLTaxLineInfo child = new TLTaxLineInfo(rdr);
                            this.Add(child);
                        }
                    }
                }
            }
            // The list is made read-only again and events are turned back on, in the reverse order
            // of the setup, so that callers can never change the loaded list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetches all TaxLine items
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            // This overload uses the same load and lock pattern as the parameterless fetch. The
            // only difference is the filter applied to each row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The procedure is called without parameters, so every tax line is read and the
                // obsolete filter is applied here in memory, not in the database.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTaxLineGet"))
                {
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        { 
                            // When criteria is true only obsolete lines are kept, and when it is
                            // false only current ones are kept. A row whose IsObsolete is null is
                            // not handled here, so the outcome for such a row depends on how the
                            // reader's GetBoolean treats it.
                            if (rdr.GetBoolean("IsObsolete").Equals(criteria))                     
                            { 
                                this.Add(new TLTaxLineInfo(rdr));
                            }                         
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion // Data Access


    }
}

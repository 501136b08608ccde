/*
 * Loads read-only color lookup rows from the faster.TLColorGet stored procedure, either one row as
 * a TLColorInfo or many as a TLColorInfoList. Single lookups go through GetInfo, which asks the
 * CSLA DataPortal to call the DataPortal_Fetch overload that matches the criteria type (int ID or
 * string name). That overload runs the procedure and hands the current reader row to Fetch. The
 * list fetches loop over the returned rows and build each child through the internal reader
 * constructor, which calls the same Fetch, so both paths map columns the same way. Nothing can be
 * edited after loading; the list unlocks itself only while it is being filled.
 */
namespace FASTER.Application.TableLookup
{
    #region Using statements

    using System;
    using System.Text;
    using Csla;

    using FASTER.Application.Common;

    #endregion

    #region TLColorInfo
    /// <summary><inheritdoc cref="TLColorInfo" select="//hierarchy"/></summary>
    [Serializable]
    public class TLColorInfo : ReadOnlyBase<TLColorInfo>
    {
        #region Property Declaration

            /// <summary>
            /// Registered with an explicit owner type and display name; GetIdValue reads this
            /// property, so the color ID is the identity value the object reports to CSLA.
            /// </summary>
            private static readonly PropertyInfo<int> ColorIDProperty = RegisterProperty<int>(typeof(TLColorInfo), new PropertyInfo<int>("ColorID", "Color ID"));
            /// <summary><inheritdoc cref="ColorID" select="//member[@name='P:ColorID']/summary/node()"/></summary>
            public int ColorID
            {
                get { return GetProperty(ColorIDProperty); }
            }
            /// <summary><inheritdoc cref="Color" select="//member[@name='P:Color']/summary/node()"/></summary>
            private static readonly PropertyInfo<string> ColorProperty = RegisterProperty<string>(typeof(TLColorInfo), new PropertyInfo<string>("Color", "Color"));
            /// <summary><inheritdoc cref="Color" select="//member[@name='P:Color']/summary/node()"/></summary>
            public string Color
            {
                get { return GetProperty(ColorProperty); }
            }
            /// <summary><inheritdoc cref="IsObsolete" select="//member[@name='P:IsObsolete']/summary/node()"/></summary>
            private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLColorInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
            /// <summary><inheritdoc cref="IsObsolete" select="//member[@name='P:IsObsolete']/summary/node()"/></summary>
            public bool IsObsolete
            {
                get { return GetProperty(IsObsoleteProperty); }
            }
            /// <summary><inheritdoc cref="ColorEx" select="//member[@name='P:ColorEx']/summary/node()"/></summary>
            private static readonly PropertyInfo<string> ColorExProperty = RegisterProperty<string>(typeof(TLColorInfo), new PropertyInfo<string>("ColorEx", "Color Extended"));
            /// <summary><inheritdoc cref="ColorEx" select="//member[@name='P:ColorEx']/summary/node()"/></summary>
            public string ColorEx
            {
                get { return GetProperty(ColorExProperty); }
            }

        #endregion

        #region Constructor
            /// <summary>
            /// Private so instances come only from the DataPortal, which creates them through a
            /// parameterless constructor, or from the reader constructor below.
            /// </summary>
            private TLColorInfo()
            { /* Prevent direct creation */ }
            /// <summary>
            /// Builds an item from the row the reader is already positioned on, without advancing
            /// it; TLColorInfoList calls this once per row inside its read loop.
            /// </summary>
            internal TLColorInfo(NullableDataReader dr)
            {
                Fetch(dr);
            }

        #endregion

        #region CSLA Overrides

            /// <summary><inheritdoc cref= "ReadOnlyBase{TLColorInfo}.GetIdValue" select="//member[@name='M:GetIdValue']/summary/node()"/></summary>
            protected override object GetIdValue()
            {
                // ReadProperty skips the authorization check that GetProperty performs, so the
                // identity can be read regardless of property permissions.
                return ReadProperty(ColorIDProperty);
            }

        #endregion

        #region Can Methods

            /// <summary><inheritdoc cref="CanGetObject" select="//member[@name='M:CanGetObject']/summary/node()"/></summary>
            public static bool CanGetObject()
            {
                // Returns true unconditionally, so the permission check in both GetInfo overloads
                // passes for every caller.
                return true;
            }

        #endregion

        #region Factory Methods

            /// <summary><inheritdoc cref="GetInfo" select="//member[@name='M:GetInfo(System.Int32)']/summary/node()"/></summary>
            public static TLColorInfo GetInfo(int colorID)
            {
                if (!(CanGetObject()))
                    throw new System.Security.SecurityException(string.Format(ExceptionResources.
                        ObjectViewNotAllowed, "TLColorInfo"));
                // An int criteria makes the DataPortal call DataPortal_Fetch(int); when no row
                // matches, that method throws, so a caller never receives an object left at
                // default values.
                return DataPortal.Fetch<TLColorInfo>(colorID);
            }
            /// <summary><inheritdoc cref="GetInfo" select="//member[@name='M:GetInfo(System.String)']/summary/node()"/></summary>
            public static TLColorInfo GetInfo(string color)
            {
                if (!(CanGetObject()))
                    throw new System.Security.SecurityException(string.Format(ExceptionResources.
                        ObjectViewNotAllowed, "TLColorInfo"));
                // The string criteria is routed to DataPortal_Fetch(string), which looks the row
                // up by @p_Color instead of @p_ColorID.
                return DataPortal.Fetch<TLColorInfo>(color);
            }

            /// <summary><inheritdoc cref="GetInfo" select="//member[@name='M:GetInfo(System.Int32)']/summary/node()"/></summary>
            private void DataPortal_Fetch(int criteria)
            {
                // The same procedure serves every lookup in this file; this overload supplies only
                // @p_ColorID.
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLColorGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ColorID", criteria));
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Only the first returned row is read; a missing row becomes a
                            // DataPortalException with the TLColorInfoGet message.
                            if(dr.Read())
                            {
                                Fetch(dr);
                            } 
                            else 
                            {
                                throw new DataPortalException(ExceptionResources.TLColorInfoGet, this);
                            }
                        }           
                    }
            }
            /// <summary><inheritdoc cref="GetInfo" select="//member[@name='M:GetInfo(System.String)']/summary/node()"/></summary>
            private void DataPortal_Fetch(string criteria)
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLColorGet"))
                    {
                        // Apart from this parameter the body matches the ID overload, so both
                        // lookups fill the same properties through Fetch.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Color", criteria));
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if(dr.Read())
                            {
                                Fetch(dr);
                            } 
                            else 
                            {
                                throw new DataPortalException(ExceptionResources.TLColorInfoGet, this);
                            }
                        }           
                    }
            }
            /// <summary><inheritdoc cref="Fetch" select="//member[@name='M:Fetch(FASTER.Application.Common.NullableDataReader)']/summary/node()"/></summary>
            private void Fetch(NullableDataReader dr)
            {
                // Order matters: ColorEx at the end reads Color and ColorID back through
                // ReadProperty, so those two must be loaded before it.
                LoadProperty(ColorIDProperty, dr.GetInt32("ColorID"));
                LoadProperty(ColorProperty, dr.GetString("Color"));
                LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
                // Composes the display text "name [id]": Color "Red" with ColorID 5 gives "Red
                // [5]"; a null Color formats as empty, giving " [5]".
                LoadProperty(ColorExProperty, string.Format("{0} [{1}]", ReadProperty(ColorProperty), ReadProperty(ColorIDProperty)));
            }

        #endregion
    }

    #endregion

    #region TLColorInfoList
    /// <summary><inheritdoc cref="TLColorInfoList" select="//hierarchy"/></summary>
    [Serializable]
    public class TLColorInfoList :
        ReadOnlyListBase<TLColorInfoList, TLColorInfo>
    {
        #region Constructor
            /// <summary>
            /// Private so lists come only from the GetInfoList factories through the DataPortal.
            /// </summary>
            private TLColorInfoList()
            { /* Prevent direct creation */ }
        #endregion

        #region Can Method
            /// <summary><inheritdoc cref="CanGetObject" select="//member[@name='M:CanGetObject']/summary/node()"/></summary>
            public static bool CanGetObject()
            {
                // Returns true, so both GetInfoList overloads reach the DataPortal for every
                // caller.
                return true;
            }
        #endregion

        #region Factory Methods

            /// <summary><inheritdoc cref="GetInfoList" select="//member[@name='M:GetInfoList']/summary/node()"/></summary>
            public static TLColorInfoList GetInfoList()
            {
                if (!CanGetObject())
                    throw new System.Security.SecurityException(string.Format(ExceptionResources.
                        ObjectViewNotAllowed, "TLColorInfoList"));
                // No criteria, so the DataPortal calls the parameterless DataPortal_Fetch and the
                // list holds every row the procedure returns.
                return DataPortal.Fetch<TLColorInfoList>();
            }
            /// <summary><inheritdoc cref="GetInfoList" select="//member[@name='M:GetInfoList(System.Boolean)']/summary/node()"/></summary>
            public static TLColorInfoList GetInfoList(bool isObsolete)
            {
                if (!CanGetObject())
                    throw new System.Security.SecurityException(string.Format(ExceptionResources.
                        ObjectViewNotAllowed, "TLColorInfoList"));
                // The bool criteria routes to DataPortal_Fetch(bool); passing false keeps only
                // rows whose IsObsolete column is false.
                return DataPortal.Fetch<TLColorInfoList>(isObsolete);
            }

            /// <summary><inheritdoc cref="GetInfoList" select="//member[@name='M:GetInfoList']/summary/node()"/></summary>
            private void DataPortal_Fetch()
            {
                // Turning off list-changed events avoids one notification per Add during the load;
                // they are switched back on at the end.
                RaiseListChangedEvents = false;
                // ReadOnlyListBase rejects Add while IsReadOnly is true, so the list is unlocked
                // only for the load and locked again afterwards.
                IsReadOnly = false;
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, 
                        "faster.TLColorGet"))
                    {
                        // The procedure is called with no parameters here; every row it returns
                        // becomes one TLColorInfo.
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            while (dr.Read())
                            {
                                Add(new TLColorInfo(dr));
                            }           
                        }
                    }
                // Relocked before events are re-enabled, so outside code is notified only about a
                // finished, read-only list.
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
            /// <summary><inheritdoc cref="GetInfoList" select="//member[@name='M:GetInfoList(System.Boolean)']/summary/node()"/></summary>
            private void DataPortal_Fetch(bool criteria)
            {
                RaiseListChangedEvents = false;
                IsReadOnly = false;
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, 
                        "faster.TLColorGet"))
                    {
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            while (dr.Read())
                            {
                                // Filtering is done in memory after an unfiltered call: with
                                // criteria true only rows whose IsObsolete is true are added, and
                                // the other rows are read and skipped.
                                if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                {
                                    Add(new TLColorInfo(dr));
                                }
                            }           
                        }
                    }
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }

        #endregion
    }
    #endregion
}

/*
 * Holds one read-only credit card record loaded from the Accounting.CreditCardGet stored
 * procedure. It can be fetched through the data portal by card ID, or by an exact match on card
 * type, holder name and last four digits. CreditCardInfoList can also build it directly from a
 * reader row. All three paths end in the private Fetch, which loads the registered CSLA properties
 * from named columns and derives the combined display string from two of them. The two data-portal
 * fetches throw a DataPortalException when no row comes back.
 */
using System;
using System.Text;
using Csla;
using System.Security;
using FASTER.Application.Common;
using System.Data;
using Csla.Core;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class CreditCardInfo : ReadOnlyBase<CreditCardInfo>
    {
        #region Criteria

        /// <summary>
        /// Key for the exact-match lookup. Its type makes the data portal call
        /// DataPortal_Fetch(Criteria).
        /// </summary>
        [Serializable]
        class Criteria
        {
            readonly int _creditCardTypeID;
            /// <summary>
            /// The constructor overwrites these string.Empty initialisers, so a null argument stays
            /// null here.
            /// </summary>
            readonly string _cardHolderName = string.Empty;
            readonly string _lastFourDigits = string.Empty;

            public int CreditCardTypeID
            {
                get { return _creditCardTypeID; }
            }

            public string CardHolderName
            {
                get { return _cardHolderName; }
            }

            public string LastFourDigits
            {
                get { return _lastFourDigits; }
            }

            public Criteria(int creditCardTypeID, string cardHolderName, string lastFourDigits)
            {
                _creditCardTypeID = creditCardTypeID;
                _cardHolderName=cardHolderName;
                _lastFourDigits=lastFourDigits;
            }
        }
        #endregion

        #region Business Methods

        /// <summary>
        /// Each property is registered once per type with CSLA. Getters read through GetProperty,
        /// and values are stored only by the LoadProperty calls in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> CreditCardIDProperty = RegisterProperty(typeof(CreditCardInfo), new PropertyInfo<int>("CreditCardID", "CreditCardID"));
        public int CreditCardID
        {
            get
            {
                return GetProperty(CreditCardIDProperty);
            }
        }


        private static readonly PropertyInfo<int> CreditCardTypeIDProperty = RegisterProperty(typeof(CreditCardInfo), new PropertyInfo<int>("CreditCardTypeID", "CreditCardTypeID"));
        public int CreditCardTypeID
        {
            get
            {
                return GetProperty(CreditCardTypeIDProperty);
            }
        }

        private static readonly PropertyInfo<string> CreditCardTypeProperty = RegisterProperty(typeof(CreditCardInfo), new PropertyInfo<string>("CreditCardType", "CreditCardType"));
        public string CreditCardType
        {
            get
            {
                return GetProperty(CreditCardTypeProperty);
            }
        }

        private static readonly PropertyInfo<string> CardHolderNameProperty = RegisterProperty(typeof(CreditCardInfo), new PropertyInfo<string>("CardHolderName", "CardHolderName"));
        public string CardHolderName
        {
            get
            {
                return GetProperty(CardHolderNameProperty);
            }
        }

        private static readonly PropertyInfo<string> LastFourDigitsProperty = RegisterProperty<string>(c => c.LastFourDigits);
        public string LastFourDigits
        {
            get
            {
                return GetProperty(LastFourDigitsProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> ExpirationDateProperty = RegisterProperty(typeof(CreditCardInfo), new PropertyInfo<DateTime>("ExpirationDate", "Expiration Date"));
        public DateTime ExpirationDate
        {
            get
            {
                // The stored value is kept exactly as read from the row. Function.ToLocalTime is
                // applied on every read, so callers see the converted time while the stored field
                // stays unchanged.
                return Function.ToLocalTime(GetProperty(ExpirationDateProperty));
            }
        }

        /// <summary>
        /// Not a column of its own: Fetch composes it from the last four digits and the holder
        /// name.
        /// </summary>
        private static readonly PropertyInfo<string> CardHolderNameWithNumberExProperty = RegisterProperty<string>(c => c.CardHolderNameWithNumber);
        public string CardHolderNameWithNumber
        {
            get
            {
                return GetProperty(CardHolderNameWithNumberExProperty);
            }
        }

        #endregion

        #region Authorization

        private static void AddObjectAuthorizationRules()
        {
        }

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods and Constructor

        /// <summary>
        /// Passes the bare int, so the data portal calls DataPortal_Fetch(int). It throws if no
        /// card has that ID.
        /// </summary>
        public static CreditCardInfo GetInfo(int creditCardID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardInfo"));
            }

            return DataPortal.Fetch<CreditCardInfo>(creditCardID);
        }

        /// <summary>
        /// Looks up one card by type, holder name and last four digits. The fetch forces an exact
        /// match and reads only the first row if several match.
        /// </summary>
        public static CreditCardInfo GetInfo(int creditCardTypeID, string cardHolderName, string lastFourDigits)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardInfo"));
            }

            return DataPortal.Fetch<CreditCardInfo>(new Criteria(creditCardTypeID, cardHolderName, lastFourDigits));
        }

        private CreditCardInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Lets a list build an item from the reader's current row without another data-portal
        /// call. The caller must already have advanced the reader with Read.
        /// </summary>
        internal CreditCardInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnManager.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardGet"))
                {
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_CreditCardID", criteria));
                    // CSLA's SafeDataReader returns default values instead of throwing on database
                    // nulls; for example, a null CardHolderName becomes an empty string.
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No row means the ID was not found. Passing this attaches the
                            // unfilled object to the exception.
                            throw new DataPortalException(ExceptionResources.CreditCardInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnManager.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardGet"))
                {
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_CreditCardTypeID", criteria.CreditCardTypeID));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_LastFourDigits", criteria.LastFourDigits));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_CardHolderName", criteria.CardHolderName));
                    // Always true here, whereas the list search passes the caller's
                    // ExactMatchFlag.
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_ExactMatch", true));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read and any further matches are ignored. No match
                        // at all throws.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.CreditCardInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both data-portal fetches and the reader constructor. The display string must
        /// be built last, because ReadProperty returns the values loaded just above; moved earlier,
        /// it would format values not yet loaded.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(CreditCardIDProperty, rdr.GetInt32("CreditCardID"));
            LoadProperty(CreditCardTypeIDProperty, rdr.GetInt32("CreditCardTypeID"));
            LoadProperty(CreditCardTypeProperty, rdr.GetString("CreditCardType"));
            LoadProperty(CardHolderNameProperty, rdr.GetString("CardHolderName"));
            LoadProperty(LastFourDigitsProperty, rdr.GetString("LastFourDigits"));
            LoadProperty(ExpirationDateProperty, rdr.GetDateTime("ExpirationDate"));
            // The format receives LastFourDigits as argument 0 and CardHolderName as argument 1.
            // For "1234" and "Card Holder", it is called as Format(DisplayCreditCardNameFormat,
            // "1234", "Card Holder").
            LoadProperty(CardHolderNameWithNumberExProperty, string.Format(StringResources.DisplayCreditCardNameFormat,
                                                                   ReadProperty(LastFourDigitsProperty), ReadProperty(CardHolderNameProperty)));
        }
        #endregion
    }
}

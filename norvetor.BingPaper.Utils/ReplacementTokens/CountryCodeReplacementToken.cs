using System;
using System.Linq;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// The CountyCodeReplacementToken replaces $countrycode$ with the Bing compatible selected Country code.
    /// </summary>
    public class CountryCodeReplacementToken : TokenBase
    {
        private const string description = "The CountyCodeReplacementToken replaces $countrycode$ with the Bing compatible selected Country code.";
        private const string name = "Country Code Replacement Token";
        private const string trigger = "$countrycode$";

        #region TokenMembers

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns></returns>
        public override string GetDescription()
        {
            return description;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return name;
        }

        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <returns></returns>
        public override string GetToken()
        {
            return trigger;
        }

        #endregion
        
        /// <summary>
        /// Replaces the specified tokenized string.
        /// </summary>
        /// <param name="tokenizedString">The tokenized string.</param>
        /// <returns></returns>
        public override string Replace(string tokenizedString)
        {
            // Unlike the other tokens, this one also records TokenStates.Value before
            // substituting.
            tokenizedString = base.Replace(tokenizedString);            
            if (tokenizedString.Contains(trigger))
            {
                SetTokenState(TokenStates.Value);
                // The code is read from BingUtils at each call, so it tracks later changes to
                // CurrentCountryCode. The first read also triggers BingUtils' static setup.
                tokenizedString = tokenizedString.Replace(trigger, BingUtils.CurrentCountryCode);
                Processed = true;
            }
            return tokenizedString;
        }
    }
}

using System.Security.Principal;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// The CurrentUserWithDomainReplacementToken replaces $currentuserwithdomain$ with the current user and domain name. 
    /// </summary>
    public class CurrentUserWithDomainReplacementToken : ReplacementTokenBase
    {
        #region MemberVariables

        private const string token = "$currentuserwithdomain$";

        /// <summary>
        /// Define the name of the current user with domain replacement token. 
        /// </summary>
        private const string name = "Current User with Domain Replacement Token";

        /// <summary>
        /// Define the description of the current user with domain replacement token.
        /// </summary>
        private const string description = "The Current User with Domain Replacement Token provides for the current Windows user and domain name.";

        #endregion

        #region Methods

        /// <summary>
        /// Gets the Name.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return name;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns></returns>
        public override string GetDescription()
        {
            return description;
        }

        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <returns></returns>
        public override string GetToken()
        {
            return token;
        }

        /// <summary>
        /// Replaces the specified tokenized string.
        /// </summary>
        /// <param name="tokenizedString">The tokenized string.</param>
        /// <returns></returns>
        public override string Replace(string tokenizedString)
        {
            tokenizedString = base.Replace(tokenizedString);
            if (tokenizedString.Contains(token))
            {
                WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();
                tokenizedString = tokenizedString.Replace(token, currentIdentity.Name);
                Processed = true;
            }

            return tokenizedString;
        }

        #endregion
    }
}

using System;
using System.Linq;
using System.Security.Principal;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// The CurrentUserReplacementToken replaces $currentuser$ with the current system users name.
    /// </summary>
    public class CurrentUserReplacementToken : ReplacementTokenBase
    {
        /// <summary>
        /// Define the token that will be replaced with the current user name.
        /// </summary>
        private const string token = "$currentuser$";

        /// <summary>
        /// Define the name of the replacement token.
        /// </summary>
        private const string tokenName = "Current Window User Replacement Token";

        /// <summary>
        /// Define the tokne description.
        /// </summary>
        private const string tokenDescription = "Currently logged on user name replacement token.";

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return tokenName;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns></returns>
        public override string GetDescription()
        {
            return tokenDescription;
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
            // The token is matched by exact, case-sensitive text.
            if (tokenizedString.Contains(this.GetToken()))
            {
                WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();
                // When there is no backslash, IndexOf returns -1 and pos+1 is 0, so the whole name
                // is kept. For example, "CORP\jo" becomes "jo".
                int pos = currentIdentity.Name.IndexOf("\\");
                string userName = currentIdentity.Name.Substring(pos+1);
                tokenizedString = tokenizedString.Replace(this.GetToken(), userName);
                Processed = true;
            }
            return tokenizedString;
        }
    }
}

/*
 * Replaces a domain placeholder in a string with the current Windows domain name. The base class's
 * Replace runs first, then every occurrence of the placeholder is swapped for the domain, and the
 * Processed flag is set only when the placeholder was present.
 */
using System;
using System.Linq;
using norvetor.Shared.Text.ReplacementTokens;
using System.Security.Principal;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    public class DomainReplacementToken : ReplacementTokenBase
    {
        private const string token = "$currentdomain$";
        private const string name = "Current Domain Replacement Token";
        private const string description = "The Current Domain Replacement Token provides for the current Windows domain name.";

        public override string GetName()
        {
            return name;
        }

        public override string GetDescription()
        {
            return description;
        }

        public override string GetToken()
        {
            return token;
        }

        public override string Replace(string tokenizedString)
        {
            tokenizedString = base.Replace(tokenizedString);
            // Strings without the placeholder come back unchanged and leave Processed as it was.
            if (tokenizedString.Contains(GetToken()))
            {
                WindowsIdentity ident = WindowsIdentity.GetCurrent();
                int index = ident.Name.IndexOf("\\");
                string domain = index < 0 ? Environment.UserDomainName : ident.Name.Substring(0, index);
                tokenizedString = tokenizedString.Replace(GetToken(), domain);
                base.Processed = true;
            }
            return tokenizedString;
        }
    }
}

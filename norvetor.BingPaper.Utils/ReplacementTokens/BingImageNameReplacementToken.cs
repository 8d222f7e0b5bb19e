using System;
using System.Linq;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// The BingImageNameReplacementToken replaces $bingimagename$ with the name of the current Bing image available for download.
    /// </summary>
    public class BingImageNameReplacementToken : ReplacementTokenBase
    {
        /// <summary>
        /// Define the token that will be replaced with the image name.
        /// </summary>
        private const string token = "$bingimagename$";

        /// <summary>
        /// Define the replacement token name.
        /// </summary>
        private const string name = "Bing Image Name Replacement Token";

        /// <summary>
        /// Define the replacement tokne description.
        /// </summary>
        private const string description = "The Bing Image Name Replacement Token provides for the current Bing image name.";

        /// <summary>
        /// The name is captured once at construction. Later parses reuse it until a new token
        /// instance replaces this one.
        /// </summary>
        private string imageName;

        /// <summary>
        /// Initializes a new instance of the <see cref="BingImageNameReplacementToken"/> class.
        /// </summary>
        /// <param name="bingImageName">Name of the bing image.</param>
        public BingImageNameReplacementToken(string bingImageName)
        {
            imageName = bingImageName;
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
            // The base replacement runs first, and this token's own trigger is then substituted
            // for every occurrence.
            tokenizedString = base.Replace(tokenizedString);
            if (tokenizedString.Contains(token))
            {
                // Processed is set only when the trigger was present, so an unmatched string
                // leaves the flag unchanged.
                tokenizedString = tokenizedString.Replace(GetToken(), imageName);
                Processed = true;
            }

            return tokenizedString;
        }
    }
}

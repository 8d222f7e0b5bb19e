using System;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// The Milisecond token replaces $millisecond$ with the number of miliseconds.
    /// </summary>
    public class MillisecondReplacementToken : FormatStringReplacmentTokenBase
    {
        /// <summary>
        /// Define the token that will be replaced with the current millisecond.
        /// </summary>
        private const string token = "$millisecond$";

        /// <summary>
        /// Define the name of the milsiecond token.
        /// </summary>
        private const string name = "Milisecond Replacement Token";

        /// <summary>
        /// Describe the miliseconds token.
        /// </summary>
        private const string description = "The Milisecond Replacement Token provides for the current milisecond.";

        /// <summary>
        /// Initializes a new instance of the <see cref="MillisecondReplacementToken"/> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        public MillisecondReplacementToken(string formatString)
        {
            this.FormatString = formatString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MillisecondReplacementToken"/> class.
        /// </summary>
        public MillisecondReplacementToken() : base()
        {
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
        /// Replaces the specified tokenized STRING.
        /// </summary>
        /// <param name="tokenizedString">The tokenized STRING.</param>
        /// <returns></returns>
        public override string Replace(string tokenizedString)
        {
            tokenizedString = base.Replace(tokenizedString);
            // Matches on the inherited Token rather than the constant. This works only if the base
            // exposes the value returned by GetToken.
            if (tokenizedString.Contains(
              this.Token
              )
              )
            {
                // The millisecond value runs 0 to 999. For example, "{0:000}" turns 7 into "007".
                // A file name using this token changes on almost every call.
                string formattedMilliseconds = string.Format(
                  this.FormatString, DateTime.Now.Millisecond
                  );
                tokenizedString = tokenizedString.Replace(
                  this.Token,
                  formattedMilliseconds
                  );
                this.Processed = true;
            }
            return tokenizedString;
        }
    }
}

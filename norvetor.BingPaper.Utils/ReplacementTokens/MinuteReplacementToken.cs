using System;
using System.Linq;
using norvetor.Shared.Text.ReplacementTokens;

namespace norvetor.BingPaper.Utils.ReplacementTokens
{
    /// <summary>
    /// The Minute Token replaces $minute$ with the the current minute.
    /// </summary>
    public class MinuteReplacementToken : FormatStringReplacmentTokenBase
    {
        /// <summary>
        /// Define the token that will be replaced with the current minute.
        /// </summary>
        private const string token = "$minute$";

        /// <summary>
        /// Define the name of the minute token.
        /// </summary>
        private const string name = "Minute Replacement Token";

        /// <summary>
        /// Describe the minute token.
        /// </summary>
        private const string description = "The Minute Replacement Token provides for the current minute.";


        /// <summary>
        /// Initializes a new instance of the <see cref="MinuteReplacementToken"/> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        public MinuteReplacementToken(string formatString)
        {
            this.FormatString = formatString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MinuteReplacementToken"/> class.
        /// </summary>
        public MinuteReplacementToken()
            : base()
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
        /// Replaces the specified tokenized string.
        /// </summary>
        /// <param name="tokenizedString">The tokenized string.</param>
        /// <returns></returns>
        public override string Replace(string tokenizedString)
        {
            tokenizedString = base.Replace(tokenizedString);
            // Uses the inherited Token. Its value has to match "$minute$" from GetToken for the
            // replacement to fire.
            if (tokenizedString.Contains(Token))
            {
                // The minute value runs 0 to 59. For example, "{0:00}" turns 4 into "04". The
                // clock is read at replacement time.
                string formattedMinute = string.Format(FormatString, DateTime.Now.Minute);
                tokenizedString = tokenizedString.Replace(Token, formattedMinute);
                Processed = true;
            }
            return tokenizedString;
        }
    }
}

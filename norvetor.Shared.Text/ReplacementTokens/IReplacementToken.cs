using System;
using System.Linq;

namespace norvetor.Shared.Text.ReplacementTokens
{
    /// <summary>
    /// The order of these values sets their integer values, so reordering changes any stored or
    /// compared numbers.
    /// </summary>
    public enum TokenStates
    {        
        Initializing,
        Loading,
        Ready,
        Processed,
        Processing,
        Disabled,
        Error,
        Value
    }

    public interface IReplacementToken
    {
        /// <summary>
        /// Gets a name that identifies what the token represents/does.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a description of what the token does.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets or sets the state of the token.
        /// </summary>
        TokenStates State { get; set; }

        /// <summary>
        ///  Gets the token representation that is within the tokenized string.
        /// </summary>
        string Token { get; }

        /// <summary>
        /// Gets the replacement value for the token.  Useful for debugging purposes to ensure consistency.
        /// </summary>
        string ReplaceValue { get; }

        /// <summary>
        /// Replaces the tokenized value.
        /// </summary>
        /// <param name="tokenValue"></param>
        /// <returns></returns>
        string Replace(string tokenValue);

        /// <summary>
        /// Gets the name of the token. This method allows descendants to implement a static property in each token.
        /// </summary>
        /// <returns></returns>
        string GetName();

        /// <summary>
        /// Gets a break down of what the token does.
        /// </summary>
        /// <returns></returns>
        string GetDescription();

        /// <summary>
        /// Gets the string the token is to replace within the source tokenized context.
        /// </summary>
        /// <returns></returns>
        string GetToken();

        /// <summary>
        /// Initializes the token, typically this would be in the the case of connecting to a webservice or creating an authentication dialog for a token to obtain data from.
        /// </summary>
        void Initialize();
    }

    interface IFormatStringReplacementToken : IReplacementToken
    {
            /// <summary>
            /// The format text a format-string token applies to its replacement value.
            /// </summary>
            String FormatString {get; set;}	
    }
}

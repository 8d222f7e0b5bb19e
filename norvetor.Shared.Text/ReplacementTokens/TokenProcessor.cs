/*
 * Keeps a TokenList of registered tokens and runs a string through them. Parse passes the output
 * of one token's Replace into the next and skips Disabled and Error tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace norvetor.Shared.Text.ReplacementTokens
{
    public class TokenProcessor
    {
        private TokenList tokenList = new TokenList();
        /// <summary>
        /// Stores the given list as is. With a null list, Parse and SetTokenState throw.
        /// </summary>
        public TokenProcessor(TokenList tokens)
        {
            tokenList = tokens;
        }

        public TokenProcessor()
        { }

        public TokenList Tokens
        {
            get { return this.tokenList;  }
        }

        public void RegisterToken(IReplacementToken token)
        {
            // Dictionary.Add throws on a duplicate key, so each Token text can be registered only
            // once.
            if (token != null)
                tokenList.Add(token.Token, token);
            else throw new NullReferenceException("A null token cannot be registered.");
        }

        public void SetTokenState(IReplacementToken token, TokenStates tokenState)
        {
            if (token == null)
                throw new NullReferenceException("A null token cannot be passed to the SetTokenState method.");

            if (tokenList == null)
                throw new NullReferenceException("There is no token list to operate on.  Please be sure the token list is populated before attempting to set the state of a registered token.");

            // Throws KeyNotFoundException for a token not registered under its current Token text.
            // For TokenBase tokens this assignment does not reach SubTokenBase children.
            tokenList[token.Token].State = tokenState;
        }

        public string Parse(string tokenizedString)
        {
            if (tokenList == null || tokenList.Count < 1)
                throw new InvalidOperationException("No tokens have been registered to parse the tokenized string with.");

            // Each token receives the text as already changed by the tokens enumerated before it.
            foreach(KeyValuePair<string, IReplacementToken> replacementToken in tokenList)
            {
                if (replacementToken.Value != null && replacementToken.Value.State != TokenStates.Disabled && replacementToken.Value.State != TokenStates.Error)
                    tokenizedString = replacementToken.Value.Replace(tokenizedString);
            }
            return tokenizedString;
        }
    }
}

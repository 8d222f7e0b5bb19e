/*
 * Abstract token that owns a nested TokenList of child tokens and a passthrough flag. A state
 * change made through SetTokenState, including the Loading state set by Load, is copied onto every
 * non-null child.
 */
using System.Collections.Generic;

namespace norvetor.Shared.Text.ReplacementTokens
{
    public abstract class SubTokenBase : TokenBase
    {
        bool allowPassthrough = true;
        protected virtual void Load()
        {
            SetTokenState(TokenStates.Loading);
        }

        TokenList tokenList = new TokenList();
        public TokenList Tokens {
            get { return this.tokenList; }
          set { this.tokenList = value; }
        }

        /// <summary>
        /// Only this method cascades. Assigning State writes the base field directly and leaves the
        /// children unchanged. A null Tokens list is skipped.
        /// </summary>
        public override void SetTokenState(TokenStates tokenState)
        {
            base.SetTokenState(tokenState);

            if (tokenList != null && tokenList.Count > 0)
            {
                foreach (KeyValuePair<string, IReplacementToken> token in tokenList)
                    if (token.Value != null)
                        token.Value.State = tokenState;
            }
        }

    public bool AllowPassthrough
    {
        get { return allowPassthrough; }
        set { allowPassthrough = value; }
    }
    }
}

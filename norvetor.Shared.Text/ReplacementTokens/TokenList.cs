/*
 * Dictionary of tokens, keyed by each token's Token text when added through RegisterToken.
 */
using System.Collections.Generic;

namespace norvetor.Shared.Text.ReplacementTokens
{
    public class TokenList : Dictionary<string, IReplacementToken>
    {
    }
}

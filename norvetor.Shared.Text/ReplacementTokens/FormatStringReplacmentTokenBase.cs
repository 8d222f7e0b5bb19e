/*
 * Abstract token base that adds a settable FormatString property to TokenBase.
 */
using System;

namespace norvetor.Shared.Text.ReplacementTokens
{
    public abstract class FormatStringReplacmentTokenBase : TokenBase, IFormatStringReplacementToken
    {
        public String FormatString
        {
	        get;
            set;
        }
    }
}

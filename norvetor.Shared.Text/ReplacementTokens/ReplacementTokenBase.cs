/*
 * Abstract token base that adds nothing to TokenBase, so descendants still supply name,
 * description and token text.
 */
namespace norvetor.Shared.Text.ReplacementTokens
{
    public abstract class ReplacementTokenBase : TokenBase
    { }
}

/*
 * Keeps one shared, static list of replacement tokens and parses strings against it. The list
 * fills itself with the default tokens the first time it is read while empty. Parse hands that
 * list to a TokenProcessor, so every caller in the process sees the same tokens, including any
 * list assigned through Tokens.
 */
using norvetor.Shared.Text.ReplacementTokens;
using norvetor.BingPaper.Utils.ReplacementTokens;

namespace norvetor.BingPaper.Utils
{
    /// <summary>
    /// The TokenManager class provides methods for parsing tokenized strings.
    /// </summary>
    public static class TokenManager
    {
        /// <summary>
        /// Pads numeric values to at least two digits: 5 becomes "05", while 123 milliseconds stays
        /// "123".
        /// </summary>
        public const string DefaultFormat = "{0:00}";

        private static void GetDefaultTokens()
        {
            // Builds a new list instead of filling the existing one, so a list assigned through
            // the setter is dropped here.
            tokens = new TokenList();
            MonthReplacementToken mrt = new MonthReplacementToken(DefaultFormat);
            DayReplacementToken drt = new DayReplacementToken(DefaultFormat);
            YearReplacementToken yrt = new YearReplacementToken(DefaultFormat);
            HourReplacementToken hrt = new HourReplacementToken(DefaultFormat);
            MinuteReplacementToken mnrt = new MinuteReplacementToken(DefaultFormat);
            SecondReplacementToken scrt = new SecondReplacementToken(DefaultFormat);
            MillisecondReplacementToken msrt = new MillisecondReplacementToken(DefaultFormat);
            DomainReplacementToken dmrt = new DomainReplacementToken();
            CurrentUserReplacementToken curt = new CurrentUserReplacementToken();
            CurrentUserWithDomainReplacementToken cudrt = new CurrentUserWithDomainReplacementToken();
            // Each entry is keyed by the token's own placeholder string.
            tokens.Add(mrt.Token, mrt);
            tokens.Add(drt.Token, drt);
            tokens.Add(yrt.Token, yrt);
            tokens.Add(hrt.Token, hrt);
            tokens.Add(mnrt.Token, mnrt);
            tokens.Add(msrt.Token, msrt);
            tokens.Add(scrt.Token, scrt);
            tokens.Add(dmrt.Token, dmrt);
            tokens.Add(curt.Token, curt);
            tokens.Add(cudrt.Token, cudrt);
        }

        private static TokenList tokens = new TokenList();
        public static TokenList Tokens
        {
            get
            {
                // An empty list is never returned; assigning an empty list only lasts until the
                // next read, which swaps in the defaults.
                if (tokens.Count == 0) GetDefaultTokens();
                return tokens;
            }
            set { tokens = value; }
        }

        /// <summary>
        /// Throws away any custom tokens and returns the list to the defaults.
        /// </summary>
        public static void LoadTokens()
        {
            tokens.Clear();
            GetDefaultTokens();
        }

        public static string Parse(string tokenizedString)
        {
            // Reads through the property rather than the field, so the defaults are loaded before
            // the first parse.
            TokenProcessor tp = new TokenProcessor(Tokens);
            return tp.Parse(tokenizedString);
        }
        
        private static string stringFormat;
        public static string FormatString {
            get { return stringFormat;}
            set { stringFormat = value; }
        }
    }
}

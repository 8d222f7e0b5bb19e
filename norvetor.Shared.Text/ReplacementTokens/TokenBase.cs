namespace norvetor.Shared.Text.ReplacementTokens
{
    /// <summary>
    /// Base for tokens, which leaves subclasses to supply the name, description and marker text
    /// through the abstract getters.
    /// </summary>
    public abstract class TokenBase : IReplacementToken
    {
        #region Private members

        private TokenStates currentTokenState;
        private string name = string.Empty;
        private string description = string.Empty;
        private bool processed;
        #endregion

        #region Public properties

        /// <summary>
        /// Gets a name that identifies what the token represents/does.
        /// </summary>
        public string Name
        {
            get
            {
                return GetName();
            }
        }

        public string Description
        {
            get
            {
                return GetDescription();
            }
        }
        /// <summary>
        /// Whether or not the token has been processed.
        /// </summary>
        public bool Processed
        {
            get
            {
                return this.processed;
            }
            set
            {
                // Clearing Processed leaves State unchanged; only setting it to true moves the
                // state to Processed.
                SetProcessed(value);
            }
        }

        /// <summary>
        /// The state of the token.
        /// </summary>
        public TokenStates State
        {
            get
            {
                return GetTokenState();
            }
            set
            {
                // The setter writes the field directly, bypassing SetTokenState, so SubTokenBase
                // does not pass this state on to its child tokens.
                this.currentTokenState = value;
            }
        }

        public string Token
        {
            get
            {
                return GetToken();
            }
        }
        #endregion
        #region Public methods, virtual and concrete
        public void SetProcessed(bool processed)
        {
            this.processed = processed;

            if (processed)
                SetTokenState(TokenStates.Processed);
        }

        public virtual string Replace(string tokenizedString)
        {
            // The base does no substitution; overrides are expected to perform the replacement and
            // can call this to mark the token as Processing.
            SetTokenState(TokenStates.Processing);
            return tokenizedString;
        }

        public virtual TokenStates GetTokenState()
        {
            return this.currentTokenState;
        }

        public virtual void SetTokenState(TokenStates tokenState)
        {
            this.currentTokenState = tokenState;
        }

        public string ReplaceValue
        {
            // Passes the token's own marker text through Replace, so reading this property also
            // changes State.
            get { return Replace(Token); }
        }
        public virtual void Initialize()
        {
            SetTokenState(TokenStates.Initializing);
            // ultimately, the purpose of this would be to allow the token to do any necessary initialization. For example, if a token requires a webservice call, this would be an appropriate place to authenticate against the webservice and obtain authentication headers.
        }
        #endregion

        public abstract string GetName();
        public abstract string GetDescription();
        public abstract string GetToken();
    }
}

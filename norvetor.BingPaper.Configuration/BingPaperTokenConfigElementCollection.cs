/*
 * Holds token entries keyed by their token string, creating a token element for each configured
 * item and offering a case-insensitive lookup by that string.
 */
using System;
using System.Configuration;

namespace norvetor.BingPaper.Configuration
{
    public class BingPaperTokenConfigElementCollection : ConfigurationElementCollection
    {
        public BingPaperTokenConfigElementCollection() { }

        protected override ConfigurationElement CreateNewElement()
        {
            return new BingPaperTokenConfigElement();
        }

        /// <summary>
        /// Keys come from Trigger, so uniqueness in this collection is decided by the token text,
        /// not by the entry's name.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((BingPaperTokenConfigElement)element).Trigger;
        }

        /// <summary>
        /// Walks the entries in order and returns the first whose token equals the argument
        /// ignoring case, so "DATE" finds an entry with token "date"; when nothing matches,
        /// including a null argument, it returns null.
        /// </summary>
        public BingPaperTokenConfigElement this[string index]
        {
            get
            {
                BingPaperTokenConfigElement result = null;

                foreach (BingPaperTokenConfigElement item in this)
                {
                    if (item.Trigger.Equals(index, StringComparison.OrdinalIgnoreCase))
                    {
                        result = item;
                        break;
                    }
                }

                return result;
            }
        }
    }
}

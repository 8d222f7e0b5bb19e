using System.Collections.Generic;

namespace norvetor.BingPaper.Utils
{
    /// <summary>
    /// Container to hold a list of supported country codes
    /// </summary>
    public class CountryCodes : SortedDictionary<string, string>
    {
        /// <summary>
        /// Gets the default country code key.
        /// </summary>
        /// <value>The default country code key.</value>
        public string DefaultCountryCodeKey
        {
            // This key must match an entry added in the constructor, or the CurrentCountryCode
            // fallback throws KeyNotFoundException.
            get
            {
                return "United States";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CountryCodes"/> class.
        /// </summary>
        public CountryCodes()
        {
            // Keys are display names and values are the codes sent in the feed's cc parameter.
            // Because the class is a SortedDictionary, the keys enumerate alphabetically.
            this.Add("United States", "us");
            this.Add("Japan", "jp");
            this.Add("China", "cn");
            this.Add("United Kingdom", "uk");
            this.Add("Australia", "au");
            this.Add("New Zealand", "nz");
            this.Add("Germany", "de");
            this.Add("Canada", "ca");
        }
    }
}

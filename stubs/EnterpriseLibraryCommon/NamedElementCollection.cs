// Stand-in for Enterprise Library's NamedElementCollection<T>: only what the bingPaper
// configuration section uses. EnterpriseLibrary.Common is not served here.
using System.Collections.Generic;
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    /// <summary>
    /// A collection of named elements, keyed by name. Its entries are repeated "token" child
    /// elements (a basic map), with no add, remove or clear entries.
    /// </summary>
    /// <typeparam name="T">The element type.</typeparam>
    public class NamedElementCollection<T> : ConfigurationElementCollection, IEnumerable<T>
        where T : NamedConfigurationElement, new()
    {
        /// <summary>
        /// Gets the collection type: a basic map.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        /// <summary>
        /// Gets the name of the child elements.
        /// </summary>
        protected override string ElementName
        {
            get { return "token"; }
        }

        /// <summary>
        /// Returns an enumerator over the elements.
        /// </summary>
        public new IEnumerator<T> GetEnumerator()
        {
            foreach (T element in (ConfigurationElementCollection)this)
                yield return element;
        }

        /// <summary>
        /// Creates a new element.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        /// <summary>
        /// Gets the key of an element: its name.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((T)element).Name;
        }
    }
}

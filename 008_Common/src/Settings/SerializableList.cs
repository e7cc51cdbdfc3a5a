namespace Common.Settings
{
    using global::System;

    using global::System.Collections.Generic;

    using global::System.Xml.Serialization;

    /// <summary>
    /// A list that can be serialised
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    [XmlRoot("List")]
    public class SerializableList<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableList{T}"/> class.
        /// </summary>
        public SerializableList()
        {
            // Parameterless constructor is needed by XmlSerializer to create the object when
            // deserializing.
            List = new List<T>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableList{T}"/> class.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public SerializableList(IEnumerable<T> collection)
        {
            // Copies the items, so later changes to the source collection are not reflected.
            List = new List<T>(collection);
        }

        /// <summary>
        /// Gets or sets the list.
        /// </summary>
        /// <value>The list.</value>
        [XmlArray("Items")]
        public List<T> List { get; set; }
    }
}

/*
 * Gives a generic dictionary an XML form that XmlSerializer can write and read back. WriteXml
 * emits one Item element per entry, with Key and Value children each serialized by an
 * XmlSerializer for that type. ReadXml walks the same layout and adds each entry back. The indexer
 * returns a default for missing keys instead of throwing, and adds missing keys on write.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace Bots.TestBench.Util
{
    [Serializable()]
    [XmlRoot("SerialDictionary")]
    public class SerialDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>, IXmlSerializable
    {

        #region Constructors
        public SerialDictionary()
            : base()
        { }

        public SerialDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        { }

        public SerialDictionary(IEqualityComparer<TKey> comparer)
            : base(comparer)
        { }

        public SerialDictionary(int capacity)
            : base(capacity)
        { }

        public SerialDictionary(int capacity, IEqualityComparer<TKey> comparer)
            : base(capacity, comparer)
        { }
        #endregion

        #region ISerializable Members
        /// <summary>
        /// Lets ISerializable-based deserialization rebuild the entries through the base Dictionary
        /// constructor.
        /// </summary>
        protected SerialDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        #endregion

        #region IXmlSerializable Members
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader xr)
        {

            // An empty element such as <SerialDictionary/> has no children and no separate end
            // tag, so the reader only steps past it.
            if (xr.IsEmptyElement)
            {
                xr.Read();
                return;
            }

            XmlSerializer keySer = new XmlSerializer(typeof(TKey));
            XmlSerializer valSer = new XmlSerializer(typeof(TValue));

            xr.Read();
            // Each pass consumes one Item, and the loop stops at the wrapper's end tag, which the
            // final ReadEndElement consumes.
            while (xr.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                xr.ReadStartElement("Item");

                xr.ReadStartElement("Key");
                TKey k = (TKey)keySer.Deserialize(xr);
                xr.ReadEndElement();

                xr.ReadStartElement("Value");
                TValue v = (TValue)valSer.Deserialize(xr);
                xr.ReadEndElement();

                // Add throws on a repeated key, so a document listing the same Key twice fails to
                // load.
                this.Add(k, v);

                xr.ReadEndElement();
                // Skips whitespace between items so that NodeType shows the next Item or the end
                // tag.
                xr.MoveToContent();
            }
            xr.ReadEndElement();

        }

        public void WriteXml(System.Xml.XmlWriter xw)
        {

            XmlSerializer keySer = new XmlSerializer(typeof(TKey));
            XmlSerializer valSer = new XmlSerializer(typeof(TValue));

            // The caller writes the wrapper element, so only the Item children are written here.
            foreach (TKey k in this.Keys)
            {
                xw.WriteStartElement("Item");

                xw.WriteStartElement("Key");
                keySer.Serialize(xw, k);
                xw.WriteEndElement();

                xw.WriteStartElement("Value");
                valSer.Serialize(xw, this[k]);
                xw.WriteEndElement();

                xw.WriteEndElement();
            }


        }
        #endregion

      /// <summary>
      /// This hides rather than overrides the base indexer, so code holding a plain Dictionary
      /// reference still throws on missing keys.
      /// </summary>
      public new TValue this[TKey key]
      {
        get
        {
          if (Keys.Contains(key))
          {
            return base[key];
          }
          // For example, a missing key yields null for a reference type or 0 for int.
          return default(TValue);
        }
        set
        {
          if (Keys.Contains(key))
          {
            base[key] = value;
          }
          else
          {
            Add(key, value);
          }
        }
      }
    }
}

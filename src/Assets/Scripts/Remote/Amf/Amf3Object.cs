/*
 * An AMF3 object: its class definition and a name-to-value map; the default constructor uses
 * Amf3ClassDef.Anonymous.
 */
using System.Collections.Generic;

namespace Amf
{
	public class Amf3Object
	{
		public Amf3Object()
			: this(Amf3ClassDef.Anonymous)
		{
		}

		public Amf3Object(Amf3ClassDef classDef)
		{
			this.ClassDef = classDef;
			this.Properties = new Dictionary<string, object>();
		}

		public Amf3ClassDef ClassDef { get; set; }
		public IDictionary<string, object> Properties { get; private set; }

		public object this[string key]
		{
			get
			{
				object value;
				// A missing key reads as null instead of throwing; setting a key overwrites it.
				return this.Properties.TryGetValue(key, out value) ? value : null;
			}
			set
			{
				this.Properties[key] = value;
			}
		}
	}
}

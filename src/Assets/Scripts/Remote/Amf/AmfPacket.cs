/*
 * Holds one AMF message as data only: its headers, each with a name, a must-understand flag and a
 * value, and its bodies.
 */
using System.Collections.Generic;

namespace Amf
{
	public class AmfHeader
	{
		public string Name;
		public bool MustUnderstand;
		public object Content;
	}

	public class AmfBody
	{
		public string Target;
		public string Response;
		public object Content;
	}

	public class AmfPacket
	{
		public List<AmfHeader> Headers = new List<AmfHeader>();
		public List<AmfBody> Bodies = new List<AmfBody>();
	}
}

/*
 * Builds one AMF call: the target is "service.method", and ToPacket puts every global header and a
 * single body, with response "/1", holding only the parameters' dense part.
 */
using System.Collections.Generic;

namespace Amf
{
	public delegate void OnResponseDelegate(object data);

	public class AMFRequest
	{
		private static List<AmfHeader> _globalHeaders = new List<AmfHeader>();

		public OnResponseDelegate successHandler;
		public OnResponseDelegate failHandler;

		private string _target;
		private Amf3Array _parameters;

		public AMFRequest(string service, string method, Amf3Array parameters)
		{
			_target = service + "." + method;
			_parameters = parameters;
		}

		public static void addGlobalHeader(string name, bool mustUnderstand, object value)
		{
			// Adding a name again replaces the earlier header and moves it to the end.
			_globalHeaders.RemoveAll(header => header.Name == name);
			_globalHeaders.Add(new AmfHeader { Name = name, MustUnderstand = mustUnderstand, Content = value });
		}

		public AmfPacket ToPacket()
		{
			AmfPacket packet = new AmfPacket();
			packet.Headers.AddRange(_globalHeaders);
			packet.Bodies.Add(new AmfBody { Target = _target, Response = "/1", Content = _parameters.DenseArray });
			return packet;
		}
	}
}

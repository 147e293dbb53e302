/*
 * Each Call starts its own POST coroutine, so several requests can be in flight, and each sends
 * the headers set through AddHeader. A network error or an onStatus reply goes to fail, which logs
 * it and passes a string to failHandler. Any other reply goes to successHandler as an AMFResponse.
 */
using System.Collections;

using UnityEngine;

using Amf;

// Posts AMF requests to the AMFPHP gateway at url and hands the reply to the request's handlers.
public class RemoteManager : MonoBehaviour
{
	public string url;

	private Hashtable _headers = new Hashtable();

	public void AddHeader(string name, string value)
	{
		_headers[name] = value;
	}

	public void Call(AMFRequest request)
	{
		StartCoroutine(send(request));
	}

	private IEnumerator send(AMFRequest request)
	{
		WWW www = new WWW(url, AmfCodec.Encode(request.ToPacket()), _headers);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			fail(request, www.error);
			yield break;
		}

		AmfBody body = AmfCodec.Decode(www.bytes).Bodies[0];

		if (body.Target.EndsWith("/onStatus"))
		{
			object fault = Resolver.Resolve(body.Content, "faultString");
			// A fault without a faultString is reported as its whole content, turned into text.
			fail(request, (fault ?? body.Content).ToString());
		}
		else if (request.successHandler != null)
		{
			request.successHandler(new AMFResponse(body));
		}
	}

	private void fail(AMFRequest request, string error)
	{
		Debug.Log("RemoteManager:: call failed: " + error);

		if (request.failHandler != null)
		{
			request.failHandler(error);
		}
	}
}

/*
 * Carries one decoded body; success handlers read body.Content from it.
 */
namespace Amf
{
	public class AMFResponse
	{
		public AmfBody body;

		public AMFResponse(AmfBody body)
		{
			this.body = body;
		}
	}
}

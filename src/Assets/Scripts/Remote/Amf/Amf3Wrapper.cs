/*
 * Holds one AMF3 message's value, unwrapped by the codec on writing; null content prints as
 * "null".
 */
namespace Amf
{
	public class Amf3Wrapper
	{
		public Amf3Wrapper(object content)
		{
			this.Content = content;
		}

		public object Content { get; private set; }

		public override string ToString()
		{
			return this.Content == null ? "null" : this.Content.ToString();
		}
	}
}

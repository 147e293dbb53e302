/*
 * Encodes AMF packets with AmfCodec and decodes them again, or decodes hand-written bytes. The
 * tests check that AMF3 values keep their types, shared instances and back references, and that an
 * AMFRequest becomes a packet with its target, parameters and global header.
 */
using System.Collections.Generic;
using Amf;
using Xunit;

public class AmfCodecTests
{
	/// <summary>
	/// Sends one value through a whole packet: a body with a response target is encoded, then
	/// decoded. The decoded body holds the value in an Amf3Wrapper, which is unwrapped for the
	/// caller once the target is checked.
	/// </summary>
	private static object roundTrip(object content)
	{
		AmfPacket packet = new AmfPacket();
		packet.Bodies.Add(new AmfBody { Target = "/1/onResult", Response = "", Content = content });
		AmfBody body = AmfCodec.Decode(AmfCodec.Encode(packet)).Bodies[0];
		Assert.Equal("/1/onResult", body.Target);
		return ((Amf3Wrapper)body.Content).Content;
	}

	[Fact]
	public void ScalarsKeepTheirAmf3Types()
	{
		List<object> values = (List<object>)((Amf3Array)roundTrip(new List<object> {
			null, true, false, 5, -1, -0x10000000, 0x10000000, 5.0, 0.25, "", "zażółć" })).DenseArray;

		// 0x10000000 is 2^28, one past the largest integer AMF3 writes as an integer (its range is
		// -2^28 to 2^28-1). So it comes back as a double, while -0x10000000, the smallest, stays
		// an int.
		Assert.Equal(new object[] { null, true, false, 5, -1, -0x10000000, (double)0x10000000, 5.0, 0.25, "", "zażółć" }, values.ToArray());
		// 5.0 must stay a double and not be narrowed to the int 5.
		Assert.IsType<double>(values[7]);
	}

	[Fact]
	public void ArraysAndObjectsRoundTripWithSharedInstances()
	{
		Amf3ClassDef levelVO = new Amf3ClassDef("com.torlatec.bubbleShooter.model.vo.LevelVO", new[] { "number", "stars" }, false, false);
		Amf3Object level = new Amf3Object(levelVO);
		level["number"] = 3;
		level["stars"] = new Amf3Array(new object[] { 100, 200 });
		Amf3Object anonymous = new Amf3Object();
		anonymous["fbId"] = "42";
		anonymous["password"] = "42";
		Amf3Array reply = new Amf3Array(new object[] { level, level, anonymous });
		reply.AssociativeArray["lives"] = 4.0;

		Amf3Array decoded = (Amf3Array)roundTrip(reply);

		Assert.Equal(4.0, Resolver.Resolve(decoded, "lives"));
		Amf3Object first = (Amf3Object)decoded.DenseArray[0];
		// level was put in twice and decodes as one object in both slots, so the second was
		// written as a reference.
		Assert.Same(first, decoded.DenseArray[1]);
		Assert.Equal(levelVO, first.ClassDef);
		Assert.Equal(3, first["number"]);
		Assert.Equal(new object[] { 100, 200 }, ((Amf3Array)first["stars"]).DenseArray);
		Amf3Object second = (Amf3Object)decoded.DenseArray[2];
		// An Amf3Object made without a class definition decodes as anonymous, with an empty class
		// name, and its keys keep the order they were set in.
		Assert.Equal("", second.ClassDef.Name);
		Assert.Equal(new[] { "fbId", "password" }, second.Properties.Keys);
		Assert.Equal("42", Resolver.Resolve(second, "password"));
		// Resolve gives null for a key the object lacks instead of throwing.
		Assert.Null(Resolver.Resolve(second, "missing"));
	}

	[Fact]
	public void DecodesStringObjectAndTraitReferences()
	{
		// A packet written by hand so that later values refer back to earlier ones instead of
		// repeating them.
		byte[] data = {
			0x00, 0x03, 0x00, 0x00, 0x00, 0x01,
			0x00, 0x01, (byte)'a', 0x00, 0x02, (byte)'/', (byte)'1', 0xFF, 0xFF, 0xFF, 0xFF,
			0x11, 0x09, 0x09, 0x01,
			0x0A, 0x13, 0x09, (byte)'x', (byte)'.', (byte)'V', (byte)'O', 0x03, (byte)'n', 0x06, 0x05, (byte)'h', (byte)'i',
			0x0A, 0x01, 0x06, 0x04,
			0x0A, 0x02,
			0x06, 0x00 };

		IList<object> items = ((Amf3Array)((Amf3Wrapper)AmfCodec.Decode(data).Bodies[0].Content).Content).DenseArray;

		Amf3Object first = (Amf3Object)items[0], second = (Amf3Object)items[1];
		Assert.Equal("x.VO", first.ClassDef.Name);
		// Three kinds of back reference are checked here. The second object shares the first's
		// class definition, items[2] is the first object itself, and items[3] is the class name
		// string reused.
		Assert.Same(first.ClassDef, second.ClassDef);
		Assert.Equal("hi", second["n"]);
		Assert.Same(first, items[2]);
		Assert.Equal("x.VO", items[3]);
	}

	[Fact]
	public void RequestCarriesTargetParametersAndGlobalHeader()
	{
		Amf3Object user = new Amf3Object();
		user["fbId"] = "7";
		// addGlobalHeader is static, so the header goes out with every packet that ToPacket builds
		// afterwards, next to the request's own body.
		AMFRequest.addGlobalHeader("data", false, user);
		Amf3Array parameters = new Amf3Array();
		parameters.DenseArray.Add(12);
		parameters.DenseArray.Add(true);

		AmfPacket packet = AmfCodec.Decode(AmfCodec.Encode(new AMFRequest("UserService", "saveUserCurrency", parameters).ToPacket()));

		AmfHeader header = Assert.Single(packet.Headers);
		Assert.Equal("data", header.Name);
		Assert.False(header.MustUnderstand);
		Assert.Equal("7", Resolver.Resolve(header.Content, "fbId"));
		// The body target joins service and method with a dot, and the response is "/1".
		Assert.Equal("UserService.saveUserCurrency", packet.Bodies[0].Target);
		Assert.Equal("/1", packet.Bodies[0].Response);
		Assert.Equal(new object[] { 12, true }, ((Amf3Array)((Amf3Wrapper)packet.Bodies[0].Content).Content).DenseArray);
	}
}

using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class EngineMediaTests
{
	[Fact]
	public void OrthographicCameraMapsScreenAndWorldBothWays()
	{
		Driver.Reset();
		GameObject holder = new GameObject("camera");
		holder.tag = "MainCamera";
		holder.transform.position = new Vector3(1f, 2f, -10f);
		Camera camera = holder.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 5f;
		Assert.Same(camera, Camera.mainCamera);

		Vector3 corner = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10f));
		Assert.Equal(new Vector3(1f + 5f * Screen.width / Screen.height, 7f, 0f), corner);
		Assert.Equal(new Vector3(Screen.width, Screen.height, 10f), camera.WorldToScreenPoint(corner));

		Ray ray = camera.ScreenPointToRay(new Vector3(Screen.width / 2, 0f, 0f));
		Assert.Equal(new Vector3(1f, -3f, -10f + camera.nearClipPlane), ray.origin);
		Assert.Equal(Vector3.forward, ray.direction);

		camera.enabled = false;
		Assert.Null(Camera.main);
	}

	[Fact]
	public void WwwGetsAndPostsOverHttp()
	{
		int port = FreePort();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(() =>
		{
			for (int i = 0; i < 3; i++)
			{
				HttpListenerContext context = listener.GetContext();
				string body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
				byte[] answer = Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + context.Request.ContentType + " " + body);
				context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}
		});
		string url = "http://127.0.0.1:" + port + "/";

		WWW get = Await(new WWW(url + "config"));
		Assert.Null(get.error);
		Assert.Equal("GET  ", get.text);

		Hashtable headers = new Hashtable();
		headers["Content-Type"] = "application/x-amf";
		WWW post = Await(new WWW(url + "gateway", Encoding.UTF8.GetBytes("amf"), headers));
		Assert.Equal("POST application/x-amf amf", post.text);

		Assert.Equal("404 Not Found", Await(new WWW(url + "missing")).error);
		listener.Stop();
	}

	[Fact]
	public void WwwTrustsTheLoopbackServersOwnCertificateAndSizesItsPicture()
	{
		using (GameServerStub.GameServer game = GameServerStub.GameServer.Start())
		{
			WWW picture = Await(new WWW(game.BaseUrl + "/1234/picture"));
			Assert.Null(picture.error);
			Assert.Equal(16, picture.texture.width);
			Assert.Equal(16, picture.texture.height);
		}
	}

	[Fact]
	public void WwwReportsARefusedConnection()
	{
		WWW www = Await(new WWW("http://127.0.0.1:" + FreePort() + "/"));
		Assert.False(string.IsNullOrEmpty(www.error));
		Assert.Equal("", www.text);
	}

	private static WWW Await(WWW www)
	{
		Assert.True(SpinWait.SpinUntil(() => www.isDone, 10000));
		return www;
	}

	private static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}
}

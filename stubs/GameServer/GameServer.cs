// The game server stand-in, not the real server: https on 127.0.0.1 (self-signed certificate and free port chosen
// at start) serving the API config, the AMF gateway (mobile and Facebook), random friends and profile pictures.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Amf;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServerStub
{
	public sealed class GameServer : IDisposable
	{
		public const string API_CONFIG_PATH = "/bubbleage_json.php";
		public const string MOBILE_GATEWAY_PATH = "/bubbleShooterMobi/gateway.php";
		public const string FACEBOOK_GATEWAY_PATH = "/bubbleShooter/gateway.php";
		public const string RANDOM_FRIENDS_PATH = "/return_friends.php";

		private static readonly byte[] PICTURE = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAIAAACQkWg2AAAAFklEQVR42mM4sSCKJMQwqmFUw/DVAACpb8IQURpj5QAAAABJRU5ErkJggg==");

		private WebApplication _app;

		public string BaseUrl { get; private set; }
		public string ApiConfigUrl { get { return BaseUrl + API_CONFIG_PATH; } }
		private GameServices _services;

		public static GameServer Start()
		{
			GameServer server = new GameServer();
			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.Logging.ClearProviders();
			X509Certificate2 certificate = createCertificate();
			builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, 0, listen => listen.UseHttps(certificate)));
			server._app = builder.Build();
			server._app.Run(server.handle);
			server._app.Start();
			string address = server._app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			server.BaseUrl = address.Replace("[::1]", "127.0.0.1").TrimEnd('/');
			server._services = new GameServices(Path.Combine(AppContext.BaseDirectory, "data.json"), server.BaseUrl);
			return server;
		}

		public void Dispose()
		{
			_app.StopAsync().Wait();
			((IDisposable)_app).Dispose();
		}

		private static X509Certificate2 createCertificate()
		{
			using (RSA key = RSA.Create(2048))
			{
				CertificateRequest request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
				names.AddIpAddress(IPAddress.Loopback);
				names.AddDnsName("localhost");
				request.CertificateExtensions.Add(names.Build());
				using (X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
				{
					return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
				}
			}
		}

		private async Task handle(HttpContext context)
		{
			HttpRequest request = context.Request;
			HttpResponse response = context.Response;
			string path = request.Path.Value ?? string.Empty;
			if (path == API_CONFIG_PATH)
			{
				response.ContentType = "application/json";
				await response.WriteAsync(_services.ApiConfigJson());
			}
			else if (request.Method == "POST" && (path == MOBILE_GATEWAY_PATH || path == FACEBOOK_GATEWAY_PATH))
			{
				MemoryStream body = new MemoryStream();
				await request.Body.CopyToAsync(body);
				byte[] reply = AmfCodec.Encode(_services.Handle(AmfCodec.Decode(body.ToArray())));
				response.ContentType = "application/x-amf";
				await response.Body.WriteAsync(reply, 0, reply.Length);
			}
			else if (path == RANDOM_FRIENDS_PATH)
			{
				response.ContentType = "text/xml";
				await response.WriteAsync(_services.RandomFriendsXml(request.Query["access_token"]));
			}
			else if (path.EndsWith("/picture"))
			{
				response.ContentType = "image/png";
				await response.Body.WriteAsync(PICTURE, 0, PICTURE.Length);
			}
			else
			{
				response.StatusCode = 404;
			}
		}
	}
}

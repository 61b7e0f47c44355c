/*
 * Runs Advertisement against a local HTTP file server and checks what it shows and what a tap
 * opens. FileServer answers from a background thread and counts requests, FramesUntil steps the
 * scene until a condition holds, and Ad builds the object with its server field set.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class AdvertisementTests : Scene
{
	// Serves a folder on 127.0.0.1, as the ad server stand-in's static file server does.
	sealed class FileServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string url;
		public int served;

		public FileServer(string root)
		{
			// Binding to port 0 lets the OS pick a free port; the probe is stopped so HttpListener
			// can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add(url + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
					string file = Path.Combine(root, context.Request.Url.AbsolutePath.TrimStart('/'));
					// A missing file and an empty one both get a 404 with no body.
					byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
					context.Response.StatusCode = body.Length > 0 ? 200 : 404;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
					// Counted after the response is closed, so served > 0 means at least one reply
					// has gone out.
					Interlocked.Increment(ref served);
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose() { listener.Close(); }
	}

	static void FramesUntil(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		// Gives up silently after ten seconds; the assertions that follow then fail instead.
		while (!done() && clock.Elapsed.TotalSeconds < 10)
		{
			Frames(1);
			Thread.Sleep(5);
		}
	}

	static GameObject Ad(string server)
	{
		return Build("Ad", o => Add<Advertisement>(o, "_serverName", server));
	}

	[Fact]
	public void TheAdIsShownTopRightWithAColliderAndATapOpensItsLink()
	{
		using (FileServer server = new FileServer(Path.Combine(AppContext.BaseDirectory, "adserver")))
		{
			GameObject ad = Ad(server.url);
			// Waits for the collider, which the test takes as the sign that loading finished.
			FramesUntil(() => ad.GetComponent<BoxCollider>() != null);

			Bounds shown = ad.renderer.bounds;
			Assert.Equal(128, ad.renderer.material.mainTexture.width);
			Assert.Equal("Unlit/Transparent", ad.renderer.material.shader.name);
			Assert.Equal(new Vector3(1, 0.5f, 0), shown.size);
			Assert.Equal(4, shown.max.x, 3);
			Assert.Equal(3, shown.max.y, 2);

			// (3.5, 2.75) lies inside the shown bounds, which run from x 3 to 4 and y 2.5 to 3.
			Tap(ScreenOf(new Vector3(3.5f, 2.75f, 0)));
			Assert.Equal("http://127.0.0.1/cars", Application.openedURL);
		}
	}

	[Fact]
	public void AnAdWithoutAnImageShowsNothing()
	{
		string root = Path.Combine(Path.GetTempPath(), "adserver-" + Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(root, "adv2"));
		File.WriteAllText(Path.Combine(root, "adv2/carsinsandbox"), "<advs><adv link='http://127.0.0.1/cars'/></advs>");
		using (FileServer server = new FileServer(root))
		{
			GameObject ad = Ad(server.url);
			// Waits for the first request, then gives the reply time to arrive and two frames to
			// be handled.
			FramesUntil(() => server.served > 0);
			Thread.Sleep(100);
			Frames(2);

			Assert.Null(ad.GetComponent<Physics2dSprite>());
			Assert.Null(ad.GetComponent<BoxCollider>());
			Tap(ScreenOf(new Vector3(3.5f, 2.75f, 0)));
			Assert.Null(Application.openedURL);
		}
	}
}

// Replaces the mod's version server (a small working replacement). It listens on 127.0.0.1 and
// answers every GET, proxied or direct, with the SHA-256 of the DLL file it is given, as the
// lower-case hex that MelonAssembly.Hash holds. Usage: VersionServer PORT PATH-TO-DLL
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace VersionServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			TcpListener listener = Start(int.Parse(args[0]), args[1]);
			Console.WriteLine("Version server on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
			Task.Delay(-1).Wait();
		}

		/// <summary>
		/// Starts answering on the port (0 picks a free one) and returns the listener; Stop ends it.
		/// </summary>
		public static TcpListener Start(int port, string dll)
		{
			string signature = Convert.ToHexStringLower(SHA256.HashData(File.ReadAllBytes(dll)));
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Task.Run(async () =>
			{
				while (true)
				{
					TcpClient client;
					try { client = await listener.AcceptTcpClientAsync(); }
					catch (Exception) { return; }
					_ = Task.Run(() => Answer(client, signature));
				}
			});
			return listener;
		}

		static void Answer(TcpClient client, string signature)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string line;
				while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }
				byte[] body = Encoding.ASCII.GetBytes(signature);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
			}
		}
	}
}

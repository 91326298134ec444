// Stand-in for the game's server: the command line, the server-info HTTP endpoint that the
// client's GameValidator posts to, and the TCP listener of the game server. Listens on 127.0.0.1
// only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
	public sealed class Server
	{
		public const int ServerBuild = 1;

		public GameData GameData;
		public Accounts Accounts;
		/// <summary>
		/// The game version the server runs; a client reporting a lower one is out of date. 0 by
		/// default, the version the boot scene's ManagerInit holds.
		/// </summary>
		public int GameVersion;
		public bool Maintenance;
		/// <summary>
		/// The version ("av") the last server-info request reported.
		/// </summary>
		public int LastClientVersion;
		public int HttpPort;
		public int TcpPort;

		const string Usage = "usage: GameServer [--http-port N] [--tcp-port N] [--data FILE] [--game-version N] [--maintenance] [--account EMAIL:PASSWORD[:NAME[:ROLE]]]...";

		public static int Main(string[] args)
		{
			var server = new Server { HttpPort = 8080, TcpPort = 10100 };
			string dataPath = Path.Combine(AppContext.BaseDirectory, "gamedata.json");
			var seeded = new List<string>();
			try
			{
				for (int i = 0; i < args.Length; i++)
				{
					switch (args[i])
					{
						case "--http-port": server.HttpPort = int.Parse(args[++i]); break;
						case "--tcp-port": server.TcpPort = int.Parse(args[++i]); break;
						case "--data": dataPath = args[++i]; break;
						case "--game-version": server.GameVersion = int.Parse(args[++i]); break;
						case "--maintenance": server.Maintenance = true; break;
						case "--account": seeded.Add(args[++i]); break;
						default: throw new ArgumentException("unknown argument " + args[i]);
					}
				}
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine(Usage);
				return 2;
			}

			server.GameData = GameData.Load(dataPath);
			server.Accounts = new Accounts(server.GameData);
			foreach (string entry in seeded)
			{
				string[] parts = entry.Split(':');
				if (parts.Length < 2)
				{
					Console.Error.WriteLine(Usage);
					return 2;
				}
				ServerAccount account = server.Accounts.Create(parts.Length > 2 ? parts[2] : null, parts[0], parts[1]);
				account.Role = parts.Length > 3 ? parts[3] : null;
			}

			var http = new TcpListener(IPAddress.Loopback, server.HttpPort);
			var tcp = new TcpListener(IPAddress.Loopback, server.TcpPort);
			http.Start();
			tcp.Start();
			server.HttpPort = ((IPEndPoint)http.LocalEndpoint).Port;
			server.TcpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;

			Console.WriteLine("Game data version {0}: {1} bytes compressed, SHA1 {2}", server.GameData.Version, server.GameData.Compressed.Length, Convert.ToHexString(server.GameData.Hash));
			// One line a test can read the chosen ports from.
			Console.WriteLine("GameServer listening http-port={0} tcp-port={1}", server.HttpPort, server.TcpPort);
			Console.Out.Flush();

			new Thread(() => server.AcceptLoop(http, server.ServeHttp)) { IsBackground = true }.Start();
			server.AcceptLoop(tcp, server.ServeGame);
			return 0;
		}

		void AcceptLoop(TcpListener listener, Action<TcpClient> serve)
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() =>
				{
					try
					{
						using (client)
							serve(client);
					}
					catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
					{
					}
					catch (Exception e)
					{
						Console.WriteLine("connection {0} ended by an error: {1}", client.Client.RemoteEndPoint, e);
					}
				}) { IsBackground = true }.Start();
			}
		}

		void ServeGame(TcpClient client)
		{
			string name = "tcp " + client.Client.RemoteEndPoint;
			Console.WriteLine("[{0}] connected", name);
			var session = new Session(client.GetStream(), name, this);
			try
			{
				session.Run();
			}
			finally
			{
				Accounts.SetOffline(session);
			}
			Console.WriteLine("[{0}] closed", name);
		}

		/// <summary>
		/// One HTTP request per connection: the server-info query string, naming this server's TCP
		/// port, whatever the path. The form's fields (ag, pi, av, st) are logged and av is kept.
		/// </summary>
		void ServeHttp(TcpClient client)
		{
			NetworkStream stream = client.GetStream();
			string head = ReadHead(stream);
			if (head == null)
				return;
			string[] lines = head.Split("\r\n");
			int length = 0;
			foreach (string line in lines)
				if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
					length = int.Parse(line.Substring(15).Trim());
			var body = new byte[length];
			for (int read = 0, n; read < length; read += n)
				if ((n = stream.Read(body, read, length - read)) <= 0)
					return;

			var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
			int version;
			if (int.TryParse(form["av"], out version))
				LastClientVersion = version;
			Console.WriteLine("[http] {0} ag={1} pi={2} av={3} st={4}", lines[0], form["ag"], form["pi"], form["av"], form["st"]);

			string info = string.Format("RelayServer=127.0.0.1&RelayPort=0&InstanceServer=127.0.0.1&InstancePort={0}&AssetServer=http://127.0.0.1:{1}&ReceiptValidationServer=&ReceiptValidationServerMode=1&MaintenanceMode={2}",
				TcpPort, HttpPort, Maintenance ? "True" : "False");
			byte[] content = Encoding.UTF8.GetBytes(info);
			byte[] header = Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: {0}\r\nConnection: close\r\n\r\n", content.Length));
			stream.Write(header, 0, header.Length);
			stream.Write(content, 0, content.Length);
		}

		/// <summary>
		/// The request line and headers, up to the blank line; null if the client closes first.
		/// </summary>
		static string ReadHead(Stream stream)
		{
			var head = new StringBuilder();
			while (head.Length < 4 || head[head.Length - 4] != '\r' || head[head.Length - 3] != '\n' || head[head.Length - 2] != '\r' || head[head.Length - 1] != '\n')
			{
				int b = stream.ReadByte();
				if (b < 0 || head.Length > 65536)
					return null;
				head.Append((char)b);
			}
			return head.ToString(0, head.Length - 4);
		}
	}
}

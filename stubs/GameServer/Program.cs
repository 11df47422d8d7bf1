// Stand-in for the game's web server (a game server is not rebuilt): users, scores, achievements
// and quest stars kept in memory, answering api.php?cmd=NAME the way the game reads it, and a
// sign-in service stand-in with one VK and one Facebook account.
using System;
using System.Globalization;
using System.Net;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
			// A social sign-in's access token lasts this many seconds; without the argument it never
			// expires.
			TimeSpan? tokenLifetime = args.Length > 1 ? TimeSpan.FromSeconds(double.Parse(args[1], CultureInfo.InvariantCulture)) : (TimeSpan?)null;
			using (Server server = new Server(prefix, tokenLifetime))
			{
				Console.WriteLine("game server stand-in listening on " + prefix);
				server.Wait();
			}
			return 0;
		}
	}
}

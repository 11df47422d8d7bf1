// Stand-in for the game's web server (not written yet).
namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			return 0;
		}
	}
}

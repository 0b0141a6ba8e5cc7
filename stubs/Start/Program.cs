// The start: stands in for the game starting under MelonLoader. It loads the built mod through
// the loader stand-in and runs a few frames.
using System;
using System.IO;
using MelonLoader;

namespace Start
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Competitive.dll");
			MelonMod mod = Loader.Load(path);
			for (int frame = 0; frame < 3; frame++)
				mod.OnLateUpdate();
			return 0;
		}
	}
}

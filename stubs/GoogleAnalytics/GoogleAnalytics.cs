// Stand-in for the Google Analytics plug-in: a page view is printed as
// "[analytics] page view <path>" on the engine stand-in's output.
namespace Google {
	public static class analytics {
		public static void logPageView(string path) {
			UnityEngine.Engine.Print("[analytics] page view " + path);
		}
	}
}

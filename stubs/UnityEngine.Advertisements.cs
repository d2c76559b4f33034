// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network, so no ad is ever ready or showing.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isShowing { get { return false; } }

		public static bool IsReady()
		{
			return false;
		}

		public static void Show()
		{
		}
	}
}

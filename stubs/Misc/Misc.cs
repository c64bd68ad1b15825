// Stand-ins for small plugins: the Blur image effect, Heyzap's banner, UniRate and SpriteMask; they keep what is set, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class Blur : MonoBehaviour {}
}

namespace Heyzap {
	public static class HZBannerAd {
		public static void Hide() { AlleTro.Bridge.Write("HZBannerAd.Hide"); }
	}
}

public class UniRate {
	public static readonly UniRate Instance = new UniRate();
	public void RateIfNetworkAvailable() { AlleTro.Bridge.Write("UniRate.RateIfNetworkAvailable"); }
}

public class SpriteMask : MonoBehaviour {
	public Texture texture;
	public Vector2 size;
}

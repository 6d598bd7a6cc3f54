// Stand-in for Unity's standard-assets image effects: an enabled flag, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {

	/// <summary>
	/// Holds only the enabled flag and draws nothing, unlike the real effect.
	/// </summary>
	public class Blur : Behaviour {
	}

	public class NoiseAndScratches : Behaviour {
	}
}

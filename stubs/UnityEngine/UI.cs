// Stand-in for the Unity engine's UI: text, images, sliders and input fields hold their values;
// nothing is drawn. Not Unity's code; written from the game's calls.
namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text { get; set; } = "";
	}

	public class Image : Behaviour {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Slider : Behaviour {
		public float value { get; set; }
	}

	public class InputField : Behaviour {
		public string text { get; set; } = "";
		public bool interactable { get; set; } = true;
	}
}

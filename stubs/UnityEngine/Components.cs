// Stand-in for the Unity engine: colliders, renderers, animator, audio and camera, plain. Sprites and
// clips are blank assets; an AudioSource records what it plays; an Animator only keeps its
// parameters. Not Unity's code; written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine {

	public class Collider2D : Behaviour {
		//Half extents in world units, axis-aligned
		internal virtual Vector2 Extents { get { return new Vector2(0, 0); } }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = new Vector2(1, 1);

		internal override Vector2 Extents {
			get {
				Vector3 s = transform.lossyScale;
				return new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2);
			}
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius { get; set; } = 0.5f;

		internal override Vector2 Extents {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * System.Math.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
				return new Vector2(r, r);
			}
		}
	}

	public class Renderer : Behaviour {
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		internal override Component CopyComponent() {
			Animator copy = (Animator)base.CopyComponent();
			copy.parameters = new Dictionary<string, bool>(parameters);
			return copy;
		}

		public void SetBool(string param, bool value) { parameters[param] = value; }

		public bool GetBool(string param) { return parameters.TryGetValue(param, out bool value) && value; }

		//A trigger stays set: nothing here plays the animation that would take it
		public void SetTrigger(string param) { parameters[param] = true; }
	}

	public class Camera : Behaviour {
		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go ? go.GetComponent<Camera>() : null;
			}
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		//Every one-shot clip played, in order
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void Play() { isPlaying = true; }

		public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot); }
	}

	public static class AudioListener {
		public static float volume { get; set; } = 1.0f;
	}

	//Blank assets, known by name only
	public class Sprite : Object {
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
	}

	public class AudioClip : Object {
	}
}

// Stand-ins for what the game's editor assets do in Unity: the animations that end a bullet or show
// a panel or a text, animation events, and effects that remove themselves when played.
using UnityEngine;
using UnityEngine.UI;

namespace Host {

	//The bullet's hit and clear animations end by deactivating it
	public class BulletAnimation : MonoBehaviour {
		Animator anim;

		void Awake() { anim = GetComponent<Animator>(); }

		void Update() {
			if (anim.GetBool("isHit") || anim.GetBool("isDisabled")) gameObject.SetActive(false);
		}
	}

	//A panel's animation shows its content while the parameter is set
	public class AnimatedPanel : MonoBehaviour {
		public string param;
		public GameObject content;
		Animator anim;

		void Awake() { anim = GetComponent<Animator>(); }

		void Update() { content.SetActive(anim.GetBool(param)); }
	}

	//The upgrade text's animation takes its trigger, shows the text for two seconds, then hides it
	public class UpgradeAnimation : MonoBehaviour {
		Animator anim;
		Text text;
		float timer;

		void Awake() {
			anim = GetComponent<Animator>();
			text = GetComponent<Text>();
		}

		void Update() {
			if (anim.GetBool("show")) {
				anim.SetBool("show", false);
				timer = 2.0f;
			}
			timer -= Time.deltaTime;
			text.enabled = timer > 0;
		}
	}

	//An animation that calls a method of its object every so often
	public class AnimationEvent : MonoBehaviour {
		public string message;
		public float interval;
		float timer;

		void Update() {
			timer += Time.deltaTime;
			if (timer >= interval) {
				timer = 0;
				SendMessage(message);
			}
		}
	}

	//An effect's animation plays for a second, then the effect is gone
	public class Lifetime : MonoBehaviour {
		void Start() { Destroy(gameObject, 1.0f); }
	}
}

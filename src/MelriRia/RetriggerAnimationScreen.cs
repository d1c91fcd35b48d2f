/*
 * Spawns a short-lived "+N" free-spins label for a machine, attaches it to a parent and destroys
 * itself when its animation ends. Consturct loads and instantiates the prefab. Create then picks
 * the animations from inspector flags: with tweenUp the object rises and grows while the text
 * fades; with ScaleIn the sprite scales up and then fades. If both flags are set, both run and
 * either completion destroys the object. If neither is set, the object stays.
 */
using UnityEngine;
using TMPro;


namespace MelriRia
{
	public class RetriggerAnimationScreen : MonoBehaviour
	{

		public TextMeshPro m_FreeSpins;
		/// <summary>
		/// Target uniform scale for both animations; in the rise, z stays 1.
		/// </summary>
		public float MAX_SCALE;
		public float FADE_OUT_DURATION = 1.5f;
		public float ANIMATION_DURATION;
		public float m_YOffset;
		public bool tweenUp = true;
		public bool ScaleIn;

		private SpriteRenderer m_spriteRenderer;

		//MACHINE_TAG is the machine tag (to know in what location is the prefab)
		public static void Consturct(int freeSpins, GameObject parent, string machineTag)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("RetriggerAnimationScreen", machineTag);
			GameObject retriggerAnimationScreen = Instantiate(prefab);
			RetriggerAnimationScreen retriggerAnimationScreenObject = retriggerAnimationScreen.GetComponent<RetriggerAnimationScreen>();
			// Create runs before the label text is set; the text is written only when the
			// component and its TextMeshPro reference exist.
			retriggerAnimationScreenObject.Create(parent);



			if (retriggerAnimationScreenObject != null && retriggerAnimationScreenObject.m_FreeSpins != null)
			{
				retriggerAnimationScreenObject.m_FreeSpins.text = "+" + freeSpins;

			}
		}

		public void Create(GameObject parent)
		{
			m_spriteRenderer = GetComponent<SpriteRenderer>();
			if (tweenUp)
			{
				// Starts at the parent's world position. Setting transform.parent afterwards keeps
				// that world position.
				transform.position = parent.gameObject.transform.position;
				tweenToUp();
			}


			if (ScaleIn)
			{
				ScaleInTween();
			}
			transform.parent = parent.gameObject.transform;
		}

		private void tweenToUp()
		{
			// Rises by m_YOffset in world y, so from y=2 with an offset of 1.5 it ends at 3.5.
			Vector3 toPosition = new Vector3(transform.position.x, transform.position.y + m_YOffset, transform.position.z);
			PositionTweenProperty moveTween = new PositionTweenProperty(toPosition, false);
			moveTween.setEaseType(GoEaseType.ExpoOut);

			ScaleTweenProperty scaleTween = new ScaleTweenProperty(new Vector3(MAX_SCALE, MAX_SCALE, 1.0f));
			// The text fade runs apart from the move tween and can differ in length:
			// FADE_OUT_DURATION defaults to 1.5 seconds, while ANIMATION_DURATION comes from the
			// inspector.
			GoTween goTween = m_FreeSpins.Fade(FADE_OUT_DURATION, 0);
			goTween.easeType = GoEaseType.ExpoIn;

			GoTweenConfig tweenConfig = new GoTweenConfig();
			tweenConfig.addTweenProperty(moveTween);

			tweenConfig.addTweenProperty(scaleTween);

			GoTween moveFadeTween = new GoTween(transform, ANIMATION_DURATION, tweenConfig);

			Go.addTween(moveFadeTween);
			Go.addTween(goTween);
			// Only the move tween destroys the object, so a fade longer than ANIMATION_DURATION is
			// cut off.
			moveFadeTween.setOnCompleteHandler(tween2 =>
			{
				Destroy(this.gameObject);
			});

		}

		private void ScaleInTween()
		{
			if (m_spriteRenderer != null)
			{
				// The chain runs scale from zero to MAX_SCALE, then the sprite fade, then destroys
				// the object; without a SpriteRenderer none of this runs.
				GoTweenChain tweenChain = new GoTweenChain();
				transform.localScale = Vector3.zero;
				GoTween scaleTween = m_spriteRenderer.transform.scaleTo(ANIMATION_DURATION, MAX_SCALE);
				scaleTween.easeType = GoEaseType.ExpoOut;
				tweenChain.append(scaleTween);
				GoTween fadeTween = m_spriteRenderer.Fade(FADE_OUT_DURATION, 0);
				tweenChain.append(fadeTween);
				tweenChain.setOnCompleteHandler(tween2 =>
				{
					Destroy(this.gameObject);
				});
				tweenChain.play();
			}
		}
	}
}

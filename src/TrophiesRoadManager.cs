/*
 * Animates a progress banner. ShowBanner, also bound to the T key, slides the panel in from x =
 * -1500, then moves a pointer from the stop for the current level to the next stop. When the
 * pointer reaches the last stop of a five-level cycle, a gift trigger fires and a transition
 * overlay grows from 100 to 3000 on both axes. isPresentationFinished is set once the sequence
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrophiesRoadManager : MonoBehaviour {
	public static TrophiesRoadManager instance;

	public RectTransform pointerTransform;
	public UnityEngine.UI.Image pointerImage;
	[Space]
	public Animator pointerAnimator;
	public Animator giftAnimator;
	[Space]
	public RectTransform transitionOverlayRect;

	RectTransform panelTransform;
	/// <summary>
	/// These are the pointer stops for the five levels of one road cycle, with one extra stop past
	/// the last level.
	/// </summary>
	readonly float[] pointCoordsX = { -700.0f, -340.0f, -208.0f, -76.0f, 61.0f, 230.0f };

	[HideInInspector]
	public bool isPresentationFinished;

	void Awake () {
		instance = this;
		panelTransform = GetComponent<RectTransform>();
	}

	void Start () {
		// In this game mode the panel starts at x = -1500, the same x the slide-in starts from.
		if (BaseSceneManager<mc>.Instance.gameId == GameType.GAME_T_ROAD_COINS) {
			panelTransform.anchoredPosition = new Vector2(-1500.0f, -490.0f);
		}
	}

	void LateUpdate () {
		if (Input.GetKeyDown(KeyCode.T)) {
			ShowBanner();
		}
	}

	public void ShowBanner() {
		StartCoroutine(PointerStepCoroutine());
	}

	IEnumerator PointerStepCoroutine() {
		// Level 1 maps to stop 0, and the stops repeat every 5 levels, so the step never reads
		// past the last stop.
		int basePointIndex = ((Base.currentLevel - 1) % 5);

		pointerTransform.anchoredPosition = new Vector2(pointCoordsX[basePointIndex], pointerTransform.anchoredPosition.y);
		float t = 0.0f;

		while (t < 1.0f) {
			// A speed of 3 per second makes the slide take about a third of a second.
			t += 3.0f * Time.deltaTime;
			panelTransform.anchoredPosition = new Vector2(Mathf.Lerp(-1500.0f, 41.0f, t), panelTransform.anchoredPosition.y);
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);
		t = 0.0f;
		pointerAnimator.enabled = true;

		while (t < 1.0f) {
			t += 2.0f * Time.deltaTime;
			// Example: at level 7 the index is 1, so the pointer moves from -340 to -208 over
			// about half a second.
			pointerTransform.anchoredPosition = new Vector2(Mathf.Lerp(pointCoordsX[basePointIndex], pointCoordsX[basePointIndex + 1], t), pointerTransform.anchoredPosition.y);
			yield return null;
		}

		// Index 4 comes from levels 5, 10, 15 and so on, the last level of each cycle.
		if (basePointIndex == 4) {
			giftAnimator.SetTrigger("OPN");
			yield return new WaitForSeconds(1.0f);
			t = 0.0f;

			transitionOverlayRect.gameObject.SetActive(true);

			while (t < 1.0f) {
				t += 3.0f * Time.deltaTime;
				transitionOverlayRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(100.0f, 3000.0f, t));
				transitionOverlayRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(100.0f, 3000.0f, t));
				yield return null;
			}
		}

		isPresentationFinished = true;
	}
}

/*
 * Builds a horizontal item carousel. On Awake it moves every ShopButton found under one container
 * into a scrollable container, placing them 250 units apart. Update drags that container with the
 * mouse, snaps it to the nearest item on release and eases toward the target each frame. Whenever
 * the centered item changes, the panel previews it and shows either an apply button or a
 * description with a buy button, whose state depends on price against currency. The applied index
 * is stored in PlayerPrefs under a key built from the skin type, and UpdatePanel restores it and
 * puts the selection marker on the item in use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SideScrollPanel : MonoBehaviour {
	public enum SkinType { Skin, Splash }
	public SkinType skinType;

	public Transform nativeContainer;
	public RectTransform scrollableContainer;
	public GameObject applyButton;
	public GameObject closeButton;
	public Button buyButton;
	[Space]
	public RectTransform selectionTransform;
	public Transform descriptionTransform;

	List<ShopButton> buttons;
	float touchPivotCoordX;
	float baseCoordX;
	float targeteCoordX;
	float menuWidth;
	int baseItemIndex;
	int actualItemIndex;
	int appliedItemIndex;
	bool isBaseCoordDefined;
	bool isFirstItemReached;

	void Awake () {
		Transform tempTransform = null;
		ShopButton[] tempButtons = nativeContainer.GetComponentsInChildren<ShopButton>();

		buttons = new List<ShopButton>();

		for (int i = 0; i < tempButtons.Length; i++) {
			buttons.Add(tempButtons[i]);
		}

		for (int i = 0; i < buttons.Count; i++) {
			buttons[i].interactable = false;
			tempTransform = buttons[i].GetComponent<RectTransform>();
			tempTransform.SetParent(scrollableContainer);
			// Item i sits at x = 250 * i, so centering item i means moving the container to x =
			// -250 * i.
			tempTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(250.0f * i, 0.0f);
		}

		// Used for clamping: for example, 6 items give a width of 1500, so the container x is kept
		// between -1250 and 0.
		menuWidth = buttons.Count * 250.0f;

		UpdatePanel();
	}
	
	void Update () {
		// Dragging is ignored until the container has first settled within 5 units of its target
		// after UpdatePanel.
		if (Input.GetMouseButton(0) && isFirstItemReached) {
			// The first frame of a press records the pointer and container x, so later frames move
			// relative to where the drag began.
			if (!isBaseCoordDefined) {
				isBaseCoordDefined = true;
				touchPivotCoordX = Input.mousePosition.x;
				baseCoordX = scrollableContainer.anchoredPosition.x;
			}

			// The pointer delta is doubled: dragging 100 pixels to the right moves the target 200
			// units to the right.
			targeteCoordX = baseCoordX + (Input.mousePosition.x - touchPivotCoordX) * 2.0f;
		} else {
			if (isBaseCoordDefined) {
				isBaseCoordDefined = false;
				// On release the target snaps to the item index computed from the last drag
				// position.
				targeteCoordX = actualItemIndex * -250.0f;
			}
		}
		
		targeteCoordX = Mathf.Clamp(targeteCoordX, -menuWidth + 250.0f, 0.0f);
		// Example: a target of -610 gives -2.44 after division, which rounds to item index 2.
		actualItemIndex = -Mathf.RoundToInt(targeteCoordX / 250.0f);

		// Moving 20% of the remaining gap each frame gives an eased approach whose speed depends
		// on frame rate.
		scrollableContainer.anchoredPosition = Vector2.Lerp(scrollableContainer.anchoredPosition, new Vector2(targeteCoordX, 0.0f), 0.2f);

		if (Mathf.Abs(scrollableContainer.anchoredPosition.x - targeteCoordX) < 5.0f) {
			isFirstItemReached = true;
		}

		// The item UI refreshes only when the centered index changes, not on every frame.
		if (actualItemIndex != appliedItemIndex) {
			appliedItemIndex = actualItemIndex;

			if (buttons[appliedItemIndex].IsUnblocked()) {
				HideDescription();
			} else {
				ShowDescription(buttons[appliedItemIndex].GetDescription(), buttons[appliedItemIndex].GetStats());
				// Buy is enabled only when the price does not exceed the current currency.
				buyButton.interactable = buttons[appliedItemIndex].price <= BaseSceneManager<mc>.Instance.currency;
			}

			buttons[appliedItemIndex].PreviewSkin();
			applyButton.SetActive(buttons[appliedItemIndex].IsUnblocked());
			closeButton.SetActive(!applyButton.activeInHierarchy);
		}
	}

	public void UpdatePanel() {
		isFirstItemReached = false;
		// The index defaults to 0 when nothing has been saved for this panel type.
		baseItemIndex = PlayerPrefs.GetInt("SMenu_" + skinType, 0);
		actualItemIndex = baseItemIndex;
		targeteCoordX = baseItemIndex * -250.0f;
		applyButton.SetActive(buttons[baseItemIndex].IsUnblocked());
		closeButton.SetActive(!applyButton.activeInHierarchy);

		for (int i = 0; i < buttons.Count; i++) {
			if (skinType == SkinType.Skin) {
				if (BaseSceneManager<SkinManager>.Instance.currentSkin == i) {
					SetSelection(i);
					break;
				}
			} else {
				int currentSplash = BaseSceneManager<SkinManager>.Instance.currentSkinPlatform;

				// For the splash panel, item i matches platform value i + 11, so item 0 matches
				// 11. A stored platform value of 0 selects item 0 directly.
				if (currentSplash == 0 || currentSplash == (i + 11)) {
					SetSelection(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Applies the centered item and saves its index; UpdatePanel later reads it back as the base
	/// item.
	/// </summary>
	public void ApplySkin() {
		buttons[appliedItemIndex].ApplySkin();
		SetSelection(appliedItemIndex);
		PlayerPrefs.SetInt("SMenu_" + skinType, appliedItemIndex);
	}

	/// <summary>
	/// Reactivates this panel and reapplies the item saved when UpdatePanel last ran, replacing
	/// whatever was being previewed.
	/// </summary>
	public void ResetSkin() {
		gameObject.SetActive(true);
		buttons[baseItemIndex].ApplySkin();
	}

	public void BuyItem() {
		buttons[appliedItemIndex].BuySkin();
		applyButton.SetActive(true);
		closeButton.SetActive(false);
		descriptionTransform.gameObject.SetActive(false);
		SetSelection(appliedItemIndex);
	}
	
	void SetSelection(int itemId) {
		// The marker is reparented to the item and its anchored position is zeroed, so it moves
		// with that button while scrolling.
		selectionTransform.SetParent(buttons[itemId].transform);
		selectionTransform.anchoredPosition = Vector2.zero;
	}
	
	void ShowDescription(string descriptionText, string statsText) {
		// The child indexes are fixed: child 2 holds the description text, and child 2 of child 0
		// holds the stats text.
		descriptionTransform.GetChild(2).GetComponent<Text>().text = descriptionText;
		descriptionTransform.GetChild(0).GetChild(2).GetComponent<Text>().text = statsText;
		descriptionTransform.gameObject.SetActive(true);
	}

	void HideDescription() {
		descriptionTransform.gameObject.SetActive(false);
	}
}

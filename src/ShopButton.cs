/*
 * Runs one skin button in a shop menu. The button's iD picks a skin within its category: platform,
 * column or the default category. iD 0 is always unlocked, and any other iD unlocks once challenge
 * iD-1 in ChallengeManager is done. Start finds the progress bar and price block by their child
 * slots and fills in progress and price once. Update then keeps the lock overlay, the price block
 * and the shared selection highlight in step with ChallengeManager and SkinManager every frame.
 * Clicked either applies an unlocked skin or hands this button, the challenge text, the progress
 * and the price to the UI popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
    /// <summary>
    /// Skin index within the button's category; any value above 0 also selects challenge iD-1 for
    /// the lock state, progress and text.
    /// </summary>
    public int iD;
    public Image overlay;
    /// <summary>
    /// Only Clicked checks this; ApplySkin, PreviewSkin and BuySkin ignore it.
    /// </summary>
    public bool interactable = true;
    /// <summary>
    /// Shared highlight that Update moves onto whichever button holds the current skin of its
    /// category.
    /// </summary>
    public GameObject selectBg;
    /// <summary>
    /// isPlatform is checked before isColumn everywhere, so a button with both set acts as a
    /// platform button.
    /// </summary>
    public bool isPlatform;
    public bool isColumn;
    [Space]
    public int price;

    /// <summary>
    /// Set by Start only when iD &gt; 0, so it stays null for iD 0, as does priceBlock.
    /// </summary>
    private Image progressionBarImage;
    private GameObject priceBlock;
    private bool isNewSkinMenu;


    private bool isWofTest; 
    // Start is called before the first frame update
    void Start()
    {
        if (iD > 0)
        {
            // Child slots 4 and 5 are found by position, so reordering the button's children
            // changes what these lookups return.
            progressionBarImage = transform.GetChild(4).GetComponent<Image>();
            priceBlock = transform.GetChild(5).gameObject;
            // Progress is shown only while the skin is locked and the counter is still below the
            // target.
            if (!IsUnblocked() && BaseGameManager<ChallengeManager>.GetInstance().challengeCounter[iD-1] < BaseGameManager<ChallengeManager>.GetInstance().tasks[iD - 1].value)
            {
                // Fraction of the target reached: a counter of 3 against a target of 12 gives
                // 0.25. The casts stop integer division from always giving 0.
                progressionBarImage.fillAmount = (float)BaseGameManager<ChallengeManager>.GetInstance().challengeCounter[iD - 1] / (float)BaseGameManager<ChallengeManager>.GetInstance().tasks[iD - 1].value;
                if(BaseSceneManager<mc>.Instance.gameId == GameType.GAME_NEW_SKIN_CONDITIONS)
                {
                    if(iD > 3)
                    {
                        // In this game type, skins past iD 3 take their progress from
                        // SkinAchievementManager, overwriting the fraction just set.
                        progressionBarImage.fillAmount = SkinAchievementManager.instance.GetProgressValue(iD);
                    }
                }
                progressionBarImage.gameObject.SetActive(true);
            }
        }
        // In this game type Start sets the overlay once and Update does nothing for this button.
        isNewSkinMenu = BaseSceneManager<mc>.Instance.gameId == GameType.GAME_ACHIV_SKINS;
        isWofTest = (BaseSceneManager<mc>.Instance.gameId == GameType.GAME_WOF ||
            BaseSceneManager<mc>.Instance.gameId == GameType.GAME_WOF_RL_2 || 
            BaseSceneManager<mc>.Instance.gameId == GameType.GAME_WOF_RL_5);
        isWofTest = true;
        if (isNewSkinMenu)
        {
            if (iD == 0 || BaseGameManager<ChallengeManager>.GetInstance().isChallengeDone(iD - 1))
            {
                overlay.gameObject.SetActive(false);
            }
            else
            {
                overlay.gameObject.SetActive(true);
            }
        }

        // priceBlock is null for iD 0, hence the check; the price label is child 0 of the block.
        if(isWofTest && overlay.gameObject.activeInHierarchy)
        {
            if(priceBlock != null)
            {
                priceBlock.transform.GetChild(0).GetComponent<Text>().text = price.ToString();
                priceBlock.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isNewSkinMenu)
        {
            // Checked every frame, so a challenge finished or a skin bought while the menu is open
            // unlocks the button at once.
            if (iD == 0 || BaseGameManager<ChallengeManager>.GetInstance().isChallengeDone(iD - 1))
            {
                overlay.gameObject.SetActive(false);
            }
            else
            {
                overlay.gameObject.SetActive(true);
            }
            if (isWofTest && priceBlock != null)
            {
                // The price stays visible exactly while the lock overlay is.
                priceBlock.SetActive(overlay.gameObject.activeInHierarchy);
            }
            if (isPlatform)
            {
                if (BaseSceneManager<SkinManager>.Instance.currentSkinPlatform == iD)
                {
                    // Only the matching button moves the highlight; the others leave it where it
                    // is.
                    selectBg.GetComponent<RectTransform>().position = GetComponent<RectTransform>().position;
                }
            }
            else if (isColumn)
            {
                if (BaseSceneManager<SkinManager>.Instance.currentSkinColumn == iD)
                {
                    selectBg.GetComponent<RectTransform>().position = GetComponent<RectTransform>().position;
                }
            }
            else
            {
                if (BaseSceneManager<SkinManager>.Instance.currentSkin == iD)
                {
                    selectBg.GetComponent<RectTransform>().position = GetComponent<RectTransform>().position;
                }
            }
        }
    }

    public void Clicked()
    {
        if (interactable)
        {
            if (iD == 0 || BaseGameManager<ChallengeManager>.GetInstance().isChallengeDone(iD - 1))
            {
                if (isPlatform)
                {
                    BaseSceneManager<SkinManager>.Instance.SetSkinPlatform(iD);
                }
                else if(isColumn)
                {
                    BaseSceneManager<SkinManager>.Instance.SetSkinColumn(iD);
                }
                else
                {
                    BaseSceneManager<SkinManager>.Instance.SetSkin(iD);
                }
            }
            else//unlock by challenge
            {
                // Localized challenge text with the placeholder XXX replaced by the target, so a
                // target of 50 reads 50; stats reads like 7/50.
                string description = BaseGameManager<LocalizationManager>.GetInstance().GetString(BaseGameManager<ChallengeManager>.GetInstance().tasks[iD - 1].description).Replace("XXX", BaseGameManager<ChallengeManager>.GetInstance().tasks[iD - 1].value.ToString());
                string stats = BaseGameManager<ChallengeManager>.GetInstance().challengeCounter[iD - 1].ToString() + "/" + BaseGameManager<ChallengeManager>.GetInstance().tasks[iD - 1].value;
                // For iD 4 through 11 in this game type, SkinAchievementManager supplies both
                // strings instead.
                if (BaseSceneManager<mc>.Instance.gameId == GameType.GAME_NEW_SKIN_CONDITIONS && iD > 3 && iD < 12)
                {
                    description = SkinAchievementManager.instance.GetDescription(iD);
                    stats = SkinAchievementManager.instance.GetCounterString(iD);
                }
                BaseSceneManager<UI>.Instance.popUp.ShowPopUp(this, description, stats, -1, -1, price);           
            }
        }
    }

    /// <summary>
    /// Uses the same unlock check and category dispatch as Clicked but skips the interactable flag
    /// and the popup, so on a locked skin it does nothing.
    /// </summary>
    public void ApplySkin()
    {
        if (iD == 0 || BaseGameManager<ChallengeManager>.GetInstance().isChallengeDone(iD - 1))
        {
            if (isPlatform)
            {
                BaseSceneManager<SkinManager>.Instance.SetSkinPlatform(iD);
            }
            else if (isColumn)
            {
                BaseSceneManager<SkinManager>.Instance.SetSkinColumn(iD);
            }
            else
            {
                BaseSceneManager<SkinManager>.Instance.SetSkin(iD);
            }
        }
    }

    /// <summary>
    /// Has no unlock check, so locked skins can be previewed too; column buttons go to PreviewSkin.
    /// </summary>
    public void PreviewSkin()
    {
        if (isPlatform)
        {
            BaseSceneManager<SkinManager>.Instance.PreviewSplash(iD);
        }
        else
        {
            BaseSceneManager<SkinManager>.Instance.PreviewSkin(iD);
        }
    }


    /// <summary>
    /// Marks challenge iD-1 done so every later unlock check passes, then hides the lock UI and
    /// applies the skin. It relies on the progress bar and price block that Start finds only for iD
    /// &gt; 0.
    /// </summary>
    public void BuySkin()
    {
        BaseSceneManager<mc>.Instance.AddMoney(-price);
        BaseGameManager<ChallengeManager>.GetInstance().SetChallengeStatus(iD-1, true);
        overlay.gameObject.SetActive(false);
        progressionBarImage.gameObject.SetActive(false);
        priceBlock.SetActive(false);
        ApplySkin();
    }

    /// <summary>
    /// Returns the same text that Clicked puts in the popup.
    /// </summary>
    public string GetDescription()
    {
        if (BaseSceneManager<mc>.Instance.gameId == GameType.GAME_NEW_SKIN_CONDITIONS && iD > 3 && iD < 12)
        {
            return SkinAchievementManager.instance.GetDescription(iD);
        }
        return BaseGameManager<LocalizationManager>.GetInstance().GetString(BaseGameManager<ChallengeManager>.GetInstance().tasks[iD - 1].description).Replace("XXX", BaseGameManager<ChallengeManager>.GetInstance().tasks[iD - 1].value.ToString());
    }
    
    public string GetStats()
    {
        // Formats like 7 / 50, with spaces around the slash, unlike the stats string in Clicked.
        return BaseGameManager<ChallengeManager>.GetInstance().challengeCounter[iD - 1].ToString() + " / " + BaseGameManager<ChallengeManager>.GetInstance().tasks[iD - 1].value;
    }

    public bool IsUnblocked()
    {
        // iD 0 is the default skin and has no challenge to check.
        if (iD == 0)
        {
            return true;
        }
        return BaseGameManager<ChallengeManager>.GetInstance().isChallengeDone(iD - 1);
    }
}

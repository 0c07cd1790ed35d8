/*
 * Wraps one stage of the challenge map: it works out whether the stage is passed or unlocked,
 * gives its sprites a sorting order from a counter shared by all stages, and tints locked stages
 * grey. The map manager calls PlayPassEffects when the ball passes, ClearClouds on landing and
 * StartLevel on tap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeMapStage
{
    public Transform stageTransform;
    public bool isUnlocked;
    public bool isPassed;

    private int stageIndex;

    private GameObject confetti;
    private Animator cloudAnimator;
    private Animator flagAnimator;
    private SpriteRenderer[] spriteRenderers;
    private Sprite passedStageSprite;

    public ChallengeMapStage(int stageIndex, int stageLocalIndex, Transform stageTransform, ref int layerDecrementor, Sprite passedStageSprite)
    {
        this.stageIndex = stageIndex;
        this.stageTransform = stageTransform;
        this.passedStageSprite = passedStageSprite;

        // Passed means below the saved currentLevel; unlocking compares with Base.currentLevel
        // instead.
        isPassed = stageIndex < PlayerPrefs.GetInt("currentLevel");

        // Only the first stage in a group holds the cloud, read from the group's child 0.
        if (stageLocalIndex == 1)
            cloudAnimator = stageTransform.parent.GetChild(0).GetComponent<Animator>();

        confetti = stageTransform.GetChild(1).gameObject;
        flagAnimator = stageTransform.GetChild(0).GetComponent<Animator>();

        // Must run before SetLock, which tints the renderers gathered here and also reads
        // isPassed.
        InitializeSpritesOrder(ref layerDecrementor);
        SetLock(stageIndex <= Base.currentLevel);

        if (isPassed)
            spriteRenderers[0].sprite = passedStageSprite;
    }

    private void InitializeSpritesOrder(ref int layerDecrementor)
    {
        spriteRenderers = stageTransform.GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            if (spriteRenderers[i].gameObject.tag != "HMC")
            {
                spriteRenderers[i].sortingLayerID = 0;
                spriteRenderers[i].sortingOrder = layerDecrementor;
            }
        }

        SpriteRenderer[] confettiSprites = stageTransform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < confettiSprites.Length; i++)
            confettiSprites[i].sortingOrder = layerDecrementor + 2;

        // Each stage takes orders two lower than the one before, so stages further down draw
        // behind earlier ones, while child 0's sprites sit two above their own stage.
        layerDecrementor -= 2;
    }

    private void SetLock(bool unlocked)
    {
        isUnlocked = unlocked;

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            if (spriteRenderers[i].gameObject.tag != "MFL")
                spriteRenderers[i].color = Color.HSVToRGB(0f, 0f, isUnlocked ? 1f : 0.5f);
        }

        if (cloudAnimator != null && isPassed)
            cloudAnimator.gameObject.SetActive(false);
    }

    public void PlayPassEffects()
    {
        confetti.SetActive(true);
        flagAnimator.enabled = true;
    }

    public void ClearClouds()
    {
        if (cloudAnimator != null)
            cloudAnimator.SetTrigger("CD");
    }

    public void StartLevel()
    {
        // Turning off the map flag before loading scene 0 stops the map from showing again right
        // away.
        PlayerPrefs.SetInt("currentLevel", stageIndex);
        ChallengeMapManager.SetStartShowingFlag(false);
        SceneManager.LoadScene(0);
    }
}

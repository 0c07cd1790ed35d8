/*
 * Builds a vertical map of level stages and animates a ball falling onto the current level.
 * Initialize adds copies of the loop prefab below the first loop, wraps every stage in a
 * ChallengeMapStage and makes a number label for each. FixedUpdate then drops the ball under
 * constant acceleration until it lands on the stage for currentLevel. LateUpdate finds the stage
 * the ball is at, plays pass effects, starts a level on tap after landing and keeps the labels on
 * their stages; isInitialized keeps both updates idle until Initialize has filled the lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChallengeMapManager : MonoBehaviour
{
    [SerializeField] public Transform firstLoopContainer;
    [SerializeField] public Transform ballTransform;
    [SerializeField] public RectTransform stageNumbersContainer;

    [Space] [SerializeField] public Animator ballAnimator;
    [SerializeField] public GameObject splash;

    [Space] [SerializeField] public GameObject loopPrefab;
    [SerializeField] public GameObject stageNumberPrefab;
    [SerializeField] public GameObject stageOutline;
    [SerializeField] public Vector2 stageNumberOffset;

    [Space] [SerializeField] public GameObject tapBar;

    [Space] [SerializeField] public Sprite[] passedStageSprites;

    private List<ChallengeMapStage> stages;
    private List<RectTransform> stageNumberTransforms;

    private Vector3 numbersContainerAnchorPoint;

    /// <summary>
    /// Local y of the current level's stage, currentLevel × -3.5; the ball falls until it reaches
    /// this height.
    /// </summary>
    private float nextUncompleteStageCoordY;
    private int actualStageIndex = 0;
    private int previousStageIndex = 0;
    /// <summary>
    /// Constant downward acceleration in units per second squared; actualSpeed grows more negative
    /// each fixed step.
    /// </summary>
    private float acceleration = -20f;
    private float actualSpeed = 0f;

    private bool isLanded = false;
    private bool isInitialized = false;

    #region MonoBehaviour callbacks

    private void Start()
    {
        Initialize();
        numbersContainerAnchorPoint = Camera.main.ScreenToWorldPoint(stageNumbersContainer.position);

        print(numbersContainerAnchorPoint);

        // Runs after Initialize, which sets nextUncompleteStageCoordY; the camera is held between
        // one unit above the target stage and y = 1.
        CMapCameraController.instance.SetBorders(nextUncompleteStageCoordY + 1f, 1f);
    }

    private void FixedUpdate()
    {
        if (isInitialized)
        {
            // Speed is updated before position, so the ball keeps speeding up while it is above
            // the target.
            if (ballTransform.localPosition.y > nextUncompleteStageCoordY)
            {
                actualSpeed += acceleration * Time.fixedDeltaTime;
                ballTransform.localPosition += new Vector3(0f, actualSpeed * Time.fixedDeltaTime, 0f);
            }
            else if (!isLanded)
            {
                // Landing runs once: the ball snaps exactly onto the stage, that group's cloud
                // clears and the tap bar appears.
                isLanded = true;

                ballTransform.localPosition = new Vector3(0f, nextUncompleteStageCoordY, 0f);
                splash.SetActive(true);
                ballAnimator.enabled = true;
                stages[actualStageIndex].ClearClouds();
                tapBar.SetActive(true);
            }
        }
    }

    private void LateUpdate()
    {
        if (isInitialized)
        {
            // Stages are 3.5 units apart going down, so rounding maps the ball's height to the
            // nearest stage, e.g. y = -10.6 gives 3.
            actualStageIndex = Mathf.RoundToInt(ballTransform.localPosition.y / -3.5f);
            // When the ball moves past a stage, the stage it left plays its confetti and flag.
            if (actualStageIndex > previousStageIndex)
            {
                stages[previousStageIndex].PlayPassEffects();
                previousStageIndex = actualStageIndex;
            }

            // Any tap after landing starts the level of the stage under the ball.
            if (isLanded && Input.GetMouseButtonDown(0))
                stages[actualStageIndex].StartLevel();

            for (int i = 0; i < stageNumberTransforms.Count; i++)
            {
                stageNumberTransforms[i].position = Camera.main.WorldToScreenPoint(stages[i].stageTransform.position + new Vector3(stageNumberOffset.x, stageNumberOffset.y, 0f));

                // Labels shrink with vertical distance from the ball: within 3 units the scale is
                // 0.8 × 1.3 = 1.04, at 9 units 0.4 × 1.3 = 0.52, and from 15 units on it is zero.
                float distTransp = 1f - Mathf.Clamp(Mathf.Abs(stages[i].stageTransform.position.y - ballTransform.position.y), 3f, 15f) / 15f;
                stageNumberTransforms[i].localScale = new Vector3(distTransp, distTransp, 1f) * 1.3f;
            }
        }
    }
    #endregion MonoBehaviour callbacks

    #region Public methods

    public void Initialize()
    {
        stages = new List<ChallengeMapStage>();
        stageNumberTransforms = new List<RectTransform>();

        int actualStage = PlayerPrefs.GetInt("currentLevel");
        // Number of full 30-stage loops before the current level; currentLevel 65 gives 2.
        int sessionLoopToFly = Mathf.FloorToInt(actualStage / 30f);
        int localStageIndex = 0;
        int layerDecrementor = 0;

        List<GameObject> loopList = new List<GameObject>();
        loopList.Add(firstLoopContainer.gameObject);
        // Adds every loop after the first up to the current one, so each stage's index is its level.
        // Each sits 105 units lower, which is 30 stages × 3.5. For loop 5, i = 4 places it at -525.
        for (int i = 0; i < sessionLoopToFly; i++)
        {
            GameObject newLoop = Instantiate(loopPrefab, transform);
            newLoop.transform.localPosition = new Vector3(0f, -105f * (i + 1), 0f);
            loopList.Add(newLoop);
        }

        for (int i = 0; i < loopList.Count; i++)
        {
            Transform currLoop = loopList[i].transform;
            for (int j = 0; j < currLoop.childCount; j++)
            {
                if (j == 4) //skip click zone
                    continue;

                // Children 1 to 5 of each group are stages; child 0 is left out here, and
                // ChallengeMapStage reads it as the group's cloud.
                for (int k = 1; k < 6; k++)
                {
                    // Passed sprites repeat every 30 stages, so all loops share the same set.
                    int levelIndex = localStageIndex % 30;
                    stages.Add(new ChallengeMapStage(localStageIndex++, k, currLoop.GetChild(j).GetChild(k), ref layerDecrementor, passedStageSprites[levelIndex]));
                    // The label takes the index after the increment, so stage 0 is labelled 1.
                    stageNumberTransforms.Add(InstantiateStageNumber(localStageIndex).GetComponent<RectTransform>());

                    // layerDecrementor has already dropped by 2, so +1 sorts the outline below
                    // this stage's sprites and above the next stage's.
                    if (localStageIndex - 1 == actualStage)
                    {
                        stageOutline.transform.position = stages[actualStage].stageTransform.position;
                        SpriteRenderer[] outlineSpriteRenderers = stageOutline.GetComponentsInChildren<SpriteRenderer>();
                        for (int l = 0; l < outlineSpriteRenderers.Length; l++)
                            outlineSpriteRenderers[l].sortingOrder = layerDecrementor + 1;
                    }
                }
            }
        }

        // The first loop is hidden only once two or more loops have been added below it.
        if (sessionLoopToFly > 1)
            firstLoopContainer.gameObject.SetActive(false);

        nextUncompleteStageCoordY = actualStage * -3.5f;
        // Past stage 12 the ball starts 45 units above its target and the camera 10 units below
        // the ball; otherwise both keep their scene positions.
        if (actualStage > 12)
        {
            ballTransform.localPosition = new Vector3(0f, nextUncompleteStageCoordY + 45f, 0f);
            CMapCameraController.instance.transform.position = new Vector3(0f, ballTransform.position.y - 10f, -10f);
        }

        isInitialized = true;
    }

    public static void SetStartShowingFlag(bool isShowNeeded)
    {
        PlayerPrefs.SetInt("MapFlag", isShowNeeded ? 1 : 0);
    }

    public static bool IsMapShowingAvailable()
    {
        // Defaults to 1 when the key is missing, so the map shows until SetStartShowingFlag(false)
        // is called.
        return PlayerPrefs.GetInt("MapFlag", 1) == 1;
    }

    #endregion Public methods

    private GameObject InstantiateStageNumber(int value)
    {
        GameObject numberObject = Instantiate(stageNumberPrefab, stageNumbersContainer);
        numberObject.transform.GetChild(0).GetComponent<Text>().text = value.ToString();

        return numberObject;
    }
}

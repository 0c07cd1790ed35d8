/*
 * Switches between the ball, platform and branch skin menus, keeping exactly one active and moving
 * the selector onto the matching tab. Start only places the selector on the balls tab; which menu
 * is active at first depends on the scene's initial state.
 */
using UnityEngine;

public class SkinChoose : MonoBehaviour
{
    public GameObject menuBalls;
    public GameObject menuPlatforms;
    public GameObject menuBranches;
    public Transform selector;
    public Transform branchesTransform;
    public Transform platformsTransform;
    public Transform ballsTransform;

    // Start is called before the first frame update
    void Start()
    {
        selector.position = ballsTransform.position;
    }
    public void OpenBranches()
    {
        // Each Open method sets all three menus, so the result does not depend on which menu was
        // open before.
        menuBalls.SetActive(false);
        menuPlatforms.SetActive(false);
        menuBranches.SetActive(true);
        selector.position = branchesTransform.position;
    }
    public void OpenPlatforms()
    {
        menuBalls.SetActive(false);
        menuPlatforms.SetActive(true);
        menuBranches.SetActive(false);
        selector.position = platformsTransform.position;
    }
    public void OpenBalls()
    {
        
        menuBalls.SetActive(true);
        menuPlatforms.SetActive(false);
        menuBranches.SetActive(false);
        selector.position = ballsTransform.position;
    }
}

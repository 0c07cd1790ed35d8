/*
 * Moves the camera down after the ball each fixed step, easing 20% of the way toward the ball's
 * height clamped by SetBorders; it never follows the ball upward.
 */
using UnityEngine;

public class CMapCameraController : MonoBehaviour
{
    public static CMapCameraController instance;

    public Transform ballTransform;

    private Vector2 bordersRange;

    private void Awake()
    {
        instance = this;
    }

    private void FixedUpdate()
    {
        if (ballTransform.position.y < transform.position.y)
            transform.position = Vector3.Lerp(transform.position, new Vector3(0f, Mathf.Clamp(ballTransform.position.y, bordersRange.y, bordersRange.x), -10f), 0.2f);
    }

    public void SetBorders(float minCoordY, float maxCoordY)
    {
        // Stored as (max, min), so FixedUpdate clamps between bordersRange.y and bordersRange.x.
        bordersRange = new Vector2(maxCoordY, minCoordY);
    }
}

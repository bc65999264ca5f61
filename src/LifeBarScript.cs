/*
 * Scales a bar horizontally by a ratio from 0 to 1 while keeping its left edge in place, using the
 * starting scale and left-edge offset captured in Awake.
 */
using UnityEngine;

public class LifeBarScript : MonoBehaviour
{
    public float maxSizeInUnit = 2f;

    private float maxScale;
    private float offsetX;

    private void Awake()
    {
        maxScale = transform.localScale.x;
        offsetX = transform.localPosition.x - maxSizeInUnit/2;
    }

    public void UpdateSize (float ratio)
    {
        transform.localScale = new Vector3(ratio * maxScale, transform.localScale.y, transform.localScale.z);
        transform.localPosition = new Vector2((ratio * maxSizeInUnit)/2 + offsetX, transform.localPosition.y);
    }
}

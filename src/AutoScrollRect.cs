/*
 * Repeatedly scrolls the attached ScrollRect from top to bottom with a LeanTween value tween.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
public class AutoScrollRect : MonoBehaviour
{
    UnityEngine.UI.ScrollRect rect; //滚动拖动条
    public float scrollTime; //滚动完的时间

    // Use this for initialization
    void Start()
    {
        rect = GetComponent<UnityEngine.UI.ScrollRect>();
        LeanTween.init();
        // Tweens from 1 (top) to 0 (bottom) over scrollTime seconds, and the clamp loop jumps back
        // to the top each cycle.
        LeanTween.value(gameObject, UpdateScrollRect, 1, 0, scrollTime).setDelay(0.5f).setLoopClamp().setEase(LeanTweenType.linear);
    }

    void UpdateScrollRect(float val)
    {
        rect.verticalNormalizedPosition = val;
    }
}

/*
 * Sets the child bar to the parent's value when the parent lies on the chosen side of limitValue,
 * and otherwise pins the child at limitValue; it only updates when ProgressBarReposition is
 * called.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBarLimiter : MonoBehaviour
{
	public UIProgressBar progressBarParent;
	public UIProgressBar progressBarChild;   
    [Range(0f, 1f)]
    public float limitValue;
    public LimitMode limit;
    public enum LimitMode
    {
        whenLower,
        whenHiger,
    }
	public void ProgressBarReposition()
    {
        // whenLower acts as max(parent, limit) and whenHiger as min; with limit 0.3, whenLower
        // turns parent 0.5 into 0.5 and parent 0.2 into 0.3.
        if (limit == LimitMode.whenLower && limitValue < progressBarParent.value || limit == LimitMode.whenHiger && limitValue > progressBarParent.value)
        {
            progressBarChild.value = progressBarParent.value;
        }
        else
        {
            progressBarChild.value = limitValue;
        }
    }
}

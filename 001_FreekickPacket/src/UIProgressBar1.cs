/*
 * Progress bar whose Hide also hides emptySprite when one is set, so the bar and its empty sprite
 * show and hide together.
 */
using UnityEngine;

/// <summary>
/// Progress bar.
/// </summary>

[AddComponentMenu("EZ GUI/Controls/Progress Bar1")]
public class UIProgressBar1 : UIProgressBar
{
    /// <summary>
    /// Show or hide the control.
    /// </summary>
    public override void Hide(bool tf)
    {
        base.Hide(tf);
        // update the associated sprites as well
        if (emptySprite != null)
        {
            emptySprite.Hide(tf);
        }
    }
}

/*
 * Base for menu buttons that slide between a resting and a selected screen position and toggle a
 * tint on their Button image. Subclasses must fill both positions in Start; GoStart and GoPosition
 * tween the RectTransform there over 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BtnBehaviourAbstract : MonoBehaviour
{
    protected string selectedColor = "FF7F7FFF";
    protected string notSelectedColor = "FFFFFFFF";

    protected Vector3 selectedPos;
    protected Vector3 nonSelectedPos;
    protected string moveAxis;

    protected abstract void Start();

    public virtual void GoStart()
    {
        GoPosition(nonSelectedPos);
    }

    protected virtual void GoPosition(Vector3 newPos)
    {
        MoveToPos(newPos);
    }

    protected virtual void MoveToPos(Vector3 newPos)
    {
        RectTransform rec = GetComponent<RectTransform>();
        iTween.MoveTo(rec.gameObject, newPos, 0.5f);
    }

    /// <summary>
    /// Clears any tint the Menu Item has when selected
    /// </summary>
    public virtual void ClearTint()
    {
        Button btn = this.GetComponent<Button>();
        // Plain white removes the tint; ApplyTint sets the same red-pink as selectedColor.
        btn.image.color = new Color32(255, 255, 255, 255);
    }

    /// <summary>
    /// Applies tint
    /// </summary>
    public virtual void ApplyTint()
    {
        Button btn = this.GetComponent<Button>();
        btn.image.color = new Color32(255, 127, 127, 255);
    }
}

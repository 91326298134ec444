/*
 * A clickable stepper: when a press is released, it reads an integer from a label, adds a fixed
 * step, clamps the result into MinValue to MaxValue, and writes it back. It then sends the new
 * value as a string to a named method on a target object. Start gives the object a press and hover
 * scale effect if it lacks one. It also adds a box collider sized to a child sprite named
 * "Background", so the object can receive presses.
 */
using UnityEngine;
public class NumericLabelModifier : MonoBehaviour
{
    public UILabel TargetLabel;
    public int MinValue;
    public int MaxValue = int.MaxValue;
    public int AdjustmentValue = 1;
    public GameObject TargetObject;

    [HideInInspector]
    public UISprite _Background
    {
        get
        {
            if (_background == null)
            {
                // If several children are named Background, the last one found is kept; if none
                // is, the field stays null and the search repeats on every get.
                foreach (UISprite spr in gameObject.GetComponentsInChildren<UISprite>())
                    if (spr.name == "Background")
                        _background = spr;
            }
            return _background;
        }
    }

    public string FunctionName = "OnSubmit";

    private UISprite _background;
    private UISprite _base;

    void Start()
    {
        if (gameObject.GetComponent<UIButtonScale>() == null)
        {
            var bs = gameObject.AddComponent<UIButtonScale>();
            bs.pressed = new Vector3(1.05f, 1.05f, 1.0f);
            bs.hover = new Vector3(1.05f, 1.05f, 1.0f);
            bs.duration = 0.2f;
        }

        if (gameObject.GetComponent<BoxCollider>() == null)
            CenterOnBackground(gameObject.AddComponent<BoxCollider>());
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
            return;

        if (TargetLabel == null)
            return;

        // int.Parse throws unless the label already holds an integer.
        int intVal = int.Parse(TargetLabel.text);
        intVal += AdjustmentValue;
        // Clamping is applied after the step: with MinValue 0, MaxValue 10, step -1 and label "0",
        // the sum -1 is raised back to 0.
        if (intVal < MinValue)
            intVal = MinValue;

        if(intVal > MaxValue)
            intVal = MaxValue;

        TargetLabel.text = intVal.ToString();

        // A missing target falls back to this object and is stored, so later presses reuse it.
        if (TargetObject == null)
            TargetObject = gameObject;

        // DontRequireReceiver means nothing is raised when no component on the target has a method
        // named FunctionName.
        TargetObject.SendMessage(FunctionName, intVal.ToString(), SendMessageOptions.DontRequireReceiver);
    }

    [HideInInspector]
    public UISprite Base
    {
        get
        {
            if (_base == null)
            {
                foreach (UISprite spr in gameObject.GetComponentsInChildren<UISprite>())
                    if (spr.name == "Background")
                        _base = spr;
            }
            return _base;
        }
    }

    public void CenterOnBackground(BoxCollider c)
    {
        if (Base == null) return;

        Vector3 scale = Base.transform.localScale;

        // The depth of 25 is fixed; width and height follow the sprite's local scale.
        c.size = new Vector3(scale.x, scale.y, 25f);

        Vector3 sc = c.center;
        // The center moves half a sprite away from the pivot side so that the collider covers the
        // sprite. For example, scale 100x40 with a BottomLeft pivot gives (50, 20) before the
        // sprite's local position is added.
        if (Base.pivot == UIWidget.Pivot.Bottom || Base.pivot == UIWidget.Pivot.BottomLeft || Base.pivot == UIWidget.Pivot.BottomRight)
            sc.y = scale.y * 0.5f;
        else if (Base.pivot == UIWidget.Pivot.Top || Base.pivot == UIWidget.Pivot.TopLeft || Base.pivot == UIWidget.Pivot.TopRight)
            sc.y = scale.y * -0.5f;
        else sc.y = 0f;

        if (Base.pivot == UIWidget.Pivot.Left || Base.pivot == UIWidget.Pivot.BottomLeft || Base.pivot == UIWidget.Pivot.TopLeft)
            sc.x = scale.x * 0.5f;
        else if (Base.pivot == UIWidget.Pivot.Right || Base.pivot == UIWidget.Pivot.BottomRight || Base.pivot == UIWidget.Pivot.TopRight)
            sc.x = scale.x * -0.5f;
        else sc.x = 0f;

        c.center = sc + new Vector3(Base.cachedTransform.localPosition.x, Base.cachedTransform.localPosition.y, 0);
    }
}

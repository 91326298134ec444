/*
 * Makes a button in a sandbox character slot act on that slot. Start finds the owning
 * SandboxCharacter by walking up the parents and adds a press-scale effect and a collider fitted
 * to the child sprite named "Background", unless they already exist. OnPress acts only on release:
 * depending on type it changes the owner's level or rank, opens character or item selection
 * through the shared SandboxMenu.ActiveModal, or destroys the slot. It then always calls
 * Owner.UpdateCharacter.
 */
using UnityEngine;

/// <summary>
/// Button inside a sandbox character slot that changes level, rank, items or the character, or
/// removes the slot.
/// </summary>
public class SandboxCharacterButton : MonoBehaviour
{
    public SandboxCharacter Owner;

    /// <summary>
    /// Without an inspector setting, a button acts as MinusRank.
    /// </summary>
    public Types type = Types.MinusRank;
    public enum Types
    {
        PlusRank,
        MinusRank,
        PlusLevel,
        MinusLevel,
        SelectCharacter,
        Remove,
        SelectItem1,
        SelectItem2,
        SelectItem3
    }

    [HideInInspector]
    public UISprite _Background
    {
        get
        {
            if (_background == null)
            {
                foreach (UISprite spr in gameObject.GetComponentsInChildren<UISprite>())
                    if (spr.name == "Background")
                        _background = spr;
            }
            return _background;
        }
    }

    private UISprite _background;

    UIButton uiButton;

    void Start()
    {
        Transform check = transform.parent;

        // Walks up the parents to the nearest SandboxCharacter; with none above, check becomes
        // null and the loop throws.
        while (Owner == null)
        {
            var charBtn = check.gameObject.GetComponent<SandboxCharacter>();
            if (charBtn != null)
                Owner = charBtn;
            else
                check = check.parent;
        }

        // An existing UIButtonScale keeps its own settings; a new one grows the button by 5% on
        // hover and press over 0.2 seconds.
        if (gameObject.GetComponent<UIButtonScale>() == null)
        {
            var bs = gameObject.AddComponent<UIButtonScale>();
            bs.pressed = new Vector3(1.05f, 1.05f, 1.0f);
            bs.hover = new Vector3(1.05f, 1.05f, 1.0f);
            bs.duration = 0.2f;
        }

        // An existing collider is left with its size and is not refitted.
        if (gameObject.GetComponent<BoxCollider>() == null)
            CenterOnBackground(gameObject.AddComponent<BoxCollider>());
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
            return;

        // With no owner, nothing changes and UpdateCharacter is skipped.
        if (Owner == null)
            return;

        switch (type)
        {
            case Types.MinusLevel:
                // Steps may go out of range here; UpdateCharacter below clamps them.
                Owner.selectedLevel--;
                break;
            case Types.PlusLevel:
                Owner.selectedLevel++;
                break;
            case Types.MinusRank:
                Owner.selectedRank--;
                break;
            case Types.PlusRank:
                Owner.selectedRank++;
                break;
            case Types.SelectCharacter:
                // Owner.Set removes this subscription once a valid character is picked.
                SandboxMenu.ActiveModal.OnCharacterNodeSelected -= SandboxMenu.ActiveModal.AddCharacterToPlayerTeam;
                SandboxMenu.ActiveModal.OnCharacterNodeSelected -= SandboxMenu.ActiveModal.AddCharacterToEnemyTeam;
                SandboxMenu.ActiveModal.OnCharacterNodeSelected -= Owner.Set;
                SandboxMenu.ActiveModal.OnCharacterNodeSelected += Owner.Set;
                SandboxMenu.ActiveModal.SelectCharacter();
                break;
            case Types.Remove:
                // Destroy takes effect at end of frame, so the UpdateCharacter call below still
                // reaches the owner.
                Destroy(Owner.gameObject);
                SandboxMenu.ActiveModal.UpdateAfterInterval();
                break;
            // Item buttons pass zero-based slot indexes 0 to 2.
            case Types.SelectItem1:
                SandboxMenu.ActiveModal.SelectItem(0, Owner);
                break;
            case Types.SelectItem2:
                SandboxMenu.ActiveModal.SelectItem(1, Owner);
                break;
            case Types.SelectItem3:
                SandboxMenu.ActiveModal.SelectItem(2, Owner);
                break;
        }

        // Push change to button
        Owner.UpdateCharacter();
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
    private UISprite _base;

    /// <summary>
    /// Sizes the collider to the sprite's local scale with a fixed depth of 25, then moves its
    /// centre half a size away from the pivot edge and adds the sprite's local offset; for example,
    /// a 100 by 40 sprite with a BottomLeft pivot at (10, 5) gives centre (60, 25).
    /// </summary>
    public void CenterOnBackground(BoxCollider c)
    {
        // Without a Background sprite the collider keeps its default size and centre.
        if (Base == null) return;

        Vector3 scale = Base.transform.localScale;

        c.size = new Vector3(scale.x, scale.y, 25f);

        Vector3 sc = c.center;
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

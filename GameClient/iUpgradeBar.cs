/*
 * Draws a stat bar with a base fill and an upgrade fill by scaling named child transforms along x.
 * Set computes both from fractions of the background's inner width, and each child is found lazily
 * by name and cached once found.
 */
using UnityEngine;

/*
 * This is a GUI element that can indicate a potential increase on a stat meter
 * 
 * To use : Call Set(x, y)
 * 
 * x = the amount to fill the base%
 * y = the amount to fill the upgrade%
 * 
 * x+y = 1.0 will max the bar out.
 * */
public class iUpgradeBar : MonoBehaviour
{
    private Transform _background = null;
    private Transform _base = null;
    private Transform _baseEdge = null;
    private Transform _upgrade = null;

    /// <summary>
    /// Trimmed from both sides of the background to get the fillable width, and added once to the
    /// base width for the edge piece.
    /// </summary>
    public float EdgeWidth = 4f;
    
    [HideInInspector]
    public Transform Background
    {
        get
        {
            if (_background == null)
            {
                foreach (Transform child in gameObject.GetComponentsInChildren<Transform>())
                {
                    if (child.name == "Background")
                        _background = child;
                }
            }
            
            return _background;
        }
    }

    [HideInInspector]
    public Transform Base
    {
        get
        {
            if (_base == null)
            {
                foreach (Transform child in gameObject.GetComponentsInChildren<Transform>())
                {
                    if (child.name == "Base")
                        _base = child;
                }
            }
            
            return _base;
        }
    }

    [HideInInspector]
    public Transform BaseEdge
    {
        get
        {
            if (_baseEdge == null)
            {
                foreach (Transform child in gameObject.GetComponentsInChildren<Transform>())
                {
                    if (child.name == "BaseEdge")
                        _baseEdge = child;
                }
            }
            
            return _baseEdge;
        }
    }
    
    [HideInInspector]
    public Transform Upgrade
    {
        get
        {
            if (_upgrade == null)
            {
                foreach (Transform child in gameObject.GetComponentsInChildren<Transform>())
                {
                    if (child.name == "Upgrade")
                        _upgrade = child;
                }
            }
            
            return _upgrade;
        }
    }
    
    public void Set(float current, float gain)
    {
        // E.g. a background 208 wide with EdgeWidth 4 gives 200; current 0.5 and gain 0.25 then
        // make Base 100, BaseEdge 104 and Upgrade 50.
        float width = Background.localScale.x - EdgeWidth * 2f;

        // Only x scales change; the positions of the pieces are left as they are.
        if (Base != null)
            Base.localScale = new Vector3(width * current, Base.localScale.y, Base.localScale.z);
        
        // BaseEdge is sized from Base's already updated width, so this step must follow the Base
        // update.
        if (BaseEdge != null)
            BaseEdge.localScale = new Vector3(Base.localScale.x + EdgeWidth, BaseEdge.localScale.y, BaseEdge.localScale.z);
        
        if (Upgrade != null)
            Upgrade.localScale = new Vector3(width * gain, Upgrade.localScale.y, Upgrade.localScale.z);
    }
}

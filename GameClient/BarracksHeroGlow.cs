/*
 * Waits 2 s if the active barracks panel is evolving, then spawns a UI particle under the
 * great-grandparent at offset, destroying it along with this object.
 */
using System.Collections;
using UnityEngine;

public class BarracksHeroGlow : MonoBehaviour
{   
    public string fxName = "Char_HeroGlow";
	public Vector3 offset = new Vector3(-100f, 29.75f, 828.75f);
	
	GameObject fx;
	
    public IEnumerator Start()
    {
        if (BarracksCharacterPanel.ActiveInstance != null && BarracksCharacterPanel.ActiveInstance.isEvolving) {
            yield return new WaitForSeconds(2f);
        }
		fx = DisplayUtils.LoadUIParticle(fxName, transform.parent.parent.parent, offset).gameObject;
        yield return null;
    }

	public void OnDestroy()
	{
		Object.Destroy(fx);
	}
}

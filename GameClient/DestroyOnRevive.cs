/*
 * Destroys its object when the character it belongs to is revived. Start finds that character by
 * matching world objects, then listens for revive events until the object is destroyed.
 */
using UnityEngine;

public class DestroyOnRevive : MonoBehaviour {

    CharacterManager source;

    public DestroyOnRevive() {

    }

    void Start()
    {
        GameObject owner = null;
        // GetComponentsInParent includes this object and lists nearest first, so the closest
        // ancestor with an AnimController is taken.
        foreach (Transform t in GetComponentsInParent<Transform>())
        {
            if (t.GetComponent<AnimController>() != null)
            {
                owner = t.gameObject;
                break;
            }
        }
        if (owner != null)
        {
            foreach (var cm in BattleManager.Instance.CharacterManagers)
            {

                if (cm.GetWorldObject() != null && cm.GetWorldObject().GetInstanceID() == owner.GetInstanceID())
                {
                    source = cm;
                    break;
                }
            }
        }
        BattleEvents.OnCharacterRevived += OnCharacterRevived;
    }

    void OnCharacterRevived(CharacterManager revived)
    {
        // If no character matched in Start, no revive ever destroys this object.
        if (source == null)
        {
            return;
        }
        if (revived == source && gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    public void OnDestroy()
    {
        BattleEvents.OnCharacterRevived -= OnCharacterRevived;
    }

}

/*
 * Holds one character model in a UI slot, shows its name and background plate, and opens the draft
 * confirmation dialog when the model container is tapped. Set replaces any earlier model, parents
 * the new one under ModelContainer, puts it on the UI layer, applies the character's shader
 * settings and fills the name label. Disable hides the labels and the model without destroying it.
 * A static flag turns tapping on or off for every instance at once.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

//===========================================================================
//===========================================================================
public class SelectDraftCharacter_TapController : MonoBehaviour
{
    /// <summary>
    /// Static, so one assignment enables or blocks taps on all instances.
    /// </summary>
    public static bool TapsEnabled = true;

    public Transform ModelContainer;
    public UILabel Name;
    public UISlicedSprite NameBG;

    [HideInInspector]
    public GameObject LoadedCharacter;

    public CharacterData cachedCharacter;

    //-----------------------------------------------------------------------
    // Start
    //-----------------------------------------------------------------------
    public void Start()
    {
        if (Name != null)
        {
            Name.text = string.Empty;
        }
    }

    //-----------------------------------------------------------------------
    // Set
    //-----------------------------------------------------------------------
    public void Set(CharacterData character, GameObject obj)
    {
        // The slot owns its model: a previous one is destroyed before the new one is stored.
        if (this.LoadedCharacter != null)
        {
            Destroy(this.LoadedCharacter);
        }

        this.LoadedCharacter = obj;
        this.cachedCharacter = character;

        Transform rootTransform = obj.transform;
        // Local scale is saved before reparenting, because Unity keeps world scale when the parent
        // changes and so alters localScale.
        Vector3 realScale = new Vector3(rootTransform.localScale.x, rootTransform.localScale.y, rootTransform.localScale.z);

        rootTransform.parent = ModelContainer;

        ScreenRaycaster raycaster = ModelContainer.gameObject.GetComponent<ScreenRaycaster>();
        if (raycaster != null)
        {
            // The container's raycaster is pointed at the root display camera.
            raycaster.Cameras = new UnityEngine.Camera[] { iDisplayManager.rootCamera.GetComponent<Camera>() };
        }

        rootTransform.localEulerAngles = Vector3.zero;
        rootTransform.localPosition = Vector3.zero;

        foreach (ParticleSystem item in obj.GetComponentsInChildren<ParticleSystem>())
        {
            // Ratio of the saved local scale to the one after reparenting. Example: scale 1 under
            // a container of scale 2 becomes 0.5, so particle startSize doubles to match the
            // restored scale.
            item.startSize *= (realScale.x / rootTransform.localScale.x);
        }

        rootTransform.localScale = realScale;
        obj.layer = LayerMask.NameToLayer("UI");
        // The object is named "c" followed by the character ID.
        obj.name = "c" + cachedCharacter.CharacterID;

        DisplayUtils.SetLayerRecursively(rootTransform, "UI");

        foreach(SkinnedMeshRenderer item in obj.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            // Shader settings from the character's metadata go onto every skinned mesh material in
            // the model.
            CharacterShaderFunctions.SetNormal(item.material, character.GetMetadata());
        }

        if (Name != null)
        {
            Name.enabled = true;
            Name.text = cachedCharacter.GetName();
        }

        if (NameBG != null)
        {
            NameBG.enabled = true;
        }
    }

    //-----------------------------------------------------------------------
    // Disable
    //-----------------------------------------------------------------------
    public void Disable()
    {
        // Hides rather than destroys, so a later Set call still destroys the old model.
        if (Name != null)
        {
            Name.enabled = false;
        }

        if (NameBG != null)
        {
            NameBG.enabled = false;
        }

        if (this.LoadedCharacter != null)
        {
            this.LoadedCharacter.SetActive(false);
        }
    }

    //-----------------------------------------------------------------------
    // OnTap
    //-----------------------------------------------------------------------
    public void OnTap(TapGesture gesture)
    {
        // Only taps that land on this slot's container are handled.
        if (gesture.Selection == ModelContainer.gameObject)
        {
            if (TapsEnabled == false)
                return;

            if (this.cachedCharacter == null)
            {
                return;
            }

            // Acts once, when the gesture has ended, and only if taps are enabled and a character
            // has been set.
            if (gesture.State != GestureRecognitionState.Ended)
            {
                return;
            }
			
            Debug.Log("OnTap[" + cachedCharacter.GetName() + "]");

            ModalConfirmDraftCharacter.Show(cachedCharacter);
        }
    }
}

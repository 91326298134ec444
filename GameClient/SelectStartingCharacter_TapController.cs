/*
 * Holds one starting-character model in a UI slot, shows its name and evolution description, and
 * opens the starting-character confirmation dialog when the model container is tapped. Start
 * clears the name and shows a loading text until Set arrives. Set replaces any earlier model,
 * parents the new one under ModelContainer on the UI layer, applies the character's shader
 * settings and fills both labels. A static flag turns tapping on or off for every instance.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

//===========================================================================
//===========================================================================
public class SelectStartingCharacter_TapController : MonoBehaviour 
{
    /// <summary>
    /// Static, so one assignment blocks or enables taps on every slot.
    /// </summary>
    public static bool TapsEnabled = true;

    public Transform ModelContainer;
    public UILabel Name;
    public UILabel Description;

    /// <summary>
    /// Public because the selection menu reads it and also clears it when a model fails to load.
    /// </summary>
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

        if (Description != null)
        { 
            // Stays until Set supplies the evolution description.
            Description.text = "Loading...";
        }
    }

    //-----------------------------------------------------------------------
    // Set
    //-----------------------------------------------------------------------
    public void Set(CharacterData character, GameObject obj)
    {
        if (this.LoadedCharacter != null)
        {
            // The slot owns its model: an earlier one is destroyed before the new one is kept.
            Destroy(this.LoadedCharacter);
        }

        this.LoadedCharacter = obj;
        this.cachedCharacter = character;

        Transform rootTransform = obj.transform;
        // Saved before reparenting, since Unity keeps world scale when the parent changes and so
        // alters localScale.
        Vector3 realScale = new Vector3(rootTransform.localScale.x, rootTransform.localScale.y, rootTransform.localScale.z);

        rootTransform.parent = ModelContainer;

        ScreenRaycaster raycaster = ModelContainer.gameObject.GetComponent<ScreenRaycaster>();
        if (raycaster != null)
        {
            raycaster.Cameras = new UnityEngine.Camera[] { iDisplayManager.rootCamera.GetComponent<Camera>() };
        }

        rootTransform.localEulerAngles = Vector3.zero;
        rootTransform.localPosition = Vector3.zero;

        foreach (ParticleSystem item in obj.GetComponentsInChildren<ParticleSystem>())
        {
            // Example: local scale 1 under a container of scale 2 turns into 0.5, so the ratio is
            // 2 and particle startSize doubles to match the restored scale.
            item.startSize *= (realScale.x / rootTransform.localScale.x);
        }

        rootTransform.localScale = realScale;
        obj.layer = LayerMask.NameToLayer("UI");
        obj.name = "c" + cachedCharacter.CharacterID;

        DisplayUtils.SetLayerRecursively(rootTransform, "UI");

        foreach(SkinnedMeshRenderer item in obj.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            CharacterShaderFunctions.SetNormal(item.material, character.GetMetadata());
        }

        if (Name != null)
        {
            Name.text = cachedCharacter.GetName();
        }

        if (Description != null)
        {
            // The description comes from the character's current evolution, not from the character
            // itself.
            Description.text = cachedCharacter.GetEvolution().Description;
        }
    }

    //-----------------------------------------------------------------------
    // OnTap
    //-----------------------------------------------------------------------
    public void OnTap(TapGesture gesture)
    {
        if (gesture.Selection == ModelContainer.gameObject)
        {
            if (TapsEnabled == false)
                return;

            if (this.cachedCharacter == null)
            {
                return;
            }
			
            // Only a finished tap on this container, with taps enabled and a character set, opens
            // the dialog.
            if (gesture.State != GestureRecognitionState.Ended)
            {
                return;
            }
			
            Debug.Log("OnTap[" + cachedCharacter.GetName() + "]");

            ModalConfirmStartingCharacter.Show(cachedCharacter);
        }
    }
}

/*
 * Runs a blocking tutorial overlay described by a TutorialOverlayInput. Show puts the input in a
 * static cache and displays the menu, or queues it if an overlay already exists. The new
 * instance's Awake starts OpenSequence, which reads that cache and clones the hitbox, arrow,
 * character-arrow and textbox templates. Taps are ignored until readyToContinue is set. A tap then
 * either dismisses with an empty result, picks a character by raycast or a hitbox by its Sid, or
 * pulses the arrows and shakes targets as a hint. Dismiss runs the callback before Close, and
 * queued inputs load once IsReadyToLoad sees no ActiveInstance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class ModalTutorialOverlay : UI_Menu
{
	public GameObject ArrowTemplate;
	public GameObject HitboxTemplate;

	public GameObject TextboxTemplate_Top;
	public GameObject TextboxTemplate_Bottom;

	/// <summary>
	/// False until OpenSequence has created every element and finished the textbox stagger;
	/// OnModalTapped and OnTargetTapped return early while it is false.
	/// </summary>
	[HideInInspector]
	public bool readyToContinue = false;

	public static ModalTutorialOverlay ActiveInstance;
	/// <summary>
	/// Static so that Show and LoadNextTutorial can hand the input to the instance that
	/// UI_Menu.Display creates; OpenSequence, OnModalTapped and Dismiss all read it.
	/// </summary>
	private static TutorialOverlayInput cachedData;
	/// <summary>
	/// Filled by CreateHitbox with each non-null ShakeTarget; ShakeHitboxTargets shakes them on a
	/// missed tap.
	/// </summary>
	private List<GameObject> shakeTargets = new List<GameObject>();
	/// <summary>
	/// Holds every plain and character arrow, so UpdateArrowFacings and PulseArrows can reach them.
	/// </summary>
	private List<GameObject> pulseArrows = new List<GameObject>();
	/// <summary>
	/// Maps each character arrow's RectTransform to its character, so Update can keep the arrow
	/// over the moving model.
	/// </summary>
	private Dictionary<RectTransform, CharacterManager> characterArrows = new Dictionary<RectTransform, CharacterManager>();

	#region - Public Methods -

	/// <summary>
	/// Any of the four arrays may be null and is then skipped; if both Hitboxes and Characters are
	/// null, the first tap after opening dismisses.
	/// </summary>
	public class TutorialOverlayInput
	{
		public TutorialArrow[] Arrows;
		public TutorialHitbox[] Hitboxes;
		public TutorialTextbox[] Textboxes;
		public TutorialCharacter[] Characters;

		/// <summary>
		/// Invoked at most once, from Dismiss, before the overlay closes.
		/// </summary>
		public Action<TutorialOverlayOutput> OnCompletedCallback;
	}

	public class TutorialTextbox
	{
		/// <summary>
		/// Used as the anchored position and also divided by Screen.height and Screen.width to
		/// choose the top or bottom template and whether to mirror.
		/// </summary>
		public Vector2 Position = Vector2.zero;
		public Anchor Anchor = Anchor.Center;
		public string Title;
		public string Info;
		public string HelperText;
	}

	public class TutorialHitbox
	{
		/// <summary>
		/// Stored on the clone with SetSid and returned as SelectedHitbox when that hitbox is
		/// tapped.
		/// </summary>
		public string Name;
		public Anchor Anchor = Anchor.Center;
		public Vector2 Position = Vector2.zero;
		public Vector2 Size = Vector2.one;
		/// <summary>
		/// Optional object that is shaken when the player taps outside every valid target.
		/// </summary>
		public GameObject ShakeTarget = null;
	}

	public class TutorialArrow
	{
		public Vector2 Position = Vector2.zero;
		public Anchor Anchor = Anchor.Center;
		/// <summary>
		/// Degrees around the z axis, applied to the arrow's Container child.
		/// </summary>
		public float Rotation;
	}

	public class TutorialCharacter
	{
		public Guid CharacterGuid;
		/// <summary>
		/// Characters without an arrow can still be selected by tapping their model.
		/// </summary>
		public bool ShowArrow;
	}

	/// <summary>
	/// Only one field is meaningful per dismissal; the other holds Guid.Empty or string.Empty.
	/// </summary>
	public class TutorialOverlayOutput
	{
		public Guid SelectedCharacter;
		public string SelectedHitbox;
	}

	/// <summary>
	/// First-in, first-out queue; LoadNextTutorial always takes index 0.
	/// </summary>
	private static List<TutorialOverlayInput> pendingTutorials = new List<TutorialOverlayInput>();

	public static void Show(TutorialOverlayInput data)
	{
		// Each queued call registers its own conditional event, and LoadNextTutorial returns
		// without effect once the queue is empty.
		if (ActiveInstance != null)
		{
			pendingTutorials.Add(data);
			AlertManager.RegisterConditionalEvent(IsReadyToLoad, LoadNextTutorial);
			return;
		}

		cachedData = data;

		if (BattleHUD.ActiveInstance != null)
		{
			// Battle input is blocked while the overlay loads; Awake clears the flag again.
			BattleHUD.IgnorePlayerInputs = true;
		}

		UI_Menu.Display("ModalTutorialOverlay");
	}

	public static void Hide()
	{
		if (ActiveInstance == null) return;
		ActiveInstance.Close();
	}

	private static bool IsReadyToLoad()
	{
		return ActiveInstance == null;
	}

	private static void LoadNextTutorial(object obj)
	{
		if (pendingTutorials.Count == 0) return;

		// Each array is copied with ToArray into a fresh input, so the cached input shares no
		// array with the queued object, though the elements are the same objects.
		cachedData = new TutorialOverlayInput();

		cachedData.Arrows = pendingTutorials[0].Arrows == null ? null : pendingTutorials[0].Arrows.ToArray();
		cachedData.Characters = pendingTutorials[0].Characters == null ? null : pendingTutorials[0].Characters.ToArray();
		cachedData.Hitboxes = pendingTutorials[0].Hitboxes == null ? null : pendingTutorials[0].Hitboxes.ToArray();
		cachedData.Textboxes = pendingTutorials[0].Textboxes == null ? null : pendingTutorials[0].Textboxes.ToArray();

		cachedData.OnCompletedCallback = pendingTutorials[0].OnCompletedCallback;

		pendingTutorials.RemoveAt(0);

		if (BattleHUD.ActiveInstance != null)
		{
			BattleHUD.IgnorePlayerInputs = true;
		}

		UI_Menu.Display("ModalTutorialOverlay");
	}

	#endregion

	#region - UI_Menu Methods -

	protected override void Awake()
	{
		base.Awake();

		// From here on, further Show calls are queued instead of displayed.
		ActiveInstance = this;

		if (BattleHUD.ActiveInstance != null)
		{
			BattleHUD.IgnorePlayerInputs = false;
		}

		// The templates stay inactive and only serve as sources; every clone is activated
		// explicitly after Instantiate.
		ArrowTemplate.SetActive(false);
		TextboxTemplate_Top.SetActive(false);
		TextboxTemplate_Bottom.SetActive(false);
		HitboxTemplate.SetActive(false);

		StartCoroutine(OpenSequence());
	}

	private Transform CreateHitbox(TutorialHitbox data)
	{
		GameObject obj = (GameObject)Instantiate(HitboxTemplate);
		obj.SetActive(true);

		Transform tf = obj.transform;
		Transform tfa = HitboxTemplate.transform;
		// Each clone is placed under the template's parent with the template's local position and
		// scale, so the prefab's layout is kept.
		tf.SetParent(tfa.parent);
		tf.localPosition = tfa.localPosition;
		tf.localScale = tfa.localScale;

		// OnTargetTapped reads this back with GetSid to report which hitbox was hit.
		obj.SetSid(data.Name);

		DisplayUtils.SetAnchor(data.Anchor, obj.GetComponent<RectTransform>());

		// The input's position goes to the child named Container and the size to the child named
		// Hitbox; other children are left alone.
		foreach (RectTransform rt in obj.GetComponentsInChildren<RectTransform>())
		{
			switch (rt.name)
			{
				case "Container":
					rt.anchoredPosition = new Vector2(data.Position.x, data.Position.y);
					break;

				case "Hitbox":
					rt.sizeDelta = new Vector2(data.Size.x, data.Size.y);
					break;
			}
		}

		if (data.ShakeTarget != null)
		{
			shakeTargets.Add(data.ShakeTarget);
		}

		return tf;
	}

	private Transform CreateTextbox(TutorialTextbox data)
	{
		// The top template is used only above the vertical midpoint: y=600 on a 1080-high screen
		// gives 0.56 and picks top, while y=540 gives exactly 0.5 and picks bottom.
		GameObject template = (data.Position.y / Screen.height > 0.5f) ? TextboxTemplate_Top : TextboxTemplate_Bottom;

		GameObject obj = (GameObject)Instantiate(template);
		obj.SetActive(true);

		Transform tf = obj.transform;
		Transform tfa = template.transform;
		tf.SetParent(tfa.parent);
		tf.localPosition = tfa.localPosition;
		tf.localScale = tfa.localScale;

		foreach (LocalizedText localizedText in obj.GetComponentsInChildren<LocalizedText>())
		{
			switch (localizedText.name)
			{
				case "Title":
					localizedText.SetText(data.Title);
					break;

				case "Info":
					localizedText.SetText(data.Info);
					break;

				case "HelperText":
					// An empty or null HelperText leaves that child with whatever text the
					// template already has.
					if (data.HelperText != null
							&& data.HelperText.Length > 0)
					{
						localizedText.SetText(data.HelperText);
					}
					break;
			}
		}

		RectTransform root = obj.GetComponent<RectTransform>();

		RectTransform baseRoot = null;

		DisplayUtils.SetAnchor(data.Anchor, root);
		root.anchoredPosition = new Vector2(data.Position.x, data.Position.y);

		foreach (RectTransform rt in obj.GetComponentsInChildren<RectTransform>())
		{
			switch (rt.name)
			{
				case "Base":
					baseRoot = rt;
					break;

                case "Main":
                    rt.GetComponent<Image>().enabled = false;
                    break;
			}
		}

		// Boxes in the left half are mirrored. For example, x=300 on a 1920-wide screen gives
		// 0.16, so the anchored x becomes -300 and the root's x scale is negated. Base is flipped
		// once more so that, under the mirrored root, it keeps its template facing.
		if (data.Position.x / Screen.width < 0.5f)
		{
			root.anchoredPosition = new Vector3(-root.anchoredPosition.x, root.anchoredPosition.y);
			root.localScale = new Vector3(-root.localScale.x, root.localScale.y, root.localScale.z);
			baseRoot.localScale = new Vector3(-baseRoot.localScale.x, baseRoot.localScale.y, baseRoot.localScale.z);
		}

		// Pops from half size to the final, possibly mirrored, scale over 0.5 s while fading in
		// over 0.3 s.
		LeanTween.scale(obj, obj.transform.localScale, 0.5f).setFrom(new Vector3(0.5f, 0.5f, 1f)).setEase(LeanTweenType.easeOutBack);
		DisplayUtils.FadeUIObjectOpacity(obj, 0f, 1f, 0.3f);

		return tf;
	}

	private Transform CreateCharacterArrow(TutorialCharacter data)
	{
		GameObject obj = (GameObject)Instantiate(ArrowTemplate);
		obj.SetActive(true);

		Transform tf = obj.transform;
		Transform tfa = ArrowTemplate.transform;
		tf.SetParent(tfa.parent);
		tf.localPosition = tfa.localPosition;
		tf.localScale = tfa.localScale;

		RectTransform rt = obj.GetComponent<RectTransform>();
		// The manager may be null; UpdateCharacterArrow then leaves the arrow where the template
		// put it.
		CharacterManager cm = BattleManager.GetCharacterManager(data.CharacterGuid);

		characterArrows.Add(rt, cm);
		UpdateCharacterArrow(rt, cm);

		foreach (Transform tfChild in obj.GetComponentsInChildren<Transform>())
		{
			switch (tfChild.name)
			{
				case "Graphic":
					AnimateArrow(tfChild.gameObject);
					break;
			}
		}

		pulseArrows.Add(obj);

		return tf;
	}

	private Transform CreateArrow(TutorialArrow data)
	{
		GameObject obj = (GameObject)Instantiate(ArrowTemplate);
		obj.SetActive(true);

		Transform tf = obj.transform;
		Transform tfa = ArrowTemplate.transform;
		tf.SetParent(tfa.parent);
		tf.localPosition = tfa.localPosition;
		tf.localScale = tfa.localScale;

		DisplayUtils.SetAnchor(data.Anchor, obj.GetComponent<RectTransform>());

		foreach (RectTransform rt in obj.GetComponentsInChildren<RectTransform>())
		{
			switch (rt.name)
			{
				case "Container":
					rt.anchoredPosition = new Vector2(data.Position.x, data.Position.y);
					rt.localEulerAngles = new Vector3(0f, 0f, data.Rotation);
					break;

				case "Graphic":
					AnimateArrow(rt.gameObject);
					break;
			}
		}

		pulseArrows.Add(obj);

		return tf;
	}

	private void AnimateArrow(GameObject arrow)
	{
		// Bobs the graphic 20 units up and back every 0.3 s, looping with no end.
		LeanTween.moveLocal(arrow, arrow.transform.localPosition + (Vector3.up * 20f), 0.3f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
	}

	/// <summary>
	/// Mirrors an arrow's first Graphic child when its parent's anchored x lies left of half the
	/// screen width in pixels. For example, x=400 on a 1920-wide screen is less than 960, so it
	/// flips. It is called once, so repeated calls would flip back and forth.
	/// </summary>
	private void UpdateArrowFacings()
	{
		if (pulseArrows == null) return;

		foreach (GameObject obj in pulseArrows)
		{
			if (obj == null) continue;

			foreach (RectTransform rt in obj.GetComponentsInChildren<RectTransform>())
			{
				if (rt.name != "Graphic") continue;

				if (rt.parent.GetComponent<RectTransform>().anchoredPosition.x < Screen.width * 0.5f)
				{
					rt.localScale = new Vector3(-rt.localScale.x, rt.localScale.y, rt.localScale.z);
				}

				break;
			}
		}
	}

	private void UpdateCharacterArrows()
	{
		if (characterArrows == null) return;

		foreach (KeyValuePair<RectTransform, CharacterManager> pairing in characterArrows)
		{
			UpdateCharacterArrow(pairing.Key, pairing.Value);
		}
	}

	/// <summary>
	/// Projects the model to screen pixels, lifts the point 108 px and divides by the canvas scale
	/// factor to get canvas units. For example, a point at (800, 400) with factor 2 becomes (400,
	/// 254).
	/// </summary>
	private void UpdateCharacterArrow(RectTransform container, CharacterManager manager)
	{
		if (manager == null) return;

		GameObject obj = manager.GetWorldObject();
		if (obj == null) return;

		Vector3 screenPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, obj.transform.position);
		screenPosition.y += 108f;

		container.anchoredPosition = screenPosition / gameObject.GetComponent<Canvas>().scaleFactor;
	}

	private void PulseArrows()
	{
		if (pulseArrows == null) return;

		foreach (GameObject obj in pulseArrows)
		{
			if (obj == null) continue;

			foreach (Transform tf in obj.GetComponentsInChildren<Transform>())
			{
				switch (tf.name)
				{
					// The pulse restarts from scale 1 on every tap, growing to 2 over 0.3 s while
					// the sprite fades out.
					case "Pulser":
						tf.localScale = Vector3.one;
						LeanTween.scale(tf.gameObject, new Vector3(2f, 2f, 1f), 0.3f).setEase(LeanTweenType.easeOutQuad);
						break;

					case "Pulse_Sprite":
						DisplayUtils.FadeUIObjectOpacity(tf.gameObject, 1f, 0f, 0.3f);
						break;
				}
			}
		}
	}

	private void ShakeHitboxTargets()
	{
		if (shakeTargets == null) return;

		foreach (GameObject obj in shakeTargets)
		{
			if (obj == null) continue;
			LeanTween.shakePosition(obj, 15f, 0.2f);
		}
	}

	/// <summary>
	/// The order is hitboxes, arrows, character arrows, then one frame's wait, the facing pass,
	/// textboxes 0.3 s apart, and a final 0.1 s before input is accepted.
	/// </summary>
	private IEnumerator OpenSequence()
	{
		readyToContinue = false;

		if (cachedData.Hitboxes != null)
		{
			foreach (TutorialHitbox hitbox in cachedData.Hitboxes)
			{
				CreateHitbox(hitbox);
			}
		}

		if (cachedData.Arrows != null)
		{
			foreach (TutorialArrow arrow in cachedData.Arrows)
			{
				CreateArrow(arrow);
			}
		}

		if (cachedData.Characters != null)
		{
			foreach (TutorialCharacter character in cachedData.Characters)
			{
				if (!character.ShowArrow) continue;

				CreateCharacterArrow(character);
			}
		}

		yield return null;

		UpdateArrowFacings();

		if (cachedData.Textboxes != null)
		{
			foreach (TutorialTextbox textbox in cachedData.Textboxes)
			{
				CreateTextbox(textbox);
				yield return new WaitForSeconds(0.3f);
			}
		}

		yield return new WaitForSeconds(0.1f);

		readyToContinue = true;
	}

	protected override void Update()
	{
		base.Update();

		// Runs every frame so character arrows follow models that move or a camera that pans.
		UpdateCharacterArrows();
	}

	/// <summary>
	/// The callback runs before Close, so it sees this overlay still in place.
	/// </summary>
	private void Dismiss(TutorialOverlayOutput output)
	{
		if (cachedData.OnCompletedCallback != null)
		{
			cachedData.OnCompletedCallback(output);
		}

		Close();
	}

	#endregion

	public void OnModalTapped()
	{
		if (!readyToContinue) return;

		// With nothing to select, any tap counts as acknowledgement.
		if (cachedData.Hitboxes == null
			&& cachedData.Characters == null)
		{
			TutorialOverlayOutput output = new TutorialOverlayOutput();
			output.SelectedCharacter = Guid.Empty;
			output.SelectedHitbox = string.Empty;

			Dismiss(output);

			return;
		}

		if (cachedData.Characters != null)
		{
			RaycastHit hit;
			// When nothing is hit, hit keeps its default value with a null collider, so the
			// character loop is skipped.
			Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit);

			if (hit.collider != null)
			{
				foreach (TutorialCharacter character in cachedData.Characters)
				{
					CharacterManager cm = BattleManager.GetCharacterManager(character.CharacterGuid);
					if (cm == null) continue;

					GameObject obj = cm.GetWorldObject();
					if (obj == null) continue;

					Collider col = obj.GetComponentInChildren<Collider>();
					if (col == null) continue;

					// Only the first collider found under the character's world object counts as a
					// match.
					if (col != hit.collider) continue;

					Debug.LogFormat("Tapped Character [{0}]", cm.CachedCharacter.GetName());

					TutorialOverlayOutput output = new TutorialOverlayOutput();
					output.SelectedCharacter = cm.BattleCharacterGuid;
					output.SelectedHitbox = string.Empty;

					Dismiss(output);

					return;
				}
			}
		}

		// Reached when no listed character was tapped, including when only hitboxes exist; it
		// gives a hint instead of closing.
		PulseArrows();
		ShakeHitboxTargets();
	}

	public void OnTargetTapped(GameObject source)
	{
		if (!readyToContinue) return;

		TutorialOverlayOutput output = new TutorialOverlayOutput();
		output.SelectedCharacter = Guid.Empty;
		// The Sid is the TutorialHitbox.Name that CreateHitbox stored on the clone.
		output.SelectedHitbox = source.GetSid();

		Dismiss(output);
	}
}

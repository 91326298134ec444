/*
 * Shows short-lived floating text and sprites over battle characters, plus fixed sprites at the
 * HUD sprite template position. Both use two Recycler pools built from the battle HUD's templates.
 * Static entry points reach a lazily created singleton whose coroutines wait the delay, take a
 * pooled object, copy the template's transform, style and tween it, then free it back to its pool
 * after 1.5 seconds. The pools exist only once the HUD and its text template are present, so Init
 * may run again later. OnDestroy removes pooled objects and the host.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleText : MonoBehaviour
{
    /// <summary>
    /// Stays null until Init succeeds; the Instance getter and _floatingText treat null as a sign
    /// to retry Init.
    /// </summary>
    public Recycler texts;
    public Recycler sprites;

    //
    // INIT
    //

    // Singleton
    private static BattleText instance = null;
    /// <summary>
    /// First access creates a hidden host object; the pools stay null until the HUD and its text
    /// template are present.
    /// </summary>
    public static BattleText Instance
    {
        get {
            if (instance == null)
            {
                GameObject go = new GameObject("BattleTextSingleton");
                instance = go.AddComponent<BattleText>();
                instance.Init();
            }
            else if (instance.texts == null)
            {
                // Retries setup when the first attempt ran before the HUD existed; only texts is
                // checked, so sprites is rebuilt alongside it.
                instance.Init();
            }
            return instance;
        }
    }

    public void Init()
    {
        // Only the text template is checked before both pools are built.
        if (APBattleHUD.instance == null || APBattleHUD.instance.FloatingTextTemplate == null)
            return;

        texts = new Recycler(APBattleHUD.instance.FloatingTextTemplate, 6);
        sprites = new Recycler(APBattleHUD.instance.FloatingSpriteTemplate, 6);
    }




    //
    // Public non coroutine methods
    //
    public static void FloatingText(CharacterManager c, string text)
    {
        // White text, shown at once, moving with direction true.
        BattleText.FloatingText(c, text, Color.white, 0f);
    }

    public static void FloatingText(CharacterManager c, string text, Color color)
    {
        // The colour-only overload adds a 0.2 second delay, unlike the plain one.
        BattleText.FloatingText(c, text, color, 0.2f);
    }

    public static void FloatingText(CharacterManager c, string text, Color color, float delay)
    {
        // Each call starts its own coroutine on the singleton, so several texts overlap rather
        // than queue.
        Instance.StartCoroutine(Instance._floatingText(c, text, color, delay, true));
    }

    public static void FloatingText(CharacterManager c, string text, Color color, float delay, bool direction)
    {
        Instance.StartCoroutine(Instance._floatingText(c, text, color, delay, direction));
    }



    //
    // Text
    //
    private IEnumerator _floatingText(CharacterManager c, string text, Color color, float delay, bool direction)
    {
        // The delay counts in scaled game time.
        yield return new WaitForSeconds(delay);
        GameObject gChar = c.WorldObject;
        // A character without a world object shows nothing and takes nothing from the pool.
        if (gChar != null) {
            Transform woT = gChar.transform;
            if (APBattleHUD.instance == null)
                yield break;
            if (APBattleHUD.instance.FloatingTextTemplate == null)
                yield break;
            // The checks just above ensure Init can build the pools here.
            if (texts == null)
                Init();

            // The pooled object is reset to the template's parent, position, scale and rotation,
            // so a reused text starts from the same spot each time.
            GameObject floatText = texts.nextFree;
            Transform floatTextT = floatText.transform;
            Transform floatTextTemplateT = APBattleHUD.instance.FloatingTextTemplate.transform;
            floatTextT.parent = floatTextTemplateT.parent;
            floatTextT.position = floatTextTemplateT.position;
            floatTextT.localScale = floatTextTemplateT.localScale;
            floatTextT.rotation = floatTextTemplateT.rotation;
            floatText.AddComponent<UnitHUD> ();
            // Reuses the character's AddUnitHUD when present, otherwise adds one, and hands it the
            // text object.
            AddUnitHUD auh = gChar.GetComponent<AddUnitHUD> ();
            if (auh == null)
                auh = gChar.AddComponent<AddUnitHUD> ();
            auh.Init(floatText.gameObject);

            UILabel tm = floatText.GetComponent<UILabel>();
            // The pooled object must carry a FadeOut component; its Init coroutine runs on this
            // singleton.
            StartCoroutine (floatText.GetComponent<FadeOut> ().Init ());
            if (tm != null) {
                tm.MakePixelPerfect ();
                tm.color = color;
                tm.text = text;
                // Scales relative to the template scale set above: a template scale of 1 becomes
                // 0.7 for characters at negative world z, otherwise 0.99.
                if (woT.position.z < 0)
                    floatTextT.localScale *= 0.7f;
                else
                    floatTextT.localScale *= 0.99f;
            }

            // Rises 0.3 units over 1.33 seconds, finishing just before the object is freed at 1.5
            // seconds.
            iTween.MoveBy (floatText, new Vector3(0.0f, 0.3f, 0.0f), 1.33f);
            floatText.SetActive (true);
            StartCoroutine (DeactivateText (c, floatText, 1.5f));
        }
    }


    //
    // Sprites
    //
    public static void FloatingSprite(CharacterManager c, string spriteWord, float delay)
    {
        // Instance is evaluated before the argument, so the instance field is already assigned
        // when _floatingSprite is called.
        Instance.StartCoroutine(instance._floatingSprite(c, spriteWord, delay));
    }

    public static void FloatingSprite(CharacterManager c, string spriteWord)
    {
        Instance.StartCoroutine(instance._floatingSprite(c, spriteWord, 0f));
    }

    private IEnumerator _floatingSprite(CharacterManager c, string spriteWord, float delay)
    {
        yield return new WaitForSeconds(delay);
        GameObject gChar = c.WorldObject;
        if (gChar != null) {
            Transform woT = gChar.transform;

            // No HUD or pool check is made here, so Init must already have built the sprite pool.
            GameObject floatText = sprites.nextFree;
            Transform floatTextT = floatText.transform;
            Transform floatTextTemplateT = APBattleHUD.instance.FloatingSpriteTemplate.transform;
            floatTextT.parent = floatTextTemplateT.parent;
            floatTextT.position = floatTextTemplateT.position;
            floatTextT.localScale = floatTextTemplateT.localScale;
            floatTextT.rotation = floatTextTemplateT.rotation;
            floatText.AddComponent<UnitHUD> ();
            AddUnitHUD auh = gChar.AddComponent<AddUnitHUD> ();
            auh.Init(floatText.gameObject);

            UISprite tm = floatText.GetComponent<UISprite>();
            StartCoroutine (floatText.GetComponent<FadeOut> ().Init ());
            if (tm != null) {
                // SetBattleTextSprite chooses the sprite from spriteWord; alpha is then set to
                // full before the object is shown.
                DisplayUtils.SetBattleTextSprite(spriteWord, tm);
                tm.MakePixelPerfect ();
                tm.alpha = 1f;
                if (woT.position.z < 0)
                    floatTextT.localScale *= 0.7f;
                else
                    floatTextT.localScale *= 0.99f;
            }

            iTween.MoveBy (floatText, new Vector3(0.0f, 0.3f, 0.0f), 1.33f);
            floatText.SetActive (true);
            // The character's floatingSprites counter drops only after the 1.5 second wait.
            StartCoroutine (DeactivateSprite (c, floatText, 1.5f));
        }
    }

    public static void StaticSprite(string spriteWord, float delay, bool scaleIn, bool punchScale)
    {
        Instance.StartCoroutine(instance._staticSprite(spriteWord, delay, Vector3.zero, scaleIn, punchScale));
    }

    /// <summary>
    /// Defaults: no offset, no scale-in, punch on.
    /// </summary>
    public static void StaticSprite(string spriteWord, float delay = 0f)
    {
        Instance.StartCoroutine(instance._staticSprite(spriteWord, delay, Vector3.zero, false, true));
    }

    /// <summary>
    /// No offset, punch off.
    /// </summary>
    public static void StaticSprite(string spriteWord, float delay, bool scaleIn)
    {
        Instance.StartCoroutine(instance._staticSprite(spriteWord, delay, Vector3.zero, scaleIn, false));
    }

    public static void StaticSprite(string spriteWord, float delay, Vector3 offset, bool scaleIn)
    {
        Instance.StartCoroutine(instance._staticSprite(spriteWord, delay, offset, scaleIn, false));
    }

    public static void StaticSprite(string spriteWord, float delay, Vector3 offset, bool scaleIn, bool punchScale)
    {
        Instance.StartCoroutine(instance._staticSprite(spriteWord, delay, offset, scaleIn, punchScale));
    }

    private IEnumerator _staticSprite(string spriteWord, float delay, Vector3 offset, bool scaleIn, bool punchScale)
    {
        yield return new WaitForSeconds(delay);

        // Not tied to any character: no UnitHUD, no upward move, and it stays at the template
        // position plus offset.
        GameObject floatText = sprites.nextFree;
        Transform floatTextT = floatText.transform;
        Transform floatTextTemplateT = APBattleHUD.instance.FloatingSpriteTemplate.transform;
        floatTextT.parent = floatTextTemplateT.parent;
        floatTextT.position = floatTextTemplateT.position;
        floatTextT.rotation = floatTextTemplateT.rotation;
        floatTextT.localScale = floatTextTemplateT.localScale;

        // This fallback is used only when the object has no UISprite; with scaleIn set, it then
        // tweens to 0.01 on each axis.
        Vector3 originalScale = new Vector3(0.01f, 0.01f, 0.01f);

        UISprite tm = floatText.GetComponent<UISprite>();
        floatTextT.position += offset;
        if (tm != null) {
            DisplayUtils.SetBattleTextSprite(spriteWord, tm);
            tm.MakePixelPerfect ();
            tm.alpha = 1f;

            // Captured after the template scale is copied and before any shrink, so the scale-in
            // tween returns to the template scale.
            originalScale = floatTextT.localScale;
            if (scaleIn)
                floatTextT.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            if (punchScale) {
                // Doubles the current scale (0.02 when scaleIn shrank it), then starts a 0.75
                // second punch tween; with scaleIn, a 0.5 second tween toward originalScale runs
                // at the same time.
                floatTextT.localScale *= 2f;
                LeanTween.scale (floatText, new Vector3 (65.0f, 65.0f, 0.0f), 0.75f).setEase (LeanTweenType.punch).setUseEstimatedTime (true);
            }
        }
        if (scaleIn)
            LeanTween.scale (floatText, originalScale, 0.5f).setUseEstimatedTime(true);

        floatText.SetActive (true);
        // A null character means no counter is changed.
        StartCoroutine (DeactivateSprite (null, floatText, 1.5f));
    }


    public static string ReturnStringFromFloat(float f)
    {
        // Absolute value rounded up: -3.2 gives "4", 2.0 gives "2", 0 gives "0".
        return Mathf.CeilToInt(Mathf.Abs(f)).ToString();
    }




    //
    // Cleanup!
    //
    public void OnDestroy()
    {
        // Destroys this component's pooled objects, active ones included, then the singleton's
        // host object and component.
        if (instance != null)
        {
            if (texts != null) {
                foreach (GameObject go in texts.objectList) {
                    if (go != null) {
                        Destroy(go);
                    }
                }
            }

            if (sprites != null) {
                foreach (GameObject go in sprites.objectList) {
                    if (go != null) {
                        Destroy(go);
                    }
                }
            }

            Destroy(instance.gameObject);
            Destroy(instance);
        }
    }


    //
    // Deactivate
    //
    private IEnumerator DeactivateText(CharacterManager c, GameObject go, float seconds)
    {
        // Unlike the sprite path, the counter drops at once, before the wait, and never below
        // zero.
        if (c != null && c.floatingTexts > 0)
            c.floatingTexts -= 1;

        yield return new WaitForSeconds(seconds);
        // Returns the object to the text pool once the wait ends.
        texts.freeObject(go);
    }


    private IEnumerator DeactivateSprite(CharacterManager c, GameObject go, float seconds)
    {
        yield return new WaitForSeconds(seconds);

        // The counter is decremented only while it is above zero.
        if (c != null && c.floatingSprites > 0)
            c.floatingSprites -= 1;

        sprites.freeObject(go);
    }
}

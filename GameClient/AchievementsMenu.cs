/*
 * Opens a modal achievements panel through iManager, shows the account's completed ranks against
 * all ranks, and builds one entry per enabled achievement from a hidden template. Init records the
 * open instance, fills the grid and starts OpenSequence, which fades in the background and slides
 * the content in. Input is ignored until OpenSequence sets isReady and while a reward animation
 * runs. A "node" press asks Account for the reward and animates that entry, and "closeButton" runs
 * CloseSequence, which removes the UI once its tweens have run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;

public class AchievementsMenu : iManager 
{
    public GameObject	Background;
    public GameObject	Content1;
    public GameObject	Content2;
    public GameObject	Template;
    public nui_AutoSizedGridOrdered Grid;
    public UICenterOnTarget Centerer;
    public UILabel AchievementsCompleted;
    private int lastSelection;

    public static AchievementsMenu ActiveInstance;

    private static Dictionary<string, int> rf;

    private bool isReady;
    private bool isAnimating;

    public static void Show()
    {
        // Only opens when no instance is recorded in ActiveInstance, which Init sets.
        if( ActiveInstance == null )
            iManager.DisplayUI( "AchievementsMenu", -3.4f, false );
    }

    public override void Init() 
    {
        base.Init ();

        ActiveInstance = this;

        Vector3 pos = this.gameObject.transform.position;
        // Keeps x and y but sets z to -0.8.
        this.gameObject.transform.position = new Vector3( pos.x, pos.y, -0.8f );

        Template.SetActive( false );

        int highestAchievement = 0;

        int totalAchievements = 0;

        foreach( Achievement a in GameMetadata.Achievements.Values )
        {
            if( !a.Enabled )
                continue;

            // Each enabled achievement adds all its ranks to the total and the account's current
            // rank to the completed count; with 3-rank and 2-rank achievements at ranks 1 and 2
            // the label reads "3 / 5".
            totalAchievements += a.Ranks.Length;

            highestAchievement += Account.GetAchievementData( a.AchievementID ).Rank;
        }

        AchievementsCompleted.text = highestAchievement.ToString() + " / " + totalAchievements.ToString();

        RebuildAchievements();

        DisplayUtils.SetUIObjectOpacity( Background, 0f );
        // Content starts two screen heights above its rest position so OpenSequence can slide it
        // down to zero.
        Content1.transform.localPosition = Vector3.up * ( Screen.height * 2 );
        Content2.transform.localPosition = Vector3.up * ( Screen.height * 2 );

        StartCoroutine( OpenSequence() );
    }

    private IEnumerator OpenSequence()
    {
        TweenAlpha.Begin( Background.gameObject, 0.25f, 0.75f );

        yield return new WaitForSeconds( 0.2f );

        // From and to are set explicitly after Begin so each slide runs from two screen heights
        // above down to zero.
        TweenPosition tpc1 = TweenPosition.Begin( Content1, 0.3f, Vector3.zero );
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * ( Screen.height * 2 );
        TweenPosition tpc2 = TweenPosition.Begin( Content2, 0.3f, Vector3.zero );
        tpc2.to = Vector3.zero;
        tpc2.from = Vector3.up * ( Screen.height * 2 );

        // Input is accepted as soon as the slides start, not when they finish.
        isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        // Clearing isReady first makes ButtonPressed ignore presses during the close.
        isReady = false;

        SoundManager.ExecuteSoundEvent( "ModalMenuClick" );

        TweenPosition tpc1 = TweenPosition.Begin( Content1, 0.3f, Vector3.zero );
        // Content slides out downward, the opposite direction from its entry.
        tpc1.to = Vector3.up * ( Screen.height * -2 );
        tpc1.from = Vector3.zero;
        TweenPosition tpc2 = TweenPosition.Begin( Content2, 0.3f, Vector3.zero );
        tpc2.to = Vector3.up * ( Screen.height * -2 );
        tpc2.from = Vector3.zero;

        yield return new WaitForSeconds( 0.2f );

        TweenAlpha.Begin( Background.gameObject, 0.25f, 0f );

        yield return new WaitForSeconds( 0.3f );

        // Removal comes 0.5 seconds after the slides start, giving the 0.25 second fade time to
        // finish.
        iManager.RemoveUI( _mID );
    }

    public override void OnClose()
    {
        base.OnClose ();
    }

    /// <summary>
    /// Asks the open menu, if any, to rebuild its lists (an entry whose data ran out calls this).
    /// </summary>
    public static void RegisterRebuild()
    {
        if (ActiveInstance != null)
            ActiveInstance.RebuildAchievements();
    }

    public void RebuildAchievements()
    {
        // Entries from the previous build are destroyed first; the null check skips ones that are
        // already gone.
        foreach( Transform t in Grid.objects )
        {
            if( t != null )
                GameObject.Destroy( t.gameObject );
        }

        // The first entry in enumeration order whose rank exceeds its rewarded count, e.g. Rank 3
        // with Rewarded 2, becomes the centering target; if none qualifies the target is left
        // unchanged.
        bool hasCentered = false;

        List<Transform> items = new List<Transform>();

        foreach( KeyValuePair<int, Achievement> node in GameMetadata.Achievements )
        {
            Achievement achievement = node.Value;

            if( achievement == null )
                continue;

            if( !achievement.Enabled )
                continue;

            GameObject achievementUI = Instantiate( Template ) as GameObject;

            achievementUI.SetActive( true );

            Transform trans = achievementUI.transform;

            trans.parent = Template.transform.parent;
            trans.localPosition = Template.transform.localPosition;
            trans.localScale = Template.transform.localScale;

            items.Add( trans );

            iAchievement bridge = achievementUI.GetComponent<iAchievement>();

            if( bridge != null )
            {
                bridge.Set( achievement.AchievementID );

                if( !hasCentered )
                {
                    AchievementData ad = Account.GetAchievementData( achievement.AchievementID );

                    if( ad.Rank > ad.Rewarded )
                    {
                        hasCentered = true;
                        Centerer.FocusedTarget = trans;
                    }
                }
            }
        }

        // The grid's list is replaced with the new entries and flagged to lay them out again.
        Grid.objects = items.ToArray();
        Grid.repositionNow = true;
    }

    /// <summary>
    /// Squashes the entry holding the button to 1% height over 0.12 seconds, refreshes it with
    /// button._ID while flat, then restores the captured scale.
    /// </summary>
    private IEnumerator AwardAchievement( iButton button )
    {
        isAnimating = true;
        lastSelection = button._ID;
        Transform contentTrans = button.CachedTransform.parent;
        GameObject gameObject = contentTrans.gameObject;

        Vector3 originScale = new Vector3( contentTrans.localScale.x, contentTrans.localScale.y, contentTrans.localScale.z );
        Vector3 targetScale = new Vector3( contentTrans.localScale.x, contentTrans.localScale.y * 0.01f, contentTrans.localScale.z );
        TweenScale.Begin( gameObject, 0.12f, targetScale );

        SoundManager.ExecuteSoundEvent( "CollectAchievement" );

        yield return new WaitForSeconds( 0.12f );

        iAchievement bridge = gameObject.GetComponent<iAchievement>();

        if( bridge != null )
        {
            bridge.Set( button._ID );
        }

        TweenScale.Begin( gameObject, 0.12f, originScale );

        yield return new WaitForSeconds( 0.12f );

        isAnimating = false;
    }

    public override void ButtonPressed( iButton button )
    {
        // Presses are dropped before the open slide starts and during an award animation, so an
        // entry cannot be claimed twice mid-animation.
        if( !isReady )
            return;

        if( isAnimating )
            return;

        switch(button._TYPE)
        {
            case "node":
            {
                // The entry only animates when Account reports the reward request succeeded.
                if( Account.RequestAchievementReward( button._ID ) )
                {
                    StartCoroutine( AwardAchievement( button ) );
                }
            }
            break;

            case "closeButton":
            {
                StartCoroutine( CloseSequence() );
            }
            break;
        }
    }

    public override void ButtonContextPressed( iButton button )
    {
        // A context press is handled exactly like a normal press.
        ButtonPressed( button );
    }
}

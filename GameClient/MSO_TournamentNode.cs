/*
 * Context menu for the arena node. Arena is always offered, and Tournament is added once the
 * account's castle level reaches 4. Each option plays a click and shows its own menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MSO_TournamentNode : MapSceneObject
{

    protected override void OnTap()
    {
        base.OnTap();
        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        LeanTween.punchScale(this.gameObject, 0.05f, 1);

        var options = new Dictionary<string, Action>();
        options.Add(Localization.GetString(286), EnterArena);

        if (Account.account.CastleLevel >= 4)
        {
            options.Add(Localization.GetString(292), EnterTournament);
        }
        MapObjectContextMenu.Show(HomeSceneManager.ActiveSceneCamera, cachedTransform, options, Localization.GetString(285));
    }

    /// <summary>
    /// Double-tapping enters the arena directly only below castle level 4, where Arena is the sole
    /// option. At level 4 or higher the menu must be used.
    /// </summary>
    protected override void OnDoubleTap()
    {
        base.OnDoubleTap();

        if (Account.account.CastleLevel >= 4)
        {
            return;
        }

        EnterArena();
    }

    private void EnterTournament()
    {
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        DraftBattleMenu.Show();
    }

    private void EnterArena()
    {
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        MultiplayerMenu.Show();
    }
}

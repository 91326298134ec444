using System.Collections.Generic;

/// <summary>
/// The elite tournament marker on the campaign map; a press on the selected node opens the
/// tournament.
/// </summary>
public class iDraftNode : iMapNode
{
    /// <summary>
    /// Every started node adds itself in Start and removes itself in OnDestroy.
    /// </summary>
    public static List<iDraftNode> ActiveDraftNodes = new List<iDraftNode>();

    public override void Start()
    {
        ActiveDraftNodes.Add(this);
        base.Start();
    }

    public void OnDestroy()
    {
        if (ActiveDraftNodes.Contains(this)) ActiveDraftNodes.Remove(this);
    }

    protected override void Open()
    {
        DraftBattleMenu.Show();
    }
}

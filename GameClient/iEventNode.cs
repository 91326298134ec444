using System.Collections.Generic;

/// <summary>
/// The world event marker on the campaign map; a press on the selected node opens the world
/// event.
/// </summary>
public class iEventNode : iMapNode
{
    /// <summary>
    /// Every started node adds itself in Start and removes itself in OnDestroy.
    /// </summary>
    public static List<iEventNode> ActiveEventNodes = new List<iEventNode>();

    public override void Start()
    {
        ActiveEventNodes.Add(this);
        base.Start();
    }

    public void OnDestroy()
    {
        if (ActiveEventNodes.Contains(this)) ActiveEventNodes.Remove(this);
    }

    protected override void Open()
    {
        WorldEventMenu.Show();
    }
}

/*
 * Fills one row of the system message list from a GameMessage and then asks the parent grid to
 * reposition its rows.
 */
using UnityEngine;
using TorlaNex.Social.Models;

public class iSystemMessage : MonoBehaviour
{
    public UILabel Title;
    public UILabel Message;
    public UILabel Timestamp;
    
    [HideInInspector]
    public int messageId;
    
    public void Set(GameMessage message)
    {
        if (message == null)
            return;
        
        messageId = System.Convert.ToInt32(message.MessageId);
        
        if (Title != null)
            Title.text = message.Title;
        
        if (Message != null)
            Message.text = message.Message;
        
        // The timestamp is shown in local time as the short date, a space, then the short time.
        if (Timestamp != null)
            Timestamp.text = message.Timestamp.ToLocalTime().ToShortDateString() + " " + message.Timestamp.ToLocalTime().ToShortTimeString();
        
        // Refresh the grid
        nui_AutoSizedGridOrdered grid = transform.parent.GetComponent<nui_AutoSizedGridOrdered>();
        
        // The row needs a parent transform; a parent without the grid component is left alone.
        if (grid != null)
            grid.repositionNow = true;
    }
}

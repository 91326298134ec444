/*
 * Holds the UI references for a chat tab: title, counter and notification object.
 */
using UnityEngine;

public class ChatMenu_Tab : MonoBehaviour
{
    public LocalizedText Title;
    public LocalizedText Counter;
    public GameObject Notification;
}

/*
 * Holds the UI references for one private chat entry: name, info text, counter and highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMenu_PrivateChat : MonoBehaviour
{
    public LocalizedText Name;
    public LocalizedText Info;
    public LocalizedText Counter;

    public Image Highlight;
}

/*
 * At start, calls FirstTime when the Z1_Watchtower_3v3 contextual tutorial is not yet complete.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class Z1_Watchtower : MonoBehaviour
{
    void Start()
    {
        if (!Account.ContextualTutorialHasCompleted(ContextualTutorials.Z1_Watchtower_3v3))
        {
            FirstTime();
        }
    }

    void FirstTime()
    {

    }

    void FirstTime_2()
    {

    }
}

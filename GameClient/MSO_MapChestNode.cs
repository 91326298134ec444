/*
 * Opens a map chest on the first tap only: the opened flag blocks repeats while a punch and a
 * particle play. After 0.7 s it calls Account.OpenMapChest with whether Id is 1 and destroys the
 * node.
 */
using System.Collections;
using UnityEngine;

public class MSO_MapChestNode : MapSceneObject
{
    private bool opened;

    protected override void OnTap()
    {
        base.OnTap();

        if (opened)
        {
            return;
        }

        opened = true;
        StartCoroutine(OpenMapChest());
    }

    private IEnumerator OpenMapChest()
    {
        LeanTween.punchScale(this.gameObject, 1, 1);
        DisplayUtils.AttachParticle("Menu_Map_Open", transform, false);

        yield return new WaitForSeconds(0.7f);

        Account.OpenMapChest(Id == 1);

        Destroy(gameObject);
    }
}

/*
 * Declares a MonoBehaviour whose Start method has an empty body.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem;
using TorlaNex.MightAndMayhem.Client.Data;

public class Z2_GoblinGulch : MonoBehaviour
{
    void Start()
    {
    }
}

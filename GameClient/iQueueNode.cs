/*
 * Declares a MonoBehaviour with no members; attaching it adds nothing but its type.
 */
using UnityEngine;

public class iQueueNode : MonoBehaviour
{
}

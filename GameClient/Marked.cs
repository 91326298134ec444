/*
 * On each enable, gives the object a random yaw and gives the three claw animations random
 * playback speeds between 0.4 and 1.
 */
using UnityEngine;

public class Marked : MonoBehaviour {

    public Transform claw1;
    public Transform claw2;
    public Transform claw3;

    private string anim;


    void OnEnable()
    {
        // Integer Random.Range excludes 360, so the yaw is a whole degree from 0 to 359.
        transform.localRotation = Quaternion.Euler(0, Random.Range(0,360), 0);
        anim = claw1.animation.clip.name;
        claw1.animation[anim].speed = Random.Range(0.4f, 1);
        claw2.animation[anim].speed = Random.Range(0.4f, 1);
        claw3.animation[anim].speed = Random.Range(0.4f, 1);
    }

}

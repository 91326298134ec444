/*
 * Picks one of four materials for a renderer from the local clock when the scene starts, and
 * queues a day or night sound event through AlertManager.
 */
using UnityEngine;
using System;

public class SetMaterialBasedOnTimeOfDay : MonoBehaviour
{
    public Renderer TargetObject;

    public Material[] Materials;

    private int currentIndex = 0;

    public float Cycle = 86400f;

    private float blend = 0f;

    // Use this for initialization
    void Start () {

        TimeSpan time = DateTime.Now.TimeOfDay;
        TimeSpan morningStart = new TimeSpan(6, 0, 0);
        TimeSpan afternoonStart = new TimeSpan(9, 0, 0);
       TimeSpan duskStart = new TimeSpan(17, 0, 0);
       TimeSpan nightStart = new TimeSpan(20, 0, 0);

        // The ranges include their start and exclude their end: 06:00 to 09:00 gives index 0,
        // 09:00 to 17:00 gives index 1, 17:00 to 20:00 gives index 2, and everything else,
        // including midnight to 06:00, gives index 3. Example: 18:30 selects index 2 and the night
        // sound.
        if (time >= morningStart && time < afternoonStart)
        {
            AlertManager.RegisterEvent(1f, delegate (object[] o) { SoundManager.ExecuteSoundEvent("playday"); }, new object[0]);
            Set(0);
        }
        else if (time >= afternoonStart && time < duskStart)
        {
            AlertManager.RegisterEvent(1f, delegate (object[] o) { SoundManager.ExecuteSoundEvent("playday"); }, new object[0]);
            Set(1);
        }
        else if (time >= duskStart && time < nightStart)
        {
            AlertManager.RegisterEvent(1f, delegate (object[] o) { SoundManager.ExecuteSoundEvent("playnight"); }, new object[0]);
            Set(2);
        }
        else
        {
            AlertManager.RegisterEvent(1f, delegate (object[] o) { SoundManager.ExecuteSoundEvent("playnight"); }, new object[0]);
            Set(3);
        }
    }
	
	void Set (int index)
    {
        currentIndex = index;
        blend = 0f;

        // Materials needs at least four entries; the shader's _Blend is reset to 0 on the assigned
        // material.
        TargetObject.material = Materials[currentIndex];
        TargetObject.material.SetFloat("_Blend", blend);
    }
}

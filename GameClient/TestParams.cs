/*
 * Holds tuning switches for damage, randomness, AI, cooldown and damage scaling and interpolation,
 * on one component created on first use.
 */
using UnityEngine;

public class TestParams : MonoBehaviour 
{	
	static TestParams instance;
	
	public static TestParams Instance
	{
		get
		{
			// Builds a GameObject with this component on first access.
			if(instance == null)
			{
				GameObject Temp = new GameObject("TestParamsSingleton");
				instance = Temp.AddComponent<TestParams>();
			}
			return instance;
		}
	}

	public bool DamageOff = false;
	public bool randOff = false;
	public bool AI = true;
	public float CooldownScale = 1;
	public float DamageScale = 4;
	public float InterpSpeed = 0.5f;
}

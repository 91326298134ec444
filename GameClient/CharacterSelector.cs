using UnityEngine;

/// <summary>
/// Used to handle character selection reticles
/// </summary>
public class CharacterSelector : MonoBehaviour {

	/// <summary>
	/// Reference to instantiated healing selection reticle prefab
	/// </summary>
	GameObject HealingReticle;
	/// <summary>
	/// Reference to instantiated friendly selection reticle
	/// </summary>
	GameObject SelfReticle;
	/// <summary>
	/// Reference to instantiated enemy selection reticle
	/// </summary>
	GameObject EnemyReticle;

	/// <summary>
	/// Sets the scale of a reticle prefab
	/// </summary>
	/// <param name="ret">The ret.</param>
	private void SetScale(GameObject ret)
	{
		Transform reticle = ret.transform;
		// Only the first child box collider sizes the reticle; without one the prefab keeps its
		// own scale.
		BoxCollider BC = GetComponentInChildren<BoxCollider>();

		if(BC != null)
		{
			Vector3 boxColliderSize = BC.size;
			Vector3 scale = reticle.localScale;
			// The ring diameter is a quarter of the collider's width plus depth, e.g. sizes 2 and
			// 2 give 1; the prefab's y scale is kept.
			float newSize = (BC.size.x + BC.size.z) * 0.25f;
			scale = new Vector3(newSize, scale.y, newSize);
			reticle.localScale = scale;
		}
	}

	/// <summary>
	/// Instantiates the enemy reticle prefab and handles turning off friendlys if there are any
	/// </summary>
	public void TargetEnemy()
	{
		if (EnemyReticle == null)
		{
			EnemyReticle = (GameObject)Instantiate(Resources.Load("UI/Prefabs/Enemy_Reticle"));
			// The prefab's world position is reused as the local offset so the ring sits relative
			// to the character after parenting.
			Vector3 pos = EnemyReticle.transform.position;
			EnemyReticle.transform.parent = transform;
			EnemyReticle.transform.localPosition = pos;
			SetScale(EnemyReticle);
			
		}
		
		// Enemy targeting hides both other rings so only one colour shows.
		if (HealingReticle)  {HealingReticle.SetActive(false);}
		if (SelfReticle) {SelfReticle.SetActive(false);}

		EnemyReticle.SetActive(true);
	}

	/// <summary>
	/// Instantiates the friendly reticle prefab and handles turning off enemy reticles if they are on
	/// </summary>
	public void TargetFriendly()
	{
		if (HealingReticle == null)
		{
			HealingReticle = (GameObject)Instantiate(Resources.Load("UI/Prefabs/Heal_Reticle"));
			Vector3 pos = HealingReticle.transform.position;
			HealingReticle.transform.parent = transform;
			HealingReticle.transform.localPosition = pos;
			SetScale(HealingReticle);
		}

		// Friendly and self targeting hide only the enemy ring, so heal and self rings can show
		// together.
		if (EnemyReticle) {EnemyReticle.SetActive(false);}
		
		HealingReticle.SetActive(true);
	}

	/// <summary>
	/// Deactivates the friendly reticle if it is instantiated
	/// </summary>
	public void TurnOffFriendly()
	{
		// Nothing is created when the ring was never shown.
		if (HealingReticle == null) {return;}
		
		HealingReticle.SetActive(false);
	}

	/// <summary>
	/// Instantiates the self reticle prefab and handles turning off enemy reticles if they are on
	/// </summary>
	public void TargetSelf()
	{
		if (SelfReticle == null)
		{
			SelfReticle = (GameObject)Instantiate(Resources.Load("UI/Prefabs/Selection_Reticle"));
			Vector3 pos = SelfReticle.transform.position;
			SelfReticle.transform.parent = transform;
			SelfReticle.transform.localPosition = pos;
			SetScale(SelfReticle);
		}

		if (EnemyReticle) {EnemyReticle.SetActive(false);}
		
		SelfReticle.SetActive(true);
	}

	/// <summary>
	/// Turns off all reticles for the caster
	/// </summary>
	public void TurnOff()
	{
		if (EnemyReticle) {EnemyReticle.SetActive(false);}
		if (HealingReticle) {HealingReticle.SetActive(false);}
		if (SelfReticle) {SelfReticle.SetActive(false);}
	}

}

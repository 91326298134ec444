using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Custom/Object Spawner")]
public class ObjectSpawner : MonoBehaviour {
	
	public Vector3 SpawnPosition = Vector3.zero;								//spawn location					
	public Vector3 SpawnRotation = Vector3.zero;								//spawn rotation		
	
	public GameObject[] SpawnedPrefab;											//prefab to spawn			
	
	public float Rate;															//rate at which items spawn		

	public int MaxSpawned;														//maxium items to spawn
	public float delay;															//delay before spawning
	public bool InheritPosition;												//use the objects position to spawn
	public bool InheritRotation;												//use the objects rotation to spawn
	public bool parent;
	public bool UseDistance;
	
	private GameObject go;														//game object to hold spawned object
	private Vector3 lastPosition = Vector3.zero;

	// Use this for initialization
	IEnumerator Start () {
		
		if (SpawnedPrefab == null || SpawnedPrefab.Length == 0){
			Debug.LogWarning("ObjectSpawner - Object is null fool - " + gameObject.name);
			yield break;
		}

		
		if (delay > 0.0f)
			yield return new WaitForSeconds(delay);

        lastPosition = transform.position;
		
		// i counts only real spawns, so MaxSpawned 0 spawns nothing, and distance mode keeps
		// polling until enough exist.
		for (int i = 0; i < MaxSpawned; ){

			// The integer Range excludes its upper bound, so every array index can be picked.
			int randObject = UnityEngine.Random.Range(0,SpawnedPrefab.Length);

            //Use distance to generate a curve of gameobjects
            if (UseDistance == true)
            {
                // A new object appears once the spawner has moved more than one unit, leaving a
                // trail about one unit apart.
                if (Vector3.Distance(transform.position, lastPosition) > 1)
                {
                    // Without inheritance, SpawnPosition and SpawnRotation in Euler degrees are
                    // used as world values.
                    go = (GameObject)Instantiate(SpawnedPrefab[randObject], InheritPosition == true ? transform.position : SpawnPosition, InheritRotation == true ? transform.rotation : Quaternion.Euler(SpawnRotation));
                    lastPosition = transform.position;
                    i++;
                    // The spawned object becomes a sibling of this object, not its child.
                    if (parent == true)
                        go.transform.parent = transform.parent;
                }
            }
            else
            {
                go = (GameObject)Instantiate(SpawnedPrefab[randObject], InheritPosition == true ? transform.position : SpawnPosition, InheritRotation == true ? transform.rotation : Quaternion.Euler(SpawnRotation));
                i++;
                if (parent == true)
                    go.transform.parent = transform.parent;
            }
			// Rate is the wait in seconds between attempts, not spawns per second.
			yield return new WaitForSeconds(Rate);
		}
	}
}

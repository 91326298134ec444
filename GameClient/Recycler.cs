/*
 * Pool of clones of one prefab, where any object inactive in the hierarchy counts as free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Recycler
{
	public delegate void ObjectRecyclerChangedEventHandler(int available, int total);
	public event ObjectRecyclerChangedEventHandler onObjectRecyclerChanged;
 
	public List<GameObject> objectList = new List<GameObject>();
	private GameObject objectToRecycle;

  public Recycler(GameObject go, int totalObjectsAtStart)
  {
		// Pre-creates the requested number of clones, all inactive.
		objectList = new List<GameObject>(totalObjectsAtStart);
    objectToRecycle = go;
    for (int i = 0; i < totalObjectsAtStart; i++)
    {
      GameObject temp = GameObject.Instantiate(go) as GameObject;
      temp.SetActive(false);
      objectList.Add(temp);
    }
  }

	/// <summary>
	/// Reports free and total counts only when someone has subscribed to the event.
	/// </summary>
	private void fireRecycledEvent()
	{
		if (onObjectRecyclerChanged != null)
		{
			var available = objectList.Where(item => item.activeInHierarchy == false);
			onObjectRecyclerChanged(available.Count(), objectList.Count());
		}
	}
	
  /// <summary>
  /// Returns the first inactive object, or grows the pool by one clone when none is free. The
  /// object comes back inactive, so it keeps being handed out again until the caller activates it.
  /// </summary>
  public GameObject nextFree
  {
    get
    {
      GameObject gameobject = objectList.Where(item => item.gameObject.activeInHierarchy == false).FirstOrDefault();
      if (gameobject == null)
      {
        gameobject = GameObject.Instantiate(objectToRecycle) as GameObject;
        objectList.Add(gameobject);
      }
      gameobject.SetActive(false);

			fireRecycledEvent();

      return (gameobject);
    }
  }

  /// <summary>
  /// Returns an object to the pool by deactivating it and detaching it from its parent. A null
  /// argument only logs a warning.
  /// </summary>
  public void freeObject(GameObject objectToFree)
  {
    if (objectToFree == null)
    {
      DisplayUtils.LogWarning("Recycler.freeObject::Couldn't find objectToFree");
      return;
    }
    objectToFree.gameObject.SetActive(false);
    objectToFree.transform.parent = null;

		fireRecycledEvent();
  }
}

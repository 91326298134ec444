using System.Collections.Generic;
using UnityEngine;

public class Preview : MonoBehaviour 
{
	// static instance of this class
	private static Preview instance = null;   

	//debug settings to run all of these characters
	public bool PreviewModeOn = false;
	public List<string> characters = new List<string>();

  public Preview()
  {
  }


  public void Start()
	{
		//assign the static instance
		if (instance == null)
			instance = this;
	}

	/// <summary>
	/// Needs a Preview whose Start has run. Each call appends, so repeated calls duplicate entries.
	/// </summary>
	public static void PopulateCharacters()
	{
		foreach (TorlaNex.MightAndMayhem.Client.Data.CharacterData character in Account.Characters.Values)
		{
			instance.characters.Add(character.GetName() + "   ID = " + character.CharacterID + " AssetBundleID = " + character.GetMetadata().AssetBundleID + " PrefabID = " + character.GetEvolution().PrefabID);
		}
	}
	
}

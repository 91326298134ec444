using System.Collections;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Roster card for one character. It shows name, level, lock state, "new" marker and a training
/// countdown, and refreshes itself from account level and evolution events.
/// </summary>
public class iCharacterNode : iSelectableButton
{
	/// <summary>
	/// The name of the character this button will represent
	/// </summary>
	public UILabel _Name;
	/// <summary>
	/// The UI element displaying the character's level
	/// </summary>
	public UILabel _Level;
	/// <summary>
	/// The UI element displaying the icon of the character
	/// </summary>
	public UISprite _CharacterIcon;
 	/// <summary>
	/// The background to the level text label.
	/// </summary>
	public UISprite _LevelBG;
	/// <summary>
	/// The UI element displaying the lock icon.
	/// </summary>
	public UISprite _LockIcon;
	/// <summary>
	/// The UI slider displaying the remaining training time of the charcter
	/// </summary>
	public UISlider _TrainingProgress;
    /// <summary>
    /// The time remaining on training displayed in text
    /// </summary>
    public UILabel _TrainingProgressText;
	/// <summary>
	/// The UISprite border around this icon
	/// </summary>
	public UISlicedSprite _Border;
    /// <summary>
    /// The "new" marker shown over a newly acquired character
    /// </summary>
    public GameObject NewStatus;
    /// <summary>
    /// Cached Character
    /// </summary>
    public CharacterData cachedCharacter;

    /// <summary>
    /// Shared by all cards. It holds the ID of the character whose training just finished. The
    /// first card set to that ID resets it to -1 and plays the completion effect, so the effect
    /// plays only once.
    /// </summary>
    public static int lastTrainingCompleted = -1;

    /// <summary>
    /// True while the last coroutine tick saw training in progress. The switch from true to false
    /// plays the completion particle.
    /// </summary>
    private bool isTraining;

    // Use this for initialization
	void Start ()
    {
        isTraining = false;
        // Added here and removed in OnDestroy, so a destroyed card stops getting account events.
        Account.CharacterLevelModified += OnCharacterLevelModified;
        Account.CharacterEvolutionModified += OnCharacterEvolutionModified;
	}

    private void OnDestroy()
    {
        Account.CharacterLevelModified -= OnCharacterLevelModified;
        Account.CharacterEvolutionModified -= OnCharacterEvolutionModified;
    }

    /// <summary>
    /// Evolution can change the icon, so the whole card is set again.
    /// </summary>
    private void OnCharacterEvolutionModified(int id)
    {
        if (cachedCharacter != null && id == cachedCharacter.CharacterID)
        {
            Set(cachedCharacter);
        }
    }

    /// <summary>
    /// A level change only touches the level label, with a punch animation.
    /// </summary>
    private void OnCharacterLevelModified(int id)
    {
        if (cachedCharacter != null && id == cachedCharacter.CharacterID)
        {
            UpdateLevel_Animated();
        }
    }

    private void OnAccountLevelModified()
    {
        UpdateLevel();
    }
	/// <summary>
	/// Bootstrap this instance's control to display the specified character.
	/// </summary>
	/// <param name='c'>
	/// The character we want to present via this instance
	/// </param>
	public void Set(CharacterData c)
    {
        Set(c, false);
	}

    /// <summary>
    /// A null character clears the card. Labels, lock, progress bar and border are hidden, and the
    /// icon is set for ID -1.
    /// </summary>
    public void Set(CharacterData c, bool markAsNew)
    {
        cachedCharacter = c;

        if (cachedCharacter == null)
        {
            if (_Name != null)
                _Name.enabled = false;
            if (_Level != null)
                _Level.enabled = false;
            if (_TrainingProgressText != null)
                _TrainingProgressText.enabled = false;
            if (_LevelBG != null)
                _LevelBG.enabled = false;
			if (_LockIcon != null)
				_LockIcon.enabled = false;
			if (_TrainingProgress != null)
				_TrainingProgress.gameObject.SetActive(false);
			if (_Border != null)
				_Border.enabled = false;
			DisplayUtils.SetCharacterIcon(-1, 1, _CharacterIcon);
			return;
        }

		if(_Name != null)
		{
            _Name.text = c.GetName();
		}

		if (_Border != null)
		{
			_Border.enabled = true;
			// The border is enabled but fully transparent, so it is in place without being
			// visible.
			_Border.alpha = 0f;
		}

		// Owned characters get level, timer and "new" marker. Unowned ones are shown locked with a
		// greyed icon.
		if (Account.HasCharacter(cachedCharacter.CharacterID))
		{
			if (_LockIcon != null)
				_LockIcon.enabled = false;

			// Keeps running until cachedCharacter becomes null or Set starts it again.
			StopCoroutine("UpdateUnits");
			StartCoroutine("UpdateUnits");

            UpdateLevel();

			if (lastTrainingCompleted == cachedCharacter.CharacterID)
			{
				lastTrainingCompleted = -1;
				PlayParticleEffect();
			}

            // Handle showing the "new" flag over the character
            if (NewStatus != null)
            {
                if (markAsNew)
                {
                    NewStatus.SetActive(true);
                    // Punches the marker by 5 units on x and y over one second.
                    iTween.PunchScale(NewStatus, new Vector3(1f, 1f, 0f) * 5f, 1f);
                }
                else
                {
                    NewStatus.SetActive(false);
                }
            }
		}
		else
		{
            if (NewStatus != null) NewStatus.SetActive(false);

			if (_Level != null)
                _Level.enabled = false;
            if (_LevelBG != null)
                _LevelBG.enabled = false;
            if (_TrainingProgressText != null)
                _TrainingProgressText.enabled = false;
			if (_LockIcon != null)
				_LockIcon.enabled = true;

            if (_TrainingProgress != null)
                _TrainingProgress.gameObject.SetActive(false);

			if (_CharacterIcon != null)
            	DisplayUtils.SetCharacterIcon(cachedCharacter.CharacterID, cachedCharacter.Evolution, _CharacterIcon, true);
		}
    }

    public void SetAsNew()
    {
    }
    /// <summary>
    /// Updates the level.
    /// </summary>
    private void UpdateLevel()
    {
        if (cachedCharacter == null)
        {
            DisplayUtils.LogError("iCharacterInfoPanel.SetCharacterInfo : Character is null.");
            return;
        }

        if (_Level != null)
        {
            _Level.enabled = true;
            _Level.text = cachedCharacter.Level.ToString();
        }

        if (_LevelBG != null)
            _LevelBG.enabled = true;
    }

    private void UpdateLevel_Animated()
    {
        UpdateLevel();

        if (_Level != null)
        {
            iTween.PunchScale(_Level.gameObject, new Vector3(100f, 100f, 0f), 1f);
        }
    }


    /// <summary>
    /// Runtime loop to update the in game timer. This updates the train
    /// time and the UI progress bar. This method is a coroutine and will
    /// continue to update while a character is set.
    /// </summary>
    private IEnumerator UpdateUnits()
    {
        while (true)
        {
            if (cachedCharacter == null) break;

			if (_TrainingProgress != null && _TrainingProgressText != null)
			{
				if (cachedCharacter.CompletionTime != DataUtils.MaxValue && cachedCharacter.IsTraining)
				{
	                isTraining = true;
	                    			
					_TrainingProgress.gameObject.SetActive(true);
					
					float total = (float)cachedCharacter.TrainingTimeCost;
					float remainder = (float)cachedCharacter.TrainingTimeRemaining;
					// Fraction done. For example, a cost of 600 with 150 remaining gives 1 -
					// 150/600 = 0.75.
					_TrainingProgress.sliderValue = 1f - (remainder / total);
					
	                _TrainingProgressText.enabled = true;
	                // The label scale is set again on every tick.
	                _TrainingProgressText.transform.localScale = new Vector3(20f, 20f, 1f);
	                _TrainingProgressText.text = DisplayUtils.ConvertSecondsToTimeString(cachedCharacter.TrainingTimeRemaining);
				}
				else
				{
	                _TrainingProgress.gameObject.SetActive(false);
	                _TrainingProgressText.enabled = false;
	
	                if (isTraining)
	                {
	                    isTraining = false;
	                    PlayParticleEffect();
	                }
				}
			}
			
            // The icon is greyed when the character is not deployable or is not in the account's
            // characters.
            if (!cachedCharacter.IsDeployable || !Account.Characters.ContainsKey(cachedCharacter.CharacterID))
            {
                DisplayUtils.SetCharacterIcon(cachedCharacter.CharacterID, cachedCharacter.Evolution, _CharacterIcon, true);
            }
            else
            {
                DisplayUtils.SetCharacterIcon(cachedCharacter.CharacterID, cachedCharacter.Evolution, _CharacterIcon);
            }
            _CharacterIcon.enabled = true;
            

			// A tick every 0.1 s gives about ten refreshes per second.
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void PlayParticleEffect()
	{
		DisplayUtils.LoadUIParticle("Char_Training_Menu", _CharacterIcon.transform, new Vector3(0f, 0f, -15f));
	}
}

/*
 * Styles one difficulty-tier button for a raid. The tier is the GameObject's id, compared against
 * the alliance's highest completed tier for that raid. Completed tiers are tinted green, the next
 * tier is plain and unlocked, and later tiers are faded with a lock. With no completion record,
 * only tier 1 is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllianceMenu_RaidDifficultyNode : MonoBehaviour
{
    public LocalizedText Difficulty;

    public Image Lock;
    public Image BaseSprite;
    public Image Selected;

    public void Set(int raid, bool selected)
    {
        Selected.enabled = selected;

        var id = gameObject.GetId();
        
        // Ids outside 1 to 3 leave the label text unchanged.
        switch (id)
        {
            case 1:
                Difficulty.SetText("I");
                break;
            case 2:
                Difficulty.SetText("II");
                break;
            case 3:
                Difficulty.SetText("III");
                break;
        }

        if (Account.Alliance.CompletedRaids.ContainsKey(raid))
        {
            if (Account.Alliance.CompletedRaids[raid] >= id)
            {
                BaseSprite.color = new Color(0.4f, 1.0f, 0.6f, 1.0f);
                Lock.enabled = false;
                Difficulty.gameObject.SetActive(true);
            }
            else if (Account.Alliance.CompletedRaids[raid] + 1 == id)
            {
                BaseSprite.color = Color.white;
                Lock.enabled = false;
                Difficulty.gameObject.SetActive(true);
            }
            else
            {
                BaseSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                Lock.enabled = true;
                Difficulty.gameObject.SetActive(false);
            }
        }
        else if (id == 1)
        {
            BaseSprite.color = Color.white;
            Lock.enabled = false;
            Difficulty.gameObject.SetActive(true);
        }
        else
        {
            BaseSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            Lock.enabled = true;
            Difficulty.gameObject.SetActive(false);
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages one-time social reward buttons and the end-game prize button.
/// </summary>
public class RoseRewards : MonoBehaviour
{
    public GameInfo gameInfo;
    public Button[] rewardBtns;             //array of reward buttons
    public Button endGameReward;            //reward on end game screen
    public Sprite rewardSprite;
    public int roses;

	public void OnEnable()
	{
        gameInfo.CheckRoses();

		//loop through buttons
		foreach (Button btn in rewardBtns)
		{
			// A button's saved int defaults to 1 (available); 0 means already used.
			if (PlayerPrefs.GetInt(btn.name, 1) == 0)		//if there is already a player prefs for the button name and it is valid
			{
				btn.interactable = false;					//disable the button from being pressed
			}
			else
			{
                btn.interactable = true;
            }
		}

        // The prize is open only once it is unlocked and not yet claimed.
        if (PlayerPrefs.GetString("RewardUnlocked") == "True" && PlayerPrefs.GetString("CollectReward", "False") == "False")
        {
            endGameReward.interactable = true;
        }
        else
        {
            endGameReward.interactable = false;
        }
    }

	public void RewardRoses(Button rewardBtn)
	{
        if (Application.internetReachability == NetworkReachability.NotReachable)		//if not connected to the internet
        {
            gameInfo.noNetError.SetActive(true);
            return;
        }

        // Button names must match these cases and also serve as the PlayerPrefs keys.
        switch (rewardBtn.name)					//depending on the name of the butto, add some figbs and go to the correct linkj
        {
            case "Youtube":
                gameInfo.AddRose(roses);
                Application.OpenURL("http://bit.ly/exampleartistsub");
                break;
            case "Spotify":
                gameInfo.AddRose(roses);
                Application.OpenURL("https://open.spotify.com/artist/EXAMPLE_ARTIST_ID");
                break;
            case "Facebook":
                gameInfo.AddRose(roses);
                Application.OpenURL("https://www.facebook.com/exampleartist/");
                break;
            case "Twitter":
                gameInfo.AddRose(roses);
                Application.OpenURL("https://twitter.com/exampleartist");
                break;
            case "Instagram":
                gameInfo.AddRose(roses);
                Application.OpenURL("https://www.instagram.com/exampleartist/");
                break;
            case "ClaimPrize":
                // ClaimPrize gives no roses; it just records the claim.
                rewardBtn.enabled = false;
                PlayerPrefs.SetString("CollectReward", "True");
                Application.OpenURL("http://label.example/winners/");
                break;
        }

		// Every name, matched or not, is marked used here.
		PlayerPrefs.SetInt(rewardBtn.name, 0);          //set player pref to 0(false)
        rewardBtn.interactable = false;					//disable button so it cannot be opened again(second barrier of say playerprefs is error)
    }

    //set amount of roses given per reward
    public void SetRoses(int newRose)
    {
        roses = newRose;
    }

    /*******************************************************
     *  function: Clears all rewards
     */
    public void ClearData()
	{
		// Resets only the listed buttons and both reward strings; saved roses stay.
		foreach (Button btn in rewardBtns)			//loop through buttons
		{
            PlayerPrefs.SetInt(btn.name, 1);        //set player pref back to true
            btn.interactable = true;                //enable interactions
		}

        endGameReward.enabled = true;                           //the prize button can be claimed again
        PlayerPrefs.SetString("CollectReward", "False");       //player pref to keep track of if the player can claim reward
        PlayerPrefs.SetString("RewardUnlocked", "False");        //player can unlock avatar
    }

    public void EnableEndGameReward()
	{
        endGameReward.image.sprite = rewardSprite;
        endGameReward.interactable = true;
    }
}

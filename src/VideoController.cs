using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Shows the intro video once on first launch and mutes music while it plays.
/// </summary>
public class VideoController : MonoBehaviour
{
    public GameObject videoCanvas;                              //video canvas object
    public GameObject menuCanvas;                               //main menu canvas object
    public VideoPlayer video;                                   //video object player(has end event trggered)
    public GameInfo gameInfo;

    // Start is called before the first frame update
    void Start()
    {
        // With no connection the video is skipped and the first-play flag stays set, so it shows
        // on a later online launch.
        if(Application.internetReachability == NetworkReachability.NotReachable)
		{
            gameInfo.noNetError.SetActive(true);
            return;
		}

        if(PlayerPrefs.GetInt("FirstPlay", 1) == 1)                 //if the game has only been played the once
		{
            PlayVideo();                                            //call video play function
            // The flag is cleared as soon as playback starts, so closing early still counts as
            // played.
            PlayerPrefs.SetInt("FirstPlay", 0);
		}
    }

    public void CloseVideo()
	{
        video.Stop();
        menuCanvas.SetActive(true);                                 //activate main menu canvas
        videoCanvas.SetActive(false);                               //deactivate video canvas
        // Unmutes music even if the player had muted it with the toggle.
        gameInfo.audioSrcMusic.mute = false;
    }

	public void PlayVideo()
	{
        menuCanvas.SetActive(false);                                //deactivate main menu
        videoCanvas.SetActive(true);                                //activate video canvas
        video.Play();
        gameInfo.audioSrcMusic.mute = true;
	}
}

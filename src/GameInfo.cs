using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Central game state: rose count, obstacle spawning, audio, win and game over, and saved data.
/// </summary>
public class GameInfo : MonoBehaviour
{
    public int roses;             //roses collected on this session
    /// <summary>
    /// The inspector value overrides this default.
    /// </summary>
    public int rosesNeeded = 1000;            //roses needed to win the game
    public Text roseScore;              //rose score text on UI
    public Text rosesCollected;         //rose score text on UI for death screen
    public GameObject[] obsticles;      //array of obsticles to be spawned
    public CloudKidController cloudKid;     //cloud kid gameobject
    public GameObject player;           //player gameobject reference
    public GameObject mainMenu;         //main menu gameobject

    PlayerController playerController;      //player controller reference
    public BackgroundController[] background;       //background objects reference
    bool endHouseSpawned;               //has the end house been spawned?
    bool spawnRoseObs;                  //should the next obsticle be the rose power up?

    [Header("Audio SFX")]               //-----------Audio effects------------
    public AudioClip click;             //UI button click
    public AudioClip death;             //player has died(avatar object)
    public AudioClip collectRose;             //player has collected a rose

    public AudioSource audioSrcSFX;     //audio source of the sfx(will be only one, thats why its easier to use this than a single player)
    public AudioSource audioSrcMusic;   //music audio source

    public Sprite[] musicSprite;        //sprites for changing the sfx and music toggle buttons
    public Sprite[] sfxSprite;          //sprites for changing the sfx and music toggle buttons

    public GameObject noNetError;       //scrolling error if not connected to the internet
    public GameObject endGame;          //end of game menu pop up object

    private void Start()
	{
        playerController = player.GetComponent<PlayerController>();     //set player controller reference
        ResetObjects();                 //call reset objects function below

        //load saved data
        LoadData();                     //call load data function below

        // Loaded totals carry over between sessions, so the score shows saved roses at start.
        roseScore.text = roses.ToString();              //set new rose score text
        rosesCollected.text = roseScore.text;           //set new rose score text
    }

	//public function called by start button
	public void Play()
    {
        endHouseSpawned = false;        //enable house spawn(makes sure that if you curently play and win that the house wont spawn on home screen)
        cloudKid.gameObject.SetActive(true);        //enable cloud kid object

        // ResetObjects sets gravity to 0 for the menu; play restores it.
        player.GetComponent<Rigidbody2D>().gravityScale = 1;        //enable gravity on bird for ragdoll
        NextObsticle();        //call next obsticle function in gameinfo object

        //start rose obs timer
        Invoke("RoseObsticleSpawn", Random.Range(15, 30));

        //start all the backgrounds moving
        foreach (BackgroundController bg in background)
        {
            bg.Play();
        }
    }

    //public function called by figb object when it has been collected
    public void AddRose()
    {
        //play audio
        if(!audioSrcSFX.isPlaying)
		{
            audioSrcSFX.clip = collectRose;
            audioSrcSFX.Play();
		}

        roses++;        //increment roses
        //check if player has won
        if(roses >= rosesNeeded)
		{
            // Runs on every rose at or above the goal, so the 5 and 3.5 second invokes are
            // scheduled again for each extra rose.
            CheckRoses();
            endHouseSpawned = true;             //stop player from spawning(or avatar if has been unlocked)
            CancelInvoke("RoseObsticleSpawn");  //stop the rose obs timer, play starts it again
            Invoke("ResetObjects", 5f);         //call reset functions in 5 seconds
            Invoke("SpawnHouse", 3.5f);         //call spawn house function in 3.5 seconds
        }

        roseScore.text = roses.ToString();              //set new rose score text
        rosesCollected.text = roseScore.text;           //set new rose score text
    }

    //public function called by figb object when it has been collected
    public void AddRose(int addRoses)
	{
        //play audio
        if (!audioSrcSFX.isPlaying)
        {
            audioSrcSFX.clip = collectRose;
            audioSrcSFX.Play();
        }

        roses += addRoses;        //increment roses
        CheckRoses();             //unlock the reward if the new total reaches the goal

        roseScore.text = roses.ToString();              //set new rose score text
        rosesCollected.text = roseScore.text;           //set new rose score text
        // Reward roses are saved at once, unlike in-play roses which save on game over or win.
        SaveData();
    }

    public void CheckRoses()
	{
        // Unlock is stored as the string "True", which RoseRewards compares against.
        if (roses >= rosesNeeded && PlayerPrefs.GetString("RewardUnlocked", "False") == "False")
        {
            PlayerPrefs.SetString("RewardUnlocked", "True");
        }
    }

    //public function called by next poly object when it has been collected
    public void NextObsticle()
    {
        // No new obstacles spawn once the goal has been reached.
        if (!endHouseSpawned)          //if the house at the end of the game is not in the scene
        {
            if (spawnRoseObs)
            {
                // Int Random.Range excludes 3, so only prefabs 1 and 2 are chosen.
                GameObject prefab = Resources.Load("RoseObsticles/SpawnedRoseObsticle" + Random.Range(1, 3)) as GameObject;
                Instantiate(prefab, transform.position, Quaternion.Euler(0, 0, 0));
                spawnRoseObs = false;
            }
            else
            {
                GameObject prefab = Resources.Load("Obsticles/" + obsticles[Random.Range(0, obsticles.Length)].name) as GameObject;
                Instantiate(prefab, transform.position, Quaternion.Euler(0, 0, 0));       //spawn random obsticle

                if (Random.value > 0.5f)         //50 / 50 change to spawn rose
                {
                    cloudKid.SpawnRose();                                   //call spawn cloud kid function in clould kid controller
                }
                Invoke("SpawnClouds", Random.Range(0f, 1.5f));
            }
        }
    }

    void SpawnClouds()
	{
        // Clouds spawn ahead of the spawner within 1 to 6 units right and 0 to 4.5 up, slightly
        // behind in z.
        GameObject cloud = Instantiate(Resources.Load("Cloud"), transform.position + new Vector3(Random.Range(1, 6f), Random.Range(0f, 4.5f), 0.1f), Quaternion.Euler(0, 0, 0)) as GameObject;
        cloud.transform.localScale += new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
        // Each cloud has a 25% chance to chain another, so runs average about 1.33 clouds.
        if(Random.value >= 0.75f)
		{
            Invoke("SpawnClouds", Random.Range(0.5f,1.5f));
        }
    }

    public void GameOver()
    {
        // Cancels the rose-set timer and pending clouds so nothing spawns after death.
        CancelInvoke();             //cancel all invokes

        audioSrcSFX.clip = death;
        audioSrcSFX.Play();
        SaveData();

        // Both run together, so the player is hidden as the menu appears.
        Invoke("ResetObjects", 3.5f);     //collect old objects
        Invoke("LoadMenu", 3.5f);     //load main menu
    }

    public void RoseObsticleSpawn()
    {
        spawnRoseObs = true;
        //start rose obs timer
        Invoke("RoseObsticleSpawn", Random.Range(15, 30));
    }

    public void SpawnPlayer()
	{
        player.SetActive(true);     //enable player or the avatar if has won the first time
    }

    public void SpawnHouse()
    {
        endGame.SetActive(true);     //show end of game menu
    }

    public void Win()
    {
        SaveData();
    }

    //-------------------------AUDIO TOGGLES-----------------
    public void ToggleMusic(Button musicBtn)
    {
        audioSrcMusic.mute = !audioSrcMusic.mute;

        // Sprite index 0 is the unmuted look, 1 the muted look; the same for SFX.
        if(!audioSrcMusic.mute)
		{
            musicBtn.image.sprite = musicSprite[0];
        }
        else
		{
            musicBtn.image.sprite = musicSprite[1];
        }
    }

    public void ToggleSFX(Button sfxBtn)
    {
        audioSrcSFX.mute = !audioSrcSFX.mute;

        if (!audioSrcSFX.mute)
        {
            sfxBtn.image.sprite = sfxSprite[0];
        }
        else
        {
            sfxBtn.image.sprite = sfxSprite[1];
        }
    }

    //---------------------------RESETS OBJECTS-----------------
    public void ResetObjects()       //reset back to defaults
    {
        //stop all the backgrounds from moving
        foreach (BackgroundController bg in background)
        {
            bg.Stop();
        }

        // Fixed spawn point in world units.
        player.transform.position = new Vector3(-1.73f, 0, 0);   //set back to original spawn position
        player.transform.localRotation = Quaternion.Euler(Vector3.zero);    //set back to no rotation
        player.GetComponent<Rigidbody2D>().gravityScale = 0;    //disable gravity on bird(needed for animation on home screen)
        player.GetComponent<PolygonCollider2D>().enabled = true;        //enable collider
        playerController.dead = false;          //player is no longer dead
        // Deactivating the player last; earlier changes still apply while inactive.
        player.SetActive(false);                //set false to stop the avatar from being spawned when on the home screen
    }

    public void UIClick()
	{
        audioSrcSFX.clip = click;
        audioSrcSFX.Play();
    }

    public void MusicLink()
	{
        if(Application.internetReachability == NetworkReachability.NotReachable)		//if not connected to the internet
		{
            noNetError.SetActive(true);
        }
        else
		{
            Application.OpenURL("https://open.spotify.com/artist/EXAMPLE_ARTIST_ID");
        }
    }

    public void LoadMenu()
	{
        mainMenu.SetActive(true);
        cloudKid.gameObject.SetActive(false);       //set cloud kid as false(makes sure that if the player chooses to play again, it will spawn the roses correctly at the top of the screen)
    }

    //-------------------------SAVE/LOAD DATEA----------------
    public void LoadData()
	{
        roses = PlayerPrefs.GetInt("Roses", 0);        //total Roses
        // The value read here is not used.
        string tmpString = PlayerPrefs.GetString("CollectReward", "False");     //if the player has already collected there reward then dont let them win again
    }

    public void SaveData()
	{
        PlayerPrefs.SetInt("Roses", roses);             //save total roses
    }
}

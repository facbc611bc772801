/*
 * Runs a single-player catching game. A hand sprite follows the player's tracked arm, a randomly
 * chosen bootle receives the hand position every frame, and coins and bombs spawned ten units out
 * raise the score or cost health when they overlap the bootle. Start sets up the bootle, the saved
 * hi-score and the UI, then launches MatchingGame, which repeatedly runs the coroutine named by
 * state. Intro switches to "Play". Play repeats every frame until health runs out, then switches
 * to "End". End shows the result, saves any new record and calls ExitGame. The exiting flag, set
 * by ExitGame, ends that loop and keeps the exit sequence from starting twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MatchingGameLogic : MonoBehaviour {

    private bool switchHands;
    private bool local = true;
    private float switchHandsTimer = 30.0f;

    //Targets to be matched
    public Transform target;
    public Transform bombPrefab;

    public Transform hand;
    public Transform bootle;
    public Transform[] bootleSelection;

    private MatchingCoin[] coins;
    private int coinCount;

    private Vector2 direction;

    //Game state
    private string state = "Intro";

    //Coins
	public float targetDistance = 10.0f;	//How far the targets should start from the centre of the screen
	private float coinInterval = 2.0f;		//Seconds between new coin spawns	
	private float coinTimer = 3.0f;			//A timer for the above
    private int maxCoins = 3;               //Max number of coins on the screen at a time

    private float bombTimer;
    private float bombInterval = 999.0f;
    private int maxBombs = 3;
    private int bombCount;

    //Get scale for hand movement
    private float scale = 1.0f;
    private float magnitude = 1.0f;

    //Game variables
    private int health = 3;
    private int score;
    private int hiScore;
    private float time;
    private float clockTime;
    private float clockDistance = 9.0f;
    
    //UI Text
    public Text 	scoreText;
    public Text 	hiScoreText;
    public Text 	healthText;
    public Text     timerText;
    public Text     finalScoreText;
    public Text     endScoreText;
    public Text     bootleUnlockedText;

    //Animations
    public Animator injuryAnim;
    public CanvasGroup fadeCG;
    public UnityEngine.UI.Image[] heartImages;
    public Animator introAnim;
    public Animator switchHandsAnim;

    public MatchingBootleProperties bootleBehaviour;

    //Movement Variables
    private Vector2 bootleVel = Vector2.zero;

    // SFX & Music
    public AudioClip introMusic;
    public AudioClip loopMusic;
    public AudioClip cheeringSfx;
    public AudioClip completeSfx;
    public AudioClip switchHandsSfx;
    public AudioSource stopwatchAudio;

	// Exiting flag (prevent multiple exits if exit button pressed multiple times)
	private bool exiting;

    void Start () {
        if (loopMusic)
        {
            SoundManager.instance.SetMusic(introMusic, loopMusic);
        }
        
        // For an orthographic camera this is half the view height in world units, so a fully
        // extended arm puts the hand at that distance from the origin; with size 5 the hand stays
        // within 5 units.
        scale = Camera.main.orthographicSize;

        //Bootle Selection
        int bootleID = Random.Range(0, bootleSelection.Length);
        // Keeps the one randomly chosen entry and destroys the rest; integer Random.Range excludes
        // the upper bound, so every index is reachable. With an empty array the loop does nothing
        // and the inspector-assigned bootle stays.
        for(int i = 0 ; i < bootleSelection.Length ; i++)
        {
            if(i == bootleID){
                bootle = bootleSelection[i];
                bootleBehaviour = bootle.GetComponent<MatchingBootleProperties>();
            }
            else{
                Destroy(bootleSelection[i].gameObject);
            }
        }

        //Set up hi-score
        hiScore = PlayerPrefs.GetInt("Expressionist_" + KinectData.instance.GetPlayerID(1) + "_hiscore");
        hiScoreText.text = "Hi-Score: " + hiScore.ToString();

        //Set up UI Text
        ShowText(finalScoreText, false);
        ShowText(bootleUnlockedText, false);

        //These two lines ensure that if you're left-handed, the mechanics go as expected
        if (!KinectData.instance.GetRightHanded(1)) 
        {
            hand.GetComponent<SpriteRenderer>().flipX = true;
        }

        KinectData.instance.SetMultiplayer(false);

        UIEffects.FadeOut(fadeCG, 1f, this);

        // Log start
        GlobalLogger.logger.Log(string.Format("Start 1P game. Hi score: {0}", hiScore));

        StartCoroutine(MatchingGame());
    }

    void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ExitGame();
		}
    }

    void OnApplicationQuit()
    {
        // Log end
        GlobalLogger.logger.Close();
    }

    //State Machine procedure
	private IEnumerator MatchingGame()
	{
		while (!exiting)
		{
			// StartCoroutine with a string runs the method whose name equals state ("Intro",
			// "Play" or "End") and waits for it to finish. Each state sets the next name before
			// returning, and the null yield adds one frame between states.
			yield return StartCoroutine(state);
			yield return null;
		}
	}

    //---STATE 1---INTRODUCTION
    IEnumerator Intro()
    {
        //Animation
        introAnim.SetTrigger("appear");

        //Wait
        yield return new WaitForSeconds(3f);

        //Start Game
        KinectData.instance.StartGame();

        // Move to state 2
        state = "Play";

        yield return null;
    }

    //---STATE 2---PLAY GAME
    IEnumerator Play()
    {
        // One pass per frame. The bootle is updated before the collision check, so hits are tested
        // at this frame's positions. The loop ends as soon as health is zero or below.
        while (health > 0)
        {

            UpdateScore();		    //Update score display
            UpdateHealth();         //Update health display
            UpdateHands();
            bootleBehaviour.UpdateBootle(hand.position);

            //Controls target spawning
            GenerateCoins();
            GenerateBombs();

            //SWITCH HANDS---------------------------
            switchHandsTimer -= Time.deltaTime;
            if(switchHandsTimer <= 5f){
                stopwatchAudio.volume = 1;
            }
            else{
                stopwatchAudio.volume = 0;
            }

            // Swaps alternate the timer: after the first 30 seconds play switches to the other arm
            // and the timer resets to 15; after those 15 it switches back and resets to 30, and so
            // on.
            if(switchHandsTimer <= 0){
                
                GlobalLogger.logger.Log(string.Format("Switch hands: {0}", switchHands));
                StartCoroutine("SlowDown");
                switchHandsAnim.SetTrigger("appear");
                if(switchHandsSfx)
                {
                    SoundManager.instance.PlaySfx(switchHandsSfx);
                }

                hand.GetComponent<SpriteRenderer>().flipX = !hand.GetComponent<SpriteRenderer>().flipX;
                
                if(switchHands){
                    switchHands = false;
                    switchHandsTimer = 30.0f;
                }
                else{
                    switchHands = true;
                    switchHandsTimer = 15.0f;
                }
            }
            //-----------------------------------------
            HandleCollisions(); //Checks for hand hitting a coin
            
            yield return null;

        }

        //Game over
        bootleBehaviour.Kill();
        StopCoroutine("ShowClock");
        yield return new WaitForSeconds(.5f);
        state = "End";
    }

    //---STATE 3---END GAME
    IEnumerator End()
    {
        SoundManager.instance.StopMusic();

        //Just to make sure the healthscore and timebonus are correct, not necessary.
        UpdateHealth();
        
        //Temporarily silence clock ticking
        stopwatchAudio.volume = 0;

        SoundManager.instance.PlaySfx(completeSfx);

		if (score > hiScore)
		{
            SoundManager.instance.PlaySfx(cheeringSfx);
            hiScore = score;
			PlayerPrefs.SetInt("Expressionist_" + KinectData.instance.GetPlayerID(1) + "_hiscore", hiScore);
            finalScoreText.text = "New High Score!\n" + score.ToString();

            // Log
            GlobalLogger.logger.Log(string.Format("Game over. New hi score: {0}", score));

        }
        else
        {
            finalScoreText.text = "What a lovely painting!";
            endScoreText.text = "Final Score: " + score.ToString();

            // Log
            GlobalLogger.logger.Log(string.Format("Game over. Score: {0}", score));

        }
        ShowText(finalScoreText, true);

        yield return new WaitForSeconds(3f);

        ShowText(finalScoreText, false);

        ExitGame();

        yield return null;
    }

    void ExitGame()
    {
        // exiting is set in this same call, so any later call from Escape or End does nothing.
        if (!exiting)
        {
            StartCoroutine("ExitGameCR");
            exiting = true;
        }
    }

	private IEnumerator ExitGameCR()
	{
        //End game
        KinectData.instance.EndGame();

        UIEffects.FadeIn(fadeCG, 1f, this);
		yield return new WaitForSeconds(2f);
		Application.Quit();
		yield return null;
	}

    void UpdateTimer()
    {
        time -= Time.deltaTime;
        // Example: time 75.4 gives minutes floor(1.26) = 1 and seconds round(75.4) % 60 = 15,
        // shown as "01:15".
        string minutes = Mathf.FloorToInt(time / 60).ToString("00");
        string seconds = (Mathf.RoundToInt(time) % 60).ToString("00");
        timerText.text = minutes + ":" + seconds;
    }

    void UpdateHealth()
    {

		//set heart images
		for (int i = 0; i < 3; i++){
			// Heart i shows when health is at least i+1: health 2 shows hearts 0 and 1 and hides
			// heart 2; zero or less hides all. heartImages needs at least three entries.
			if (health < i+1){
				heartImages[i].enabled = false;
			}
			else {
				heartImages[i].enabled = true;
			}
		}
    }

    void UpdateScore()
    {
        scoreText.text = "Score: " + score.ToString();
    }

    void UpdateHands()
    {
        Vector2 rawHand = KinectData.instance.GetHandPosL(1); // Current raw handposition
        // && binds tighter than ||, so the right-hand reading is used for a left-handed player who
        // has not swapped or a right-handed player who has; otherwise the left-hand reading stays.
        if(!KinectData.instance.GetRightHanded(1) && !switchHands || KinectData.instance.GetRightHanded(1) && switchHands){ // If left handed and switchHands, use right hand pos
            rawHand = KinectData.instance.GetHandPosR(1);
        }

        float magnitude = KinectData.instance.GetMaxReachL(1);

        // In local mode the hand is measured from the same side's shoulder and divided by that
        // arm's maximum reach, so where the player stands does not matter.
        if (local)
        {
            rawHand = KinectData.instance.GetHandPosL(1) - KinectData.instance.GetShoulderPosL(1);
            if (
                (!KinectData.instance.GetRightHanded(1) && !switchHands) // If its left-handed not switching hands, use right hand
                || (KinectData.instance.GetRightHanded(1) && switchHands) // If right-handed and switching hands, use right hand
                )
            {
                magnitude = KinectData.instance.GetMaxReachR(1);
                rawHand = KinectData.instance.GetHandPosR(1) - KinectData.instance.GetShoulderPosR(1);
            }
        }
        // Example: a hand 0.3 units from the shoulder with reach 0.6 gives 0.5, clamped to at most
        // 1, then times a scale of 5 gives 2.5 world units, with z at 0.
        rawHand /= magnitude;
        rawHand = Vector3.ClampMagnitude(rawHand, 1.0f);
        rawHand *= scale;
        hand.position = rawHand;
    }

    /// <summary>
    /// Spring-like follow: each frame the pull toward the hand is capped at Time.deltaTime in
    /// length, added to the velocity, applied, then damped by 0.9. Under a steady pull a the damped
    /// velocity settles at 9a and the bootle moves 10a per frame, about 0.16 units at a = 0.016.
    /// </summary>
    void UpdateBootle()
	{
        Vector2 target = hand.position;
        Vector2 dir = target - (Vector2)bootle.position;
        dir = Vector2.ClampMagnitude(dir, Time.deltaTime);
        bootleVel += dir;
        bootle.position += (Vector3)bootleVel;
        bootleVel *= 0.9f;
    }

    void HandleCollisions()
    {
        GameObject collidedObject = Crashed();

        if (collidedObject != null)
        {
            MatchingCoin collidedCoin = collidedObject.GetComponent<MatchingCoin>();

            if (collidedCoin != null)
            {
                // A damage of 0 marks a coin worth one point; any other value is subtracted from
                // health as a bomb hit.
                if (collidedCoin.damage == 0)
                {
                    score++;
                    GlobalLogger.logger.Log(string.Format("Collected paint ball. Score: {0}", score));
                }
                else
                {
                    health -= collidedCoin.damage;
                    GlobalLogger.logger.Log(string.Format("Hit a bomb! Health: {0}", health));

                    injuryAnim.SetTrigger("injured");
                }

                coinCount--;
                collidedCoin.Destroy();

            }

        }
    }

    GameObject Crashed()
    {
        float radius = 0.5f; // Radius for overlap circle

        Collider2D overlapped = Physics2D.OverlapCircle(bootle.position, radius);
        if (overlapped != null)
        {
            return overlapped.gameObject;
        }
        return null;
    }

    public Vector2 GetShoulderPos(){
        Vector2 returnPos= KinectData.instance.GetShoulderPosR(1);
        if(KinectData.instance.GetRightHanded(1)){
            returnPos = KinectData.instance.GetShoulderPosL(1);
        }
        returnPos*=scale;
        return returnPos;
    }

    //--COINS---------------------------------
    void GenerateCoins()
    {
        // Time past the interval is discarded when the timer resets. coinTimer starts at 3, above
        // the 2-second interval, so the first coin appears on the first Play frame.
        coinTimer += Time.deltaTime;

        if (coinTimer > coinInterval)
        {
            coinTimer = 0;

            if (coinCount <= maxCoins)
            {
                // Integer Random.Range(-4, 4) gives -4 to 3. With y at ±10 and an optional axis
                // swap, x = 2 and y = -10 give (2, -10), or (-10, 2) after swapping.
                float x = (float)Random.Range(-4, 4);
                float y = 10.0f;
                if (Random.value < 0.5f)
                {
                    y *= -1;
                }

                Vector2 pos = new Vector2(x, y);

                //Switch axes
                if (Random.value < 0.5f)
                {
                    pos = new Vector2(y, x);
                }

                Instantiate(target, pos, Quaternion.identity);

            }

        }
    }

    //--BOMBS---------------------------------
    void GenerateBombs()
    {
        bombTimer += Time.deltaTime;

        if (bombTimer > bombInterval)
        {
            bombTimer = 0;

            if (bombCount <= maxBombs)
            {
                float x = (float)Random.Range(-4, 4);
                float y = 10.0f;
                if (Random.value < 0.5f)
                {
                    y *= -1;
                }

                Vector2 pos = new Vector2(x, y);

                //Switch axes
                if (Random.value < 0.5f)
                {
                    pos = new Vector2(y, x);
                }

                Instantiate(bombPrefab, pos, Quaternion.identity);

                // Log
                GlobalLogger.logger.Log(string.Format("Making a bomb"));
            }

        }

        // Difficulty increase
        if (score > 5){
            // bombInterval starts at 999, so no bomb appears early. The checks run in ascending
            // order each frame and the last match wins: score 12 sets 6, then 4. score is only
            // incremented in this class, so the interval never rises again.
            bombInterval = 6f;
        }
        if (score > 10){
            bombInterval = 4f;
        }
        if (score > 15){
            bombInterval = 3f;
        }
        if (score > 20){
            bombInterval = 2f;
        }
    }

    //--UI & VFX-------------------------------
    void ShowText(Text txt, bool flag){
        if (flag){
            txt.transform.localPosition = Vector2.zero;
        }
        else {
            txt.transform.localPosition = new Vector2(-3000f, 0f);
        }

    }

    void UpdateStopwatchAudio(){
        if(time < 10){
            stopwatchAudio.volume = 1;
        }
        else{
            stopwatchAudio.volume = 0;
        }
    }

    IEnumerator SlowDown(){
        // WaitForSeconds counts scaled time, so at 0.4 the slow motion lasts about 2.5 real
        // seconds. Time.deltaTime is scaled too, so the Play timers slow with it.
        Time.timeScale = 0.4f;
        yield return new WaitForSeconds(1.0f);
        Time.timeScale = 1f;
    }
}

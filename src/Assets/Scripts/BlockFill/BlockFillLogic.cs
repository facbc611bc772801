/*
 * Runs a flood-fill colour game on a hexagon grid, driven by tracked body data: a player lifts a
 * coloured block, and the region joined to their corner cell takes that colour. Start builds a
 * random grid and its sprites, then GameLoop runs the coroutine named by state; Intro and Play
 * each set the next state before they return. Play reads the hand colour and height each frame,
 * calls FillNeighbours to recolour and count the region, then ResetFilled clears the visit marks.
 * In multiplayer two players take turns from opposite corners, and the game ends when either
 * region reaches totalCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BlockFillLogic : MonoBehaviour {
	public bool multiplayer;
	public Transform cellSprite;
	public Transform completePtcls;
	/// <summary>
	/// The player whose turn it is, starting at 1; count and oldColorIdx are indexed with playerNum
	/// - 1.
	/// </summary>
	int playerNum = 1;

	public int gridSize = 10;
	int[,] grid;
	/// <summary>
	/// Visit marks for one FillNeighbours pass. ResetFilled must clear them before the next pass,
	/// or the fill stops at stale marks.
	/// </summary>
	bool[,] filled;
	bool[,] counted;
	/// <summary>
	/// Size of each player's region after their last fill, compared with totalCount to end the
	/// game.
	/// </summary>
	int[] count = new int[2];
	/// <summary>
	/// Cells a region needs to win: the whole grid in single player, or half of it in multiplayer
	/// (10 x 10 gives 50).
	/// </summary>
	int totalCount;

	SpriteRenderer[,] cellSprites;
	Color[] cellColors = new Color[] { Color.red, Color.blue, new Color(1, 1, 0), Color.green };
	string[] cellColorsText = new string[] { "red", "blue", "yellow", "green" };

	public Vector2 initPos;
	/// <summary>
	/// Cell where the current player's fill begins. startX defaults to 0 and Start sets startY to
	/// gridSize - 1, which is player 1's top-left corner.
	/// </summary>
	int startX;
	int startY;

	public Text progressText;
	public Text[] scoreText;
	public Animator introAnim, playerNumAnim, outroAnim;
	public Text introText, playerNumText, outroText, movesText;

	public CanvasGroup fadeCG;
	public Text hintText;
	public Animator hintAnim;

	public Transform p1Arrow, p2Arrow;

	bool tutorial;
	int moves;
	bool tutorialHandRaised, tutorialFillBoard;
	bool twiceInARowHint;
	/// <summary>
	/// Last colour each player used. It is seeded with the start cell's colour, so choosing the
	/// colour the region already has counts as a repeat.
	/// </summary>
	int[] oldColorIdx = new int[] { -1, -1 };

	string state = "Intro";

	public AudioClip[] fillSfx;
	public AudioClip errorSfx;
	public AudioClip completeSfx;
	public AudioClip introMusic;
	public AudioClip loopMusic;

	/// <summary>
	/// Countdown in seconds that lets ColorCell play at most one fill sound every 80 ms.
	/// </summary>
	float minSfxTime;

	bool exiting;

	void Awake() {
		KinectData.instance.InitColourProfiles(0.2f, 0.6f, true);
	}

	// Use this for initialization
	void Start () {
		multiplayer = KinectData.instance.GetMultiplayer();
		GlobalLogger.logger.Log("Multiplayer: " + multiplayer);
		
		// The tutorial runs only in single player, when this player's flag is still unset (GetInt
		// returns 0 for a missing key). Outro sets the flag to 1.
		if (PlayerPrefs.GetInt("BlockFill_" + KinectData.instance.GetPlayerID(playerNum) + "_tutorial") == 0 && !multiplayer) {
			tutorial = true;
			gridSize = 5;
			GlobalLogger.logger.Log("Starting tutorial");
		}

		// This must come after the tutorial check, because the tutorial shrinks gridSize to 5,
		// which makes the target 25.
		totalCount = gridSize * gridSize;
		if (multiplayer) {
			totalCount /= 2;
		}

		startY = gridSize - 1;

		grid = new int[gridSize, gridSize];
		filled = new bool[gridSize, gridSize];

		for (int i = 0; i < gridSize; i++) {
			for (int j = 0; j < gridSize; j++) {
				grid[i, j] = Random.Range(0, 4);
			}
		}

		p1Arrow.gameObject.SetActive(false);
		p2Arrow.gameObject.SetActive(false);

		// instantiate gameobjects for rendering
		cellSprites = new SpriteRenderer[gridSize, gridSize];

		CreateGrid();

		ColorGrid();

		// Player 1's corner is (0, gridSize-1) and player 2's is (gridSize-1, 0).
		oldColorIdx[0] = grid[0, gridSize - 1];

		if (multiplayer) {
			oldColorIdx[1] = grid[gridSize - 1, 0];
		}

		if (loopMusic) {
			SoundManager.instance.SetMusic(introMusic, loopMusic);
		}

		StartCoroutine("Tutorial");
		StartCoroutine("GameLoop");
	}

	// Update is called once per frame
	void Update () {
		minSfxTime -= Time.deltaTime;

		SetScoreText();

		if (Input.GetKeyDown(KeyCode.Escape)) {
			ExitGame();
		}
	}

	void OnApplicationQuit() {
		GlobalLogger.logger.Close();
	}

	IEnumerator GameLoop() {
		while (!exiting) {
			// Waits for the named state to finish, then reads state again; a state that leaves
			// state unchanged simply runs again.
			yield return StartCoroutine(state);
		}
	}

	IEnumerator Intro() {
		UIEffects.FadeOut(fadeCG, 1, this);
		yield return new WaitForSeconds(1);
		introAnim.SetTrigger("appear");
		yield return new WaitForSeconds(2);

		KinectData.instance.StartGame();

		state = "Play";

		yield return null;
	}

	IEnumerator Play() {
		bool completion = false;
		bool switchPlayers = false;
		string handString = "right";

		// A coin flip picks who starts. Player 2 moves the fill origin to the bottom-right corner.
		if (multiplayer) {
			playerNum = 1;
			if (Random.value < 0.5f) {
				playerNum = 2;
				startX = gridSize - 1;
				startY = 0;
			}
			playerNumText.text = "Player " + playerNum + "'s turn";
			playerNumAnim.SetTrigger("appear");

			GlobalLogger.logger.Log("Player " + playerNum + " starts");
		}

		while (!completion) {
			DisplayArrows();

			// check the current player's hand
			Color chosenColour = KinectData.instance.GetColourInHandL(playerNum);
			// The block is read from the hand opposite the dominant one, so a right-handed player
			// holds it in the left hand.
			if (!KinectData.instance.GetRightHanded(playerNum)) {
				chosenColour = KinectData.instance.GetColourInHandR(playerNum);
				handString = "right";
			} else {
				handString = "left";
			}
			
			int colIdx = ValidColor(chosenColour);
			if (colIdx >= 0) {
				GlobalLogger.logger.Log("Player " + playerNum + " is holding " + cellColorsText[colIdx] + " in their " + handString + " hand");
			}

			// colIdx will be > -1 if the colour is valid
			if (HandUp(playerNum) && colIdx >= 0) {
				GlobalLogger.logger.Log("Player " + playerNum + " is holding up a block");

				// Picking the region's current colour would change nothing, so it is rejected with
				// a sound and a hint, and the hint is muted for 6 seconds.
				if (colIdx == oldColorIdx[playerNum - 1]) {
					GlobalLogger.logger.Log("ERROR: The same colour is being used twice (Played " + (colIdx >= 0 ? cellColorsText[colIdx] : "-1") + ". Last P1 " + (oldColorIdx[0] >= 0 ? cellColorsText[oldColorIdx[0]] : "-1") + " Last P2 " + (oldColorIdx[1] >= 0 ? cellColorsText[oldColorIdx[1]] : "-1") + ")");
					if (errorSfx) {
						SoundManager.instance.PlaySfx(errorSfx);
					}
					if (!twiceInARowHint) {
						StopCoroutine("ShowHint");
						StartCoroutine("ShowHint", "If you're trying to colour " + cellColorsText[colIdx] + ", the tiles are already " + cellColorsText[colIdx] + "!");
						twiceInARowHint = true;
						StartCoroutine(ResetTwiceInARowHint(6));
					}
				} else {
					oldColorIdx[playerNum - 1] = colIdx;

					// Cleared so that FillNeighbours, which adds one for each cell it visits,
					// leaves the full region size here.
					count[playerNum - 1] = 0;
					
					FillNeighbours(startX, startY, colIdx, playerNum - 1);
				
					SoundManager.instance.PlaySfx(fillSfx[0]);

					moves++;
					GlobalLogger.logger.Log("Turn number " + moves + " complete. Player " + playerNum + " coloured " + count[playerNum - 1] + " cells");	

					// reset all the cells
					ResetFilled();

					// The move completes only once the hand drops. Without this wait, one raised
					// hand would trigger a fill on every later frame.
					bool handDown = false;
					float timeElapsed = 0;
					bool lowerHandHint = false;
					while (!handDown) {
						// HandDown needs the hand 0.1 below the shoulder, while HandUp only needs
						// it above, so jitter near shoulder height can't register as a new lift.
						if (HandDown(playerNum)) {
							handDown = true;

							GlobalLogger.logger.Log("Player " + playerNum + " lowered their hand");
							
							if (!tutorialHandRaised) {
								tutorialHandRaised = true;
							}

							twiceInARowHint = false;

							if (multiplayer) {
								switchPlayers = true;

								if (playerNum == 1) {
									playerNum = 2;
									startX = gridSize - 1;
									startY = 0;
								} else {
									playerNum = 1;
									startX = 0;
									startY = gridSize - 1;
								}
							}
						} else {
							timeElapsed += Time.deltaTime;
							if (timeElapsed > 2 && !lowerHandHint) {
								StopCoroutine("ShowHint");
								StartCoroutine("ShowHint", "Lower your hand and pick another colour.");
								lowerHandHint = true;
							}
						}
						yield return null;
					}
				}
			}

			// When either region reaches its target the game ends, and the pending turn switch is
			// dropped so no turn banner appears.
			if (count[0] >= totalCount || count[1] >= totalCount) {
				completion = true;
				switchPlayers = false;
			}

			if (switchPlayers) {
				switchPlayers = false;
				playerNumText.text = "Player " + playerNum + "'s turn";
				playerNumAnim.SetTrigger("appear");

				GlobalLogger.logger.Log("Now it's Player " + playerNum + "'s turn");
			}

			yield return null;
		}

		state = "Outro";

		yield return null;
	}

	IEnumerator ResetTwiceInARowHint(float time) {
		yield return new WaitForSeconds(time);
		twiceInARowHint = false;
	}

	IEnumerator Outro() {

		// The tutorial ends the tracking session here because it reloads the scene instead of
		// calling ExitGame, which ends the session otherwise.
		if (tutorial) {
			yield return new WaitForSeconds(1);

			KinectData.instance.EndGame();
		} else {
			yield return new WaitForSeconds(3);
		}

		SoundManager.instance.StopMusic();

		StartCoroutine("Explosion");

		if (tutorial) {
			if (completeSfx) {
				SoundManager.instance.PlaySfx(completeSfx);
			}
			if (completePtcls) {
				Instantiate(completePtcls);
			}
			
			// Marks the tutorial done for this player, then reloads the scene so that Start sets
			// up the full game.
			PlayerPrefs.SetInt("BlockFill_" + KinectData.instance.GetPlayerID(playerNum) + "_tutorial", 1);
			outroText.text = "Tutorial Complete!";
			movesText.text = "You did it in " + moves + " moves.";
			outroAnim.SetTrigger("appear");

			GlobalLogger.logger.Log("Tutorial complete in " + moves + " moves");
			
			yield return new WaitForSeconds(4);
			UIEffects.FadeIn(fadeCG, 1, this);
			yield return new WaitForSeconds(3);
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		} else {
			if (completeSfx) {
				SoundManager.instance.PlaySfx(completeSfx);
			}
			if (completePtcls) {
				Instantiate(completePtcls);
			}

			if (multiplayer) {
				outroText.text = "Player 1 Wins!";
				// The comparison is strict, so a tie names Player 1 as the winner.
				if (count[1] > count[0]) {
					outroText.text = "Player 2 Wins!";
					GlobalLogger.logger.Log("Player 2 wins");
				} else {
					GlobalLogger.logger.Log("Player 1 wins");
				}
				movesText.text = string.Empty;
			} else {
				movesText.text = "You did it in " + moves + " moves.";
				GlobalLogger.logger.Log("Game over. Done in " + moves + " moves");
			}

			outroAnim.SetTrigger("appear");
			yield return new WaitForSeconds(4);
			ExitGame();
		}

		yield return null;
	}

	/// <summary>
	/// Callers stop any running ShowHint first. Tutorial waits on this coroutine, so its reminders
	/// wait out the 3 seconds.
	/// </summary>
	IEnumerator ShowHint(string hint) {
		hintText.text = hint;
		hintAnim.SetTrigger("show");
		yield return new WaitForSeconds(3);
		yield return null;
	}

	/// <summary>
	/// Until the player first lowers a hand after a fill, shows a reminder naming the block hand
	/// every 6 seconds plus the hint time. This runs in every mode; only the tutorial adds the
	/// final instruction.
	/// </summary>
	IEnumerator Tutorial() {
		string handString = "right";
		if (KinectData.instance.GetRightHanded(playerNum)) {
			handString = "left";
		}

		while (!tutorialHandRaised) {
			yield return new WaitForSeconds(6);
			if (!tutorialHandRaised) {
				yield return StartCoroutine("ShowHint", "Lift a coloured block with your " + handString + " hand.");
				GlobalLogger.logger.Log("Remind Player " + playerNum + " to use their " + handString + " hand");
			}
			yield return null;
		}

		if (tutorial) {
			yield return StartCoroutine("ShowHint", "Fill the board with one colour.");
		}
		yield return null;
	}

	void SetScoreText() {
		// if multiplayer, there are two progress bars
		if (multiplayer) {
			for (int i = 0; i < scoreText.Length; i++) {
				scoreText[i].text = count[i] + " / " + totalCount;
			}
			progressText.text = string.Empty;
		} else {
			// if not multiplayer, only 1 progress bar is displayed (Player 1)
			for (int i = 0; i < scoreText.Length; i++) {
				scoreText[i].text = string.Empty;
			}
			progressText.text = count[0] + " / " + totalCount;
		}
	}

	/// <summary>
	/// Lays out the cells in offset rows. Cells are 0.5 wide, rows are sqrt(0.75) * 0.5 ≈ 0.433
	/// apart, and odd rows shift right by half a cell. initPos centres the grid; for example,
	/// gridSize 10 gives about (-2.25, -1.95).
	/// </summary>
	void CreateGrid() {
		float beeOffset = 0.5f;
		float width = beeOffset;
		// use pythagoras to find the height
		float height = Mathf.Sqrt(0.75f) * width;
		initPos = new Vector2(width * (0.5f - gridSize * 0.5f), height * (0.5f - gridSize * 0.5f));

		for (int i = 0; i < gridSize; i++) {
			for (int j = 0; j < gridSize; j++) {
				Vector2 pos = initPos + new Vector2((j % 2) * 0.5f * width + width * i, j * height);
				Transform cell = Instantiate(cellSprite, pos, Quaternion.identity);
				cellSprites[i, j] = cell.GetComponent<SpriteRenderer>();
			}
		}

		// The arrows mark the two start corners: top-left for player 1, bottom-right for player 2.
		p1Arrow.position = initPos + new Vector2(0, (gridSize - 1) * height);
		p2Arrow.position = initPos + new Vector2((gridSize - 1) * width, 0);
	}

	void ColorGrid() {
		for (int j = 0; j < gridSize; j++) {
			for (int i = 0; i < gridSize; i++) {
				cellSprites[i, j].color = cellColors[grid[i, j]];
			}
		}
	}

	/// <summary>
	/// Recursive flood fill from (x, y). It visits each connected cell that shares this cell's
	/// colour or already has newColor, counting it for player, then recolours it. The cell's own
	/// colour is written only after its neighbours are checked, so grid[x, y] still holds the old
	/// colour during those checks.
	/// </summary>
	void FillNeighbours(int x, int y, int newColor, int player) {
		filled[x, y] = true;
		count[player]++;

		// 6 sides for a hexagon
		int[] dx = new int[] { -1, -1, 0, 1, 0, -1 };
		int[] dy = new int[] { 0, 1, 1, 0, -1, -1 };

		// for y, even and odd
		if (y % 2 == 1) {
			// offset
			dx[1] = 0;
			// Odd rows sit half a cell to the right, so their diagonal neighbours are one column
			// further right. Odd cell (3, 3) touches (3, 4) and (4, 4) above, while even cell (3,
			// 2) touches (2, 3) and (3, 3).
			dx[2] = 1;
			dx[4] = 1;
			dx[5] = 0;
		}
		
		for (int i = 0; i < dx.Length; i++) {
			int newY = y + dy[i];
			int newX = x + dx[i];
			if (newX >= 0 && newX < gridSize && newY >= 0 && newY < gridSize) {
				// filled stops revisits, so each cell is counted once and the recursion depth is
				// at most gridSize * gridSize.
				if (!filled[newX, newY]) {
					if (grid[newX, newY] == grid[x, y]) {
						FillNeighbours(newX, newY, newColor, player);
					} else if (grid[newX, newY] == newColor) {
						FillNeighbours(newX, newY, newColor, player);
					}
				}
			}
		}

		grid[x, y] = newColor;

		// The delay is 0.1 s per unit of grid distance from the origin, so the colour spreads
		// outward; a cell 3 steps straight from the start changes after 0.3 s.
		float dist = Vector2.Distance(new Vector2(startX, startY), new Vector2(x, y));
		StartCoroutine(ColorCell(x, y, dist * 0.1f, newColor));
	}

	void ResetFilled() {
		// reset fill
		for (int j = 0; j < gridSize; j++) {
			for (int i = 0; i < gridSize; i++) {
				filled[i, j] = false;
			}
		}
	}

	IEnumerator ColorCell(int x, int y, float time, int color) {
		yield return new WaitForSeconds(time);

		if (minSfxTime <= 0) {
			SoundManager.instance.RandomiseSfx(fillSfx);
			minSfxTime = 80.0f/1000.0f;
		}

		// Maps the index to its palette colour; 0 or any unmatched value gives red.
		Color c = Color.red;
		if (color == 1) {
			c = Color.blue;
		} 
		if (color == 2) {
			c = cellColors[2];
		} 
		if (color == 3) {
			c = Color.green;
		} 
		cellSprites[x, y].color = c;

		yield return null;
	}

	/// <summary>
	/// Counts as raised when the block hand, the one opposite the dominant hand, is above its
	/// shoulder in tracked y.
	/// </summary>
	bool HandUp(int pNum) {
		bool handUp = false;
		if (KinectData.instance.GetRightHanded(pNum)) {
			handUp = KinectData.instance.GetHandPosL(pNum).y > KinectData.instance.GetShoulderPosL(pNum).y;
		} else {
			handUp = KinectData.instance.GetHandPosR(pNum).y > KinectData.instance.GetShoulderPosR(pNum).y;
		}
		return handUp;
	}

	bool HandDown(int pNum) {
		if (KinectData.instance.GetRightHanded(pNum)) {
			return KinectData.instance.GetHandPosL(pNum).y < (KinectData.instance.GetShoulderPosL(pNum).y - 0.1f);
		} else {
			return KinectData.instance.GetHandPosR(pNum).y < (KinectData.instance.GetShoulderPosR(pNum).y - 0.1f);
		}
	}

	void DisplayArrows() {
		if (playerNum == 1) {
			p1Arrow.gameObject.SetActive(true);
			p2Arrow.gameObject.SetActive(false);
		} else if (playerNum == 2) {
			p1Arrow.gameObject.SetActive(false);
			p2Arrow.gameObject.SetActive(true);
		} else {
			p1Arrow.gameObject.SetActive(false);
			p2Arrow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Matches within a per-channel tolerance and ignores alpha. (0.97, 0.02, 0.01) counts as red,
	/// but a difference of 0.05 in any channel does not.
	/// </summary>
	bool ColorsEqual(Color c1, Color c2) {
		float thres = 0.05f;
		float rDist = Mathf.Abs(c1.r - c2.r);
		float gDist = Mathf.Abs(c1.g - c2.g);
		float bDist = Mathf.Abs(c1.b - c2.b);

		if (rDist < thres && gDist < thres && bDist < thres) {
			return true;
		}
		
		return false;
	}

	int ValidColor(Color c) {
		for (int i = 0; i < cellColors.Length; i++) {
			if (ColorsEqual(c, cellColors[i])) {
				return i;
			}
		}
		return -1;
	}

	Color GetColor(int x, int y) {
		if (grid[x, y] == 0) {
			return new Color(1, 0, 0);
		} else if (grid[x, y] == 1) {
			return new Color(0, 0, 1);
		} else if (grid[x, y] == 2) {
			return new Color(1, 1, 0);
		} else if (grid[x, y] == 3) {
			return new Color(0, 1, 0);
		}

		return Color.black;
	}

	/// <summary>
	/// Explodes every BlockFillCell in random order, five per frame.
	/// </summary>
	IEnumerator Explosion() {
		List<BlockFillCell> cells = new List<BlockFillCell>();
		cells.AddRange(FindObjectsOfType<BlockFillCell>());

		// boom cells in batches of 5
		int count = 5;
		while (cells.Count > 0) {

			int i = Random.Range(0, cells.Count);
			BlockFillCell cell = cells[i];
			cell.Explode();
			cells.RemoveAt(i);

			count--;
			if (count == 0) {
				count = 5;
				yield return null;
			}
		}
		yield return null;
	}

	/// <summary>
	/// The exiting guard makes repeated Escape presses or the outro start the fade and quit only
	/// once; it also stops GameLoop.
	/// </summary>
	void ExitGame() {
		if (!exiting) {
			exiting = true;
			StartCoroutine(ExitGameCR());
		}
	}

	IEnumerator ExitGameCR() {
		KinectData.instance.EndGame();
		UIEffects.FadeIn(fadeCG, 1, this);
		yield return new WaitForSeconds(2);
		Application.Quit();
	}
}

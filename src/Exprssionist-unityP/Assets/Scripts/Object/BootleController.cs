/*
 * Drives one bootle character: blink and giggle loops, voice clips, particle effects, movement and
 * capture. Movement is built on MoveToPoint, which slides the bootle to a point over
 * distance/speed seconds while moving stays true. Move runs one leg. TravelToEnd chains legs
 * toward one side, and KeepMovingCoroutine chains random legs inside a box; both wait on moving
 * between legs. The public flags also serve as stop signals: StopMoving, CaptureBootle and
 * DestroyBootle clear them, and the loops end at their next check. CaptureBootle hides the bootle
 * at zero scale until ApparateBootle shows it again at a new position.
 */
using UnityEngine;
using System;
using System.Collections;

public class BootleController : MonoBehaviour {

	/* Objects */
	public GameObject happyParticles;
	public GameObject smokeParticles;
    public GameObject blinkFrame;

    public float speed;

    // SFX
    public AudioClip[] giggleSFX;
    public AudioClip[] ouchSFX;
    public float MinGiggleInterval;
    public float MaxGiggleInterval;
    public AudioClip growlSFX;
    public AudioClip eatSFX;
    public AudioClip aahSFX;
    public AudioClip yeahSFX;
    private AudioSource _audioSource;

	/* Flags */
	private bool blinking;
	private bool giggling;
    private bool eyesClosed;

    /// <summary>
    /// Set on capture and cleared only by ApparateBootle, so repeated catcher triggers start
    /// DoCapture once per appearance.
    /// </summary>
    private bool _captured;

    // Travel type
    public enum TravelType {
        ToLeft, ToRight, ToTop, ToBottom
    };
    private TravelType travelType;

	/// <summary>
	/// Polled by MoveToPoint and waited on by TravelToEnd and KeepMovingCoroutine, so clearing it
	/// ends the current leg at the next frame.
	/// </summary>
	public bool moving { get; private set; }
	public bool travelling { get; private set; }
    public bool keepMoving { get; private set; }

    // Whether the bootle is currently shown
    public bool visible { get; private set; }

    private Coroutine _gigglingCoroutine;
    private Coroutine _blinkingCoroutine;

    /*---------- Private Functions -----------*/
    void Awake(){

        blinking = false;
        giggling = false;
        eyesClosed = false;

        moving = false;
        travelling = false;
        keepMoving = false;

        _captured = false;

        visible = true;

        _gigglingCoroutine = null;

        _audioSource = GetComponent<AudioSource>();
    }

    void Start () {
		GetComponent<Animator>().SetTrigger("IdleHands");
	}

	void Update () {


	}

    /*---- Public Functions ----*/
    public void StartBlinking() {
        // StopBlinking only clears the flag, so an old loop may still be sleeping in its wait;
        // stopping it here leaves a single blink loop when blinking restarts.
        if (!blinking) {
            blinking = true;
            if (_blinkingCoroutine != null)
            {
                StopCoroutine(_blinkingCoroutine);
            }
            _blinkingCoroutine = StartCoroutine(AnimateBlinking());
        }
    }

    public void StopBlinking() {
        blinking = false;
    }


	public void StartGiggling(){
		if (!giggling) {
			giggling = true;
            _gigglingCoroutine = StartCoroutine(Giggle());
		}
	}
	/// <summary>
	/// Stopping the coroutine ends the giggle loop but leaves any clip the AudioSource is already
	/// playing.
	/// </summary>
	public void StopGiggling(){
		giggling = false;
        if(_gigglingCoroutine != null)
        {
            StopCoroutine(_gigglingCoroutine);
        }
    }

    public void CloseEyes()
    {
        blinkFrame.SetActive(true);
        eyesClosed = true;
    }

    public void OpenEyes()
    {
        if (eyesClosed)
        {
            blinkFrame.SetActive(false);
            eyesClosed = false;
        }
    }

    /// <summary>
    /// Duration is distance over speed: 6 units at speed 3 take 2 seconds.
    /// </summary>
    public void Move(Vector3 point){
        moving = true;
        Vector2 src = transform.position;
        float distance = Vector2.Distance(src, point);
		StartCoroutine(MoveToPoint(point, distance/speed));
	}

	//Travel to left, right, top or bottom
	public void Travel(TravelType type, float minMovement, float maxMovement, float range) {
        travelling = true;
        travelType = type;
        StartCoroutine(TravelToEnd(minMovement, maxMovement, range));
	}

    public void KeepMoving(int range, int left, int right, int top, int bottom)
    {
        keepMoving = true;
        StartCoroutine(KeepMovingCoroutine(range, left, right, top, bottom));
    }

	/// <summary>
	/// travelling is left set, so a running TravelToEnd loop starts its next leg.
	/// KeepMovingCoroutine ends once its current MoveToPoint returns.
	/// </summary>
	public void StopMoving(){
		moving = false;
        keepMoving = false;
	}

    public void DestroyBootle()
    {
        blinking = false;
        giggling = false;
        moving = false;
        travelling = false;
        keepMoving = false;
        visible = false;

        Destroy(this.gameObject);
    }

    public void CaptureBootle()
    {
        if (!_captured)
        {
            blinking = false;
            giggling = false;
            moving = false;
            travelling = false;
            keepMoving = false;
            _captured = true;
            StartCoroutine(DoCapture());
        }
    }

    public void Growl()
    {
        // Setting the clip and calling Play cuts off whatever this source was playing, unlike
        // Yeah, which waits its turn.
        _audioSource.clip = growlSFX;
        _audioSource.Play();
    }

    public void Eat()
    {
        _audioSource.clip = eatSFX;
        _audioSource.Play();
    }

    public void Aah()
    {
        _audioSource.clip = aahSFX;
        _audioSource.Play();
    }

    public void Yeah()
    {
        StartCoroutine(PlayClip(yeahSFX, 1.0f));
    }

    /// <summary>
    /// Waits for the current clip to end, then plays the new one at the given volume, then restores
    /// the clip and volume saved on entry.
    /// </summary>
    IEnumerator PlayClip(AudioClip thisClip, float thisVolume)
    {
        AudioClip curClip = _audioSource.clip;
        float curVol = _audioSource.volume;

        while (_audioSource.isPlaying)
        {
            yield return null;
        }

        _audioSource.volume = thisVolume;
        _audioSource.clip = thisClip;

        _audioSource.Play();

        while (_audioSource.isPlaying)
        {
            yield return null;
        }

        _audioSource.clip = curClip;
        _audioSource.volume = curVol;
    }

    /// <summary>
    /// Particles go to the top of the first child box collider, half its height times the vertical
    /// scale above the pivot: height 2 at scale 1.5 gives 1.5 units up. The -90 degree x rotation
    /// turns the effect's local +Z to world +Y.
    /// </summary>
    public void HappyEffect()
    {
            Quaternion rot = Quaternion.identity;
            rot.eulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);

            BoxCollider2D boxCollider = gameObject.GetComponentInChildren<BoxCollider2D>();
            float boxHeight = boxCollider.size.y / 2;
            Vector3 bootlePos = gameObject.transform.position;
            float bootleScale = gameObject.transform.localScale.y;
            bootlePos.y += (boxHeight * bootleScale);

            GameObject prtcl = (GameObject)Instantiate(happyParticles, bootlePos, rot);
            StartCoroutine(DestroyEffect(prtcl));
    }

    /// <summary>
    /// Scale one and a cleared _captured undo DoCapture, so the bootle is visible and capturable
    /// again.
    /// </summary>
    public void ApparateBootle(Vector3 pos)
    {
        gameObject.transform.position = pos;
        SmokeEffect();

        // Make bootle visible again
        gameObject.transform.localScale = Vector3.one;
        visible = true;
        _captured = false;
    }


    void SmokeEffect()
    { 
        Quaternion rot = Quaternion.identity;
        rot.eulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);

        Vector3 bootlePos = gameObject.transform.position;
        bootlePos.z -= 10.0f;

        GameObject prtcl = (GameObject)Instantiate(smokeParticles, bootlePos, rot);
        StartCoroutine(DestroyEffect(prtcl));
    }


    /// <summary>
    /// Polls every frame until the particle system stops playing, so a looping system is never
    /// destroyed here.
    /// </summary>
    IEnumerator DestroyEffect(GameObject effect)
    {
        ParticleSystem system = effect.GetComponent<ParticleSystem>();

        while (system.isPlaying)
        {
            yield return null;
        }

        Destroy(effect);
    }

    /// <summary>
    /// Shows the frame for 0.1 seconds, then hides it for 3 to 5 seconds. The frame stays on while
    /// eyesClosed. Once blinking is cleared, the loop exits at its next check.
    /// </summary>
    private IEnumerator AnimateBlinking()
    {
        if (blinkFrame != null)
        {
            while (blinking)
            {
                blinkFrame.SetActive(true);

                yield return new WaitForSeconds(0.1f);

                if (!eyesClosed) { blinkFrame.SetActive(false); }

                yield return new WaitForSeconds(UnityEngine.Random.Range(3.0f, 5.0f));
            }
        }
    }


    /// <summary>
    /// t is elapsed over time, capped at 1: with time 2 the bootle is halfway after 1 second. A
    /// zero time skips the loop. moving is cleared on exit either way.
    /// </summary>
    IEnumerator MoveToPoint(Vector3 point, float time) {
        float elapsedTime = 0;
        Vector3 startingPos = gameObject.transform.position;

        while (elapsedTime < time && moving)
        {
            elapsedTime += Time.deltaTime;

            transform.position = Vector3.Lerp(startingPos, point, Mathf.Min(elapsedTime/time, 1.0f));

            yield return null;
        }

        //Send back to idle loop
        moving = false;
    }


    /// <summary>
    /// Each leg moves between minMovement and maxMovement along the travel direction. The other
    /// coordinate is an integer from -960 to 959 or from -540 to 539, times range. For example,
    /// ToRight from x = 0 with 1, 3 and 0.01 gives x between 1 and 3 and y from -5.40 to 5.39.
    /// </summary>
    IEnumerator TravelToEnd(float minMovement, float maxMovement, float range)
    {
        while (travelling)
        {
            Vector3 dest = gameObject.transform.position;

            //Find point to travel to based on travel type
            switch (travelType)
            {
                case TravelType.ToBottom:
                    dest.x = UnityEngine.Random.Range(-960, 960) * range;
                    dest.y = UnityEngine.Random.Range(dest.y - minMovement, dest.y - maxMovement);
                    break;
                case (TravelType.ToLeft):
                    dest.x = UnityEngine.Random.Range(dest.x - minMovement, dest.x - maxMovement);
                    dest.y = UnityEngine.Random.Range(-540, 540) * range;
                    break;
                case (TravelType.ToRight):
                    dest.x = UnityEngine.Random.Range(dest.x + minMovement, dest.x + maxMovement);
                    dest.y = UnityEngine.Random.Range(-540, 540) * range;
                    break;
                case (TravelType.ToTop):
                    dest.x = UnityEngine.Random.Range(-960, 960) * range;
                    dest.y = UnityEngine.Random.Range(dest.y + minMovement, dest.y + maxMovement);
                    break;
            }

            // Move sets moving and starts MoveToPoint. The wait below ends when the leg finishes
            // or when StopMoving or CaptureBootle clears moving.
            Move(dest);

            //Wait for bootle to reach destination OR we end travelling prematurely
            while (moving)
            {
                yield return null;
            }

            yield return null;
        }
    }

    /// <summary>
    /// The first pause is drawn from 0 to MaxGiggleInterval, later ones from MinGiggleInterval.
    /// Before each giggle it waits for any clip already on the source to finish.
    /// </summary>
    IEnumerator Giggle()
    {
        float minGigInterval = 0.0f;
        while (giggling)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(minGigInterval, MaxGiggleInterval));

            minGigInterval = MinGiggleInterval;

            // make sure it's still giggling (hack to fix random offset giggles)
            if (giggling)
            {
                while (_audioSource.isPlaying)
                {
                    yield return null;
                }

                int randomGiggle = Mathf.Min(UnityEngine.Random.Range(0, giggleSFX.Length), giggleSFX.Length - 1);
                _audioSource.clip = giggleSFX[randomGiggle];
                _audioSource.Play();

                while (_audioSource.isPlaying)
                {
                    yield return null;
                }
            }
        }
        _gigglingCoroutine = null;
    }

    /// <summary>
    /// Each leg picks an integer radius from 0 to range-1 and a random angle, then clamps to the
    /// box: from (0, 0) with r 3 at π/2 the point is (0, 3), clamped to (0, 2) if top is 2. moving
    /// is set again each leg because MoveToPoint clears it.
    /// </summary>
    IEnumerator KeepMovingCoroutine(int range, int left, int right, int top, int bottom)
    {
        Vector3 point = new Vector3();
        point.z = transform.position.z;

        float theta = 0.0f;
        float r = 0.0f;

        while (keepMoving)
        {
            moving = true;
            theta = UnityEngine.Random.Range(0.0f, Mathf.PI * 2.0f);

            r = UnityEngine.Random.Range(0, range);

            point.x = r * Mathf.Cos(theta) + transform.position.x;
            point.y = r * Mathf.Sin(theta) + transform.position.y;

            point.x = Mathf.Min(Mathf.Max(point.x, left), right);
            point.y = Mathf.Min(Mathf.Max(point.y, bottom), top);

            Vector2 src = transform.position;
            float distance = Vector2.Distance(src, point);

            yield return StartCoroutine(MoveToPoint(point, distance / speed));
        }
    }

    /// <summary>
    /// Zero scale hides the bootle while it stays active, and visible false is what
    /// BootleCatcherHandler checks before capturing.
    /// </summary>
    IEnumerator DoCapture()
    {
        StopGiggling();
        if (_audioSource.isPlaying) { _audioSource.Stop(); }
        _audioSource.clip = null;

        SmokeEffect();

        // Shrink bootle
        gameObject.transform.localScale = Vector3.zero;
        visible = false;

        // Ouch SFX
        if (ouchSFX != null && ouchSFX.Length > 0)
        {
            int randomOuch = Mathf.Min(UnityEngine.Random.Range(0, ouchSFX.Length), ouchSFX.Length - 1);
            _audioSource.clip = ouchSFX[randomOuch];
            _audioSource.Play();

            while (_audioSource.isPlaying)
            {
                yield return null;
            }
        }
    }
}

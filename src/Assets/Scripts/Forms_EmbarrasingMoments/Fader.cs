/*
 * Fades the alpha of this object's renderer material toward a target value over fadeTime seconds,
 * using a coroutine. Fade is the entry point. It ignores calls while a fade is running, then picks
 * a scaled-time loop or a real-time loop depending on whether the game is paused. Both loops lerp
 * from the colour read at the start to the same colour with the new alpha, then clear fading so
 * the next Fade can run.
 */
using System.Collections;
using UnityEngine;

public class Fader : MonoBehaviour
{
    public float fadeTime;
    public bool fading { get; private set; }

    private void Awake()
    {
        fading = false;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Fade(float alpha)
    {
        if (!fading)
        {
            fading = true;

            // With timeScale at 0, Time.deltaTime stays 0 and DoFade would never advance, so the
            // paused variant measures unscaled real time instead.
            if (Time.timeScale != 0)
                StartCoroutine(DoFade(alpha));
            else
                StartCoroutine(DoPausedFade(alpha));
        }
    }

    private IEnumerator DoFade(float alpha)
    {
        float elapsedTime = 0f;
        Renderer renderer = GetComponent<Renderer>();
        Color start = renderer.material.color;
        Color end = start; 
        end.a = alpha;

        while (elapsedTime < fadeTime && fading)
        {
            elapsedTime += Time.deltaTime;
            // The Min clamps the final frame, e.g. fadeTime 1 and elapsedTime 1.02 give t = 1, not
            // past the target alpha.
            renderer.material.color = Color.Lerp(start, end, Mathf.Min(elapsedTime / fadeTime, 1f));
            yield return null;
        }
        fading = false;
        yield break;
    }

    private IEnumerator DoPausedFade(float alpha)
    {
        float elapsedTime = 0f;
        float startTime = Time.realtimeSinceStartup;
        Renderer renderer = GetComponent<Renderer>();
        Color start = renderer.material.color;
        Color end = start;
        end.a = alpha;

        while (elapsedTime < fadeTime && fading)
        {
            elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, fadeTime);
            renderer.material.color = Color.Lerp(start, end, elapsedTime / fadeTime);
            yield return null;
        }
        fading = false;
        yield break;
    }
}

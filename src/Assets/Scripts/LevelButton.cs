/*
 * Shows a level button's label, star fill and coin cost. Start looks up optional child objects,
 * and every frame Update shows the level label when the sibling Button is interactable, or the
 * coin count when it is not.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour {

    public int levelNum;
    public int coins;
    private Image starsImage;
    private Text coinText;
    private Text levelText;
    public Image progressBar;

    private void Start() {
        Transform i = transform.Find("starsImage");
        if (i) { starsImage = i.GetComponent<Image>(); }
        Transform c = transform.Find("UnlockText");
        if (c) { coinText = c.GetComponent<Text>(); coinText.text = coins.ToString(); }
        levelText = transform.Find("Text").GetComponent<Text>();
    }

    private void Update() {
        if (GetComponent<Button>().interactable) {
            levelText.enabled = true;
            if (coinText) {
                coinText.text = string.Empty;
                coinText.gameObject.SetActive(false);
            }
        } else {
            levelText.enabled = false;
            if (coinText) {
                coinText.text = coins.ToString();
                coinText.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Fills the star image in thirds, so s = 2 gives 2/3 ≈ 0.67, and does nothing if no starsImage
    /// child was found.
    /// </summary>
    public void SetStars(int s) {
        float p = s * 1.0f / 3.0f;
        if (starsImage) { starsImage.fillAmount = p; }
    }
}

using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class Version : MonoBehaviour {

    public Text versionText;
    public int buildNum = 1;

#if UNITY_EDITOR
    void Start() {
        int i = buildNum + PlayerPrefs.GetInt("versionBackup", 1);
        PlayerSettings.Android.bundleVersionCode = i;
        PlayerPrefs.SetInt("versionBackup", i);
        versionText.text = "version: " + PlayerSettings.bundleVersion + "." + PlayerSettings.Android.bundleVersionCode.ToString();
    }
#endif

    // Update is called once per frame
    void Update() {

    }
}

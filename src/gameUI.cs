/*
 * Level UI for each scene. Start reads the saved level number (default 1), shows it, reports the
 * level start and shows the skip button. On completion it swaps panels, plays the win sound and
 * fills the texts; every InsertInterval-th level it shows an interstitial when ads exist. Continue
 * and Skip save the next number and load a scene by its wrapped value; Restart reloads the current
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;

public class gameUI : MonoBehaviour
{
    public static gameUI instance;
    public GameObject levelComplete, inGame;
    public Text levelNo;
    int CurrentLevel = 1;
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // The saved "level" counter keeps growing; only the scene choice wraps.
        CurrentLevel = PlayerPrefs.GetInt("level", 1);
        levelNo.text = "关卡 " + CurrentLevel;
        inGame.transform.Find("Pause").gameObject.SetActive(false);
        Ads.LevelStart("Level" + CurrentLevel);
        SkipCanvas.ins.ShowBtnGO();
    }

    public void LevelComplete()
    {
        Ads.LevelFinish("Level" + CurrentLevel);
        inGame.SetActive(false);
        levelComplete.SetActive(true);

        SoundControl.Instance.PlaySound(SoundType.win.ToString(), 1);
        InitComplate();

        if (Ads.ins.HasAds)
        {
            // With InsertInterval 3, levels 3, 6, 9 and so on show an interstitial.
            if (CurrentLevel % ConstValue.InsertInterval == 0)
                Ads.ins.ShowNormal();
        }
    }

    void InitComplate()
    {
        levelComplete.transform.Find("bg/Lc").GetComponent<Text>().text = "过关";
        levelComplete.transform.Find("bg/Incredible").GetComponent<Text>().text = "难以置信";
        levelComplete.transform.Find("bg/Btn").GetComponentInChildren<Text>().text = "下一关";
    }

    public void ContinueBtn()
    {
        SoundControl.Instance.PlaySound(SoundType.Button.ToString(), 1);
        // Disabling the pressed button blocks repeated taps while the scene loads.
        EventSystem.current.currentSelectedGameObject.GetComponent<Button>().enabled = false;

        var level = CurrentLevel + 1;
        PlayerPrefs.SetInt("level", level);

        // Scenes are named by number 1 to TotleLevel; a saved 60 gives 60 % 60 = 0 and maps back
        // to 60, while 61 loads scene "1".
        level = level % ConstValue.TotleLevel;
        level = level == 0 ? ConstValue.TotleLevel : level;
        SceneManager.LoadScene(level.ToString());

        SkipCanvas.ins.CloseBtnGO();
    }
    public void Skip()
    {
        SoundControl.Instance.PlaySound(SoundType.Button.ToString(), 1);

        var level = CurrentLevel + 1;
        PlayerPrefs.SetInt("level", level);

        level = level % ConstValue.TotleLevel;
        level = level == 0 ? ConstValue.TotleLevel : level;

        // Unlike ContinueBtn, the skip button is hidden before the load call.
        SkipCanvas.ins.CloseBtnGO();
        SceneManager.LoadScene(level.ToString());
    }

    public void Restart()
    {
        Ads.LevelFail("Level" + CurrentLevel);
        SoundControl.Instance.PlaySound(SoundType.Button.ToString(), 1);
        // Reloads by name, so all pieces and saved progress restart as at scene start.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}

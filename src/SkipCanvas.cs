using UnityEngine;

/// <summary>
/// Holds the skip button across scenes; after a reward video the button skips the level.
/// </summary>
public class SkipCanvas : MonoBehaviour
{
    public static SkipCanvas ins;
    public GameObject btnGO;
    private void Awake()
    {
        ins = this;
        DontDestroyOnLoad(this);
    }

    public void ShowBtnGO()
    {
        btnGO.SetActive(true);
    }

    public void CloseBtnGO()
    {
        btnGO.SetActive(false);
    }

    public void SkipBtn()
    {
        Ads.ins.ShowReward(() =>
        {
            gameUI.instance.Skip();
        });
    }
}

/*
 * Wraps TJ DevKit ad, in-app purchase and analytics calls behind one persistent singleton. Awake
 * reads the ad switch and tags once config data arrives, then sets HasAds. Start launches a
 * repeating banner loop and keeps the object across scene loads. Reward and purchase requests
 * register callbacks on the Param's cbi table, keyed by EventType. The static level methods
 * forward level ids to analytics.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using TJ.DevKit;
using EventType = TJ.DevKit.EventType;
public class Ads : MonoBehaviour
{
    /// <summary>
    /// Seconds between banner refreshes; the first banner shows one second after Start.
    /// </summary>
    private float show_banner_interval = 30;
    [HideInInspector]
    public bool HasAds;
    private static Ads Ins;
    /// <summary>
    /// Returns the cached instance, else the Ads component on a GameObject named "Ads", else a new
    /// GameObject with one added; Unity's null check also treats a destroyed instance as missing.
    /// </summary>
    public static Ads ins
    {
        get
        {
            if (Ins == null)
            {
                var found = GameObject.Find("Ads");
                if (found != null)
                    Ins = found.GetComponent<Ads>();
                if (Ins == null)
                {
                    var obj = new GameObject("Ads");
                    Ins = obj.AddComponent<Ads>();
                }
            }
            return Ins;
        }
    }
    /// <summary>
    /// Set from config only inside the Awake callback; until then it is false, so HasSelfAD returns
    /// false.
    /// </summary>
    public static bool adsOpen ;
    void Awake()
    {
        TJCfg.WaitForData(() =>
        {
            adsOpen =  TJCfg.adOpen;
            // adsOpen is assigned first because HasSelfAD reads it.
            HasAds = HasChannelAD() || HasSelfAD();
        });
    }
    private Coroutine showBannerCoroutine;
    void Start()
    {
        ShowBanners();
        // Keeps the Ads object alive across the scene loads that gameUI makes.
        DontDestroyOnLoad(ins);
    } 

    private static bool HasChannelAD()
    {
        return TJAds.tags.Contains(TJAds.Tag.channel);
    }

    private static bool HasSelfAD()
    {
        // Self ads need both the config switch and one of the two tags.
        return adsOpen && (TJAds.tags.Contains(TJAds.Tag.gdt) || TJAds.tags.Contains(TJAds.Tag.ttad));
    }

    private Coroutine coroutine_show_banner;
    /// <summary>
    /// Runs until RemoverBanner stops it or the object is destroyed.
    /// </summary>
    IEnumerator ShowBannerLoop()
    {
        yield return new WaitForSeconds(1f);
        ShowBanner();
        while (true)
        {
            yield return new WaitForSeconds(show_banner_interval);
            ShowBanner();
        }
    }
    private void ShowBanner()
    {
        var p=new TJAds.Param();
        p.place = TJAds.Place.Universal_50;
        TJAds.ShowBanner(p);
        Debug.Log("调用ShowBanner方法");
    }

    public void ShowNormal()
    {
        TJAds.ShowNormal(new TJAds.Param());
        Debug.Log("调用ShowNormal方法");
    }

    public void ShowBanners()
    {
        // The handle is kept so RemoverBanner can stop the loop.
        coroutine_show_banner = StartCoroutine(ShowBannerLoop());
    }

    public void RemoverBanner()
    {
        if (coroutine_show_banner != null)
            StopCoroutine(coroutine_show_banner);
        TJAds.RemoveBanner();
    }

    /// <summary>
    /// Only the reward-grant event runs the caller's action; the close and no-reward handlers do
    /// nothing, and the no-ad event shows a toast.
    /// </summary>
    public void ShowReward(Action OnShowRewardSuccessEvent)
    {
        var p = new TJAds.Param();
        p.cbi.Add(EventType.发放奖励, () =>
        {
            OnShowRewardSuccessEvent?.Invoke();
        });
        p.cbi.Add(EventType.关闭, () =>
        {

        });
        p.cbi.Add(EventType.没有广告, () =>
        {
            TJApp.ShowToast("暂无广告");
        });
        p.cbi.Add(EventType.不发奖励, () =>
        {

        });
        TJAds.ShowReward(p);
        Debug.Log("调用ShowReward方法");
    }

    /// <summary>
    /// The finish action runs on the grant event, the optional failure action on the no-grant
    /// event.
    /// </summary>
    public void OnPayCallBack(float price, string itemName, string description, Action OnPayFinishCallBack, Action OnPayFailedCallBack = null)
    {
        var p = new TJIap.Param();//内购参数
        // 产品相关参数
        p.product.price = price;
        p.product.name = itemName;
        p.product.description = description;

        p.cbi.Add(EventType.发放奖励, () =>
        {
            OnPayFinishCallBack?.Invoke();
        });
        p.cbi.Add(EventType.不发奖励, () =>
        {
            OnPayFailedCallBack?.Invoke();
        });
        TJIap.Purchase(p);
    }

    public void Event(string id, string value)
    {
        var p = new TJGsa.Param();
        p.id = id;
        // The single value is sent as both key and value of the event's dictionary.
        p.dic.Add(value, value);
        TJGsa.Event(p);
    }
    
    /// <summary>
    /// Static, so level tracking works without touching the instance.
    /// </summary>
    public static void LevelStart(string level_id)
    {
        
        var p = new TJGsa.Param();
        p.id = level_id;
        TJGsa.LevelStart(p);
    }
    
    public static void LevelFinish(string level_id)
    {
        var p = new TJGsa.Param();
        p.id = level_id;
        TJGsa.LevelFinish(p);
    }

    public static void LevelFail(string level_id)
    {
        var p = new TJGsa.Param();
        p.id = level_id;
        TJGsa.LevelFail(p);
    }
}

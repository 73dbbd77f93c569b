using UnityEngine;

/// <summary>
/// 调用AdmobAd插件类
/// </summary>
public class showad : MonoBehaviour
{



	// Use this for initialization
	void Start ()
	{
        //一定要初始化，再使用，否则会空指针调用
        //测试常量AdmobAdUnit.TEST
        //取自己后台申请的广告ID
	    AdmobAd.Instance().Init("YOUR_ADMOB_AD_UNIT_ID");
	    // Only loads the interstitial; nothing in this class ever shows it.
	    AdmobAd.Instance().LoadInterstitialAd();
	}

	void Update ()
	{

	}

}

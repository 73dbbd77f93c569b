// Stand-in for the AdmobAd plugin, the ad service: it loads nothing and remembers what it was
// asked, so the example can show it.
public class AdmobAd
{
    static AdmobAd instance;
    public string adUnitId;
    /// <summary>Set when an interstitial was asked for; nothing is fetched.</summary>
    public bool interstitialLoaded;

    public static AdmobAd Instance() => instance ??= new AdmobAd();

    public void Init(string adUnitId) => this.adUnitId = adUnitId;

    public void LoadInterstitialAd() => interstitialLoaded = true;
}

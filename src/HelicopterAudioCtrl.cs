using UnityEngine;



/// <summary>
/// 直升机音频控制
/// </summary>
public class HelicopterAudioCtrl : MonoBehaviour
{

    /// <summary>
    /// 直升机音频
    /// </summary>
    public AudioClip audioClip;
    /// <summary>
    /// 3D效果
    /// </summary>
    public float effect3D = 0.1f;
    /// <summary>
    /// 音频管理
    /// </summary>
    private AudioSource audioSound;
    /// <summary>
    /// 直升机控制类
    /// </summary>
    private Helicopter helicopter;
    /// <summary>
    /// 初始化参数
    /// </summary>
    void Start()
    {
        helicopter = GetComponent<Helicopter>();
        audioSound = gameObject.AddComponent<AudioSource>();
        audioSound.clip = audioClip;
        // Starts silent at zero pitch until Update raises both from powerValue.
        audioSound.volume = 0f;
        audioSound.pitch = 0f;
        audioSound.loop = true;
        audioSound.spatialBlend = effect3D;
        audioSound.Play();
        // Sound off in the settings switches off only this AudioSource, not the craft it sits on.
        if (PersistentAudioSettings.MixerVolume == 0f)
        {
            audioSound.enabled = false;
        }

    }

    /// <summary>
    /// 更新时按照直升机上升速度播放不同音频
    /// </summary>
    void Update()
    {
        // Pitch and volume both reach full once powerValue hits about 0.83; for example, 0.5 gives
        // 0.6.
        audioSound.pitch = Mathf.Clamp01(helicopter.powerValue*1.2f);
        audioSound.volume = Mathf.Clamp01(helicopter.powerValue*1.2f);
        // 游戏暂停则停止声音播放
        if (TimeManager.scale==0)
        {
            audioSound.volume = 0;
        }
       
    }

    /// <summary>
    /// 停止播放
    /// </summary>
    public void SetAudioStop()
    {
        // Switches off only the AudioSource, not the object this component sits on.
        audioSound.enabled = false;
    }

}

/*
 * Mixes two looping engine sounds from throttle input and the vehicle's speed. Start adds two
 * AudioSources to this object and starts both, so Update only adjusts their volume and pitch.
 * While the throttle axis is nonzero, the high clip's volume moves toward the speed share and the
 * low clip takes the rest; otherwise the mix drifts back to the low clip. A zero TimeManager.scale
 * silences both after the mix is computed.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// 
/// 声音控制器
/// 
/// </summary>
public class AudioCtrl : MonoBehaviour
{
    /// <summary>
    /// 低速行进点声音
    /// </summary>
	public AudioClip lowClip;
    /// <summary>
    /// 高速行进点声音
    /// </summary>
	public AudioClip hightClip;

    /// <summary>
    /// 最大mp速度
    /// </summary>
	public float motoPitch = 0.6f;
    /// <summary>
    /// 最大行进速度
    /// </summary>
	public float maxPitch = 0.6f;
    /// <summary>
    /// 两种声音管理类
    /// </summary>
	private AudioSource motoSound,runSound;
    /// <summary>
    /// 控制器
    /// </summary>
	private VehicleController car;
    /// <summary>
    /// 行进速度
    /// </summary>
	private float pitch;
    

    /// <summary>
    /// 
    /// 游戏开始初始化两个声音播放
    /// 
    /// </summary>
	void Start ()
	{
        //初始化变量
		motoSound = gameObject.AddComponent<AudioSource>();
		runSound = gameObject.AddComponent<AudioSource>();
		motoSound.clip = lowClip;
		runSound.clip = hightClip;
        runSound.spatialBlend = 0.5f;
        motoSound.spatialBlend = 0.5f;
		motoSound.loop = true;
		runSound.loop = true;
			motoSound.Play();
			runSound.Play();
		motoSound.pitch = motoPitch;
		car = GetComponent<VehicleController>();
	}
    /// <summary>
    /// 
    /// 更新声音播放状态
    /// 
    /// </summary>
	void Update ()
	{   
        // 判断是否在行进中
		if(CrossPlatformInputManager.GetAxis(car.ThrottleAxisName) !=0)
		{
            // 判断当前声音播放状态
			pitch = Mathf.MoveTowards(pitch, maxPitch, Time.deltaTime);
			// This replaces the MoveTowards result above, so pitch follows speed directly: at 3
			// units/s with maxPitch 0.6, 3*0.1 = 0.3, which sends each clip toward half volume.
			pitch =  Mathf.Clamp(car.rigibody.velocity.magnitude*0.1f,0,maxPitch);
			// Each volume changes by at most 1 per second, so a full crossfade takes up to a
			// second.
			runSound.volume = Mathf.MoveTowards(runSound.volume, pitch/maxPitch, Time.deltaTime);
			motoSound.volume = Mathf.MoveTowards(motoSound.volume, 1-pitch/maxPitch, Time.deltaTime);
		}
		else
		{
			motoSound.volume = Mathf.MoveTowards(motoSound.volume, 1, Time.deltaTime);
			runSound.volume = Mathf.MoveTowards(runSound.volume, 0, Time.deltaTime);
			pitch = Mathf.MoveTowards(pitch, 0, Time.deltaTime);
		}
        // 设置速度
		runSound.pitch = pitch;
        // 如果游戏暂停则声音管理停止
        if (TimeManager.scale == 0)
        {
            // This runs after the mix on each paused frame, so when play resumes both volumes ramp
            // up again from zero.
            runSound.volume = 0;
            motoSound.volume = 0;
        }
	}
}

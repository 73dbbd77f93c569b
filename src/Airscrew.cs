using UnityEngine;

/// <summary>
/// 旋翼控制类
/// </summary>
public class Airscrew : MonoBehaviour
{
    /// <summary>
    /// 最大旋翼转速
    /// </summary>
	public float maxSpeed = 2000f;
    /// <summary>
    /// 直升机对象
    /// </summary>
	private Helicopter helicopter;
    /// <summary>
    /// 当前与直升机控制类的升力值同步旋转的转速
    /// </summary>
	private float nowSpeed;


	/// <summary>
	/// Checks only the root object, so blades not under a Helicopter root never spin.
	/// </summary>
	void Start ()
	{
        // 如果父节点直升机则加载直升机的控制类
		if (transform.root.GetComponent<Helicopter>()!=null)
		{
			helicopter = transform.root.GetComponent<Helicopter>();
		}
	}


	/// <summary>
	/// Blades reach maxSpeed once powerValue passes about 0.91; for example, 0.5 gives 1100 degrees
	/// per second.
	/// </summary>
	void Update ()
	{
        // 如果直升机控制类不存在则返回退出
		if (helicopter==null)
		{
			return;
		}
        // 计算当前应该旋转的速度
	    nowSpeed = Mathf.Clamp((helicopter.powerValue*1.1f),0,1)*maxSpeed;
        // 旋翼旋转
        transform.Rotate(0,0,nowSpeed*Time.deltaTime);
        
	}
}

using UnityEngine;

/// <summary>
/// 测试控制类
/// </summary>
public class Ctrl : MonoBehaviour {
    /// <summary>
    /// 速度
    /// </summary>
    public Vector3 speed;
    /// <summary>
    /// 目标
    /// </summary>
    public Vector3 target;
    /// <summary>
    /// 测试代码，刚体会运动
    /// </summary>
	void Start () {
        // A one-off push of 10 units/s along world X; nothing keeps it going.
        GetComponent<Rigidbody>().velocity = new Vector3(10, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}

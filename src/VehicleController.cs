using UnityEngine;

/// <summary>
/// 车辆控制器
/// </summary>
public class VehicleController : MonoBehaviour
{
    /// <summary>
    /// 油门输入轴的名字
    /// </summary>
    public string ThrottleAxisName = "Vertical";
    /// <summary>
    /// 自身刚体
    /// </summary>
    public Rigidbody rigibody;

    void Start()
    {
        rigibody = GetComponent<Rigidbody>();
    }
}

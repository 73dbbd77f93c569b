using System;
using UnityEngine;


/// <summary>
/// 车轮控制类
/// </summary>
[Serializable]
public class WheelControl
{
    /// <summary>
    /// 车轮的碰撞器
    /// </summary>
    [SerializeField]
    public WheelCollider Collider;

    /// <summary>
    /// 车轮稳定值
    /// </summary>
    [SerializeField]
    public float nomralStiffness;

    /// <summary>
    /// 游戏中的摩擦力
    /// </summary>
    [SerializeField]
    public WheelFrictionCurve fwheelFrinctionCure;

    /// <summary>
    /// 车轮的位置
    /// </summary>
    [SerializeField]
    public Transform Transform; 
       
    /// <summary>
    /// 转速
    /// </summary>
    [SerializeField]
    public float Rotation;       

    /// <summary>
    /// 车轮转向角度
    /// </summary>
    [SerializeField]
    public float SteerAngle;

    /// <summary>
    /// 扭矩值
    /// </summary>
    [SerializeField]
    public float Torque; 

    /// <summary>
    /// 是否有转弯属性
    /// </summary>
    [SerializeField]
    public bool HasSteering;

    /// <summary>
    /// 是否有扭矩
    /// </summary>
    [SerializeField]
    public bool HasTorque; 

    /// <summary>
    /// 是否有刹车功能
    /// </summary>
    [SerializeField]
    public bool HasEBrake; 

}

/*
 * Flies a physics-driven helicopter through a state machine run in FixedUpdate. In Land, holding
 * LeftVertical up raises powerValue to 1, which switches to Fly, turns gravity off, enables the
 * colliders under the Up child and starts a bobbing tween on body. Fly turns input into
 * accelerations and torques, levels the craft and caps its speed. A short downward raycast with
 * LeftVertical pulled down sets Land again. Rotor collisions cost hp, and at zero hp StartDestory
 * spins the craft for two seconds before SetDestory spawns debris and deactivates the object.
 */
using System;
using DG.Tweening;
using UnityEngine;
/// <summary>
/// 直升机控制类
/// </summary>
public class Helicopter : MonoBehaviour {
    /// <summary>
    /// 是否可以使用
    /// </summary>
    public bool isCanUse;
    /// <summary>
    /// 是否是简单模式
    /// </summary>
    public bool isEasyMode;
    /// <summary>
    /// 直升机状态
    /// </summary>
    public enum HelicoperState
    {
        /// <summary>
        /// 落地
        /// </summary>
        Land,
        /// <summary>
        /// 飞行
        /// </summary>
        Fly,
        /// <summary>
        /// 正在损坏
        /// </summary>
        Destroying,
        /// <summary>
        /// 已经损坏
        /// </summary>
        Destroy
    }
    /// <summary>
    /// 生命值
    /// </summary>
    public int hp = 3;
    /// <summary>
    /// 最大高度
    /// </summary>
    public float maxHeight = 80f;
    /// <summary>
    /// 功率速度
    /// </summary>
    public float powerSpeed = 0.1f;
    /// <summary>
    /// 切换到飞行状态所需时长
    /// </summary>
    public float changeToFlyStateTime = 1f;
    /// <summary>
    /// 飞行 左右上 力的大小
    /// </summary>
    public float force = 1000f;
    /// <summary>
    /// 垂直加速度
    /// </summary>
    public float upAcceleration = 200f;
    /// <summary>
    /// 侧面加速度
    /// </summary>
    public float sideAcceleration = 200f;
    /// <summary>
    /// 前后加速度
    /// </summary>
    public float forwardAcceleration = 200f;
    /// <summary>
    /// 最大速度
    /// </summary>
    public float maxSpeed = 10f;
    /// <summary>
    /// 稳定值
    /// </summary>
    public float stableValue = 0.0001f;
    /// <summary>
    /// 落地探测距离
    /// </summary>
    public float landDetectDistance = 1f;
    /// <summary>
    /// 当前直升机升力值
    /// </summary>
    public float powerValue;
    /// <summary>
    /// 自身刚体
    /// </summary>
    public Rigidbody rigibody;
    /// <summary>
    /// Local rotation written to body on each Fly step; it turns only body, while forces use the
    /// root transform's axes.
    /// </summary>
    public Vector3 bodyAngle = Vector3.zero;
    /// <summary>
    /// 位置变化
    /// </summary>
    public Transform body;
    /// <summary>
    /// Up child of body: its colliders are on only in Fly, and a contact on one of them counts as a
    /// rotor hit.
    /// </summary>
    private Transform uper;
    /// <summary>
    /// Center child of body, where the fire and explosion effects spawn.
    /// </summary>
    private Transform center;
    /// <summary>
    /// 直升机状态
    /// </summary>
    public HelicoperState state;
    /// <summary>
    /// Spawned at a rotor contact point, under center while destroying, and at center on explosion.
    /// </summary>
    public GameObject hitEffect;
    public GameObject fireEffct;
    public GameObject expoEffct;

    /// <summary>
    /// 爆炸时删除物字体
    /// </summary>
    public GameObject[] breakBodys;
    /// <summary>
    /// Each event is checked for null before it is raised, so listeners are optional.
    /// </summary>
    public delegate void HelicopterEvent();

    public HelicopterEvent OnHit;

    public HelicopterEvent OnDestroy;

    public HelicopterEvent OnLand;

    public HelicopterEvent OnFly;

    /// <summary>
    /// Seconds the craft may stay tipped while in Land before SetDestory; every Fly step resets it
    /// to 3.
    /// </summary>
    private float landTime;


    private void Start()
    {
        // A missing Center or Up child throws here, because .transform is read from the lookup
        // result.
        center = body.FindChild("Center").transform;
        uper = body.FindChild("Up").transform;
        rigibody = GetComponent<Rigidbody>();
        // A craft set to Fly in the inspector skips takeoff and gets the same setup as the
        // Land-to-Fly switch, except that OnFly is not raised.
        if (state == HelicoperState.Fly)
        {
            powerValue = 1.0f;
            state = HelicoperState.Fly;
            rigibody.useGravity = false;
            
            // Moves body to local y 1 and back forever, one second each way; DOKill in LandDetect
            // stops it.
            body.DOLocalMoveY(1, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            OpenColliders();
        }
        else
        {
            CloseColliders();
        }
        

    }


    private void CloseColliders()
    {
        // GetComponentsInChildren is called without includeInactive, so only colliders on active
        // objects are switched.
        var colliders = uper.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;

        }
    }

    private void OpenColliders()
    {
        var colliders = uper.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = true;
        }
    }

    private void LateUpdate()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Called in every state once isCanUse is set. Landing needs both a ray hit within
    /// landDetectDistance and LeftVertical below zero; powerValue is left to wind down in the Land
    /// block.
    /// </summary>
    private void LandDetect()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position,Vector3.down ,out hit, landDetectDistance))
        {
            Debug.DrawLine(transform.position, transform.position + Vector3.down * landDetectDistance, Color.red);
            if (CnControls.CnInputManager.GetAxis("LeftVertical") < 0)
            {
                body.DOKill();
                state = HelicoperState.Land;
                CloseColliders();
                if (OnLand!=null)
                {
                    OnLand();
                }
                rigibody.useGravity = true;
            }
        }
        else
        {
            Debug.DrawLine(transform.position, transform.position + Vector3.down * landDetectDistance, Color.green);
        }
    }

    private void HeightLimit()
    {
        // Only the vertical velocity is cleared, so horizontal motion continues; Fly also stops
        // adding lift above maxHeight.
        if (transform.position.y > maxHeight)
        {
            rigibody.velocity = new Vector3(rigibody.velocity.x, 0, rigibody.velocity.z);
            transform.position = new Vector3(transform.position.x, maxHeight, transform.position.z);
        }
    }

    /// <summary>
    /// Angles become the signed turn back to level, -180..180, so 350 reads 10 and 10 reads -10; the
    /// 5-degree dead band sits around level.
    /// </summary>
    private void FlyStale()
    {
        Vector3 angle = new Vector3(Mathf.DeltaAngle(transform.eulerAngles.x, 0), 0, Mathf.DeltaAngle(transform.eulerAngles.z, 0));
        if (angle.z > 5)
        {
            // The torque grows with the offset: at stableValue 0.0001, 20 degrees gives an impulse
            // of 0.002, and offsets within ±5 get none.
            rigibody.AddTorque(transform.forward * angle.z * stableValue, ForceMode.Impulse);
        }
        if (angle.z < -5)
        {
            rigibody.AddTorque(transform.forward * angle.z * stableValue, ForceMode.Impulse);
        }
        if (angle.x > 5)
        {
            rigibody.AddTorque(transform.right * angle.x * stableValue, ForceMode.Impulse);
        }
        if (angle.x < -5)
        {
            rigibody.AddTorque(transform.right * angle.x * stableValue, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// The state blocks are separate ifs, so a Land-to-Fly switch in the first block also runs the
    /// Fly block in the same step.
    /// </summary>
    private void FixedUpdate()
    {
        if (!isCanUse)
        {
            return;
        }

        if (state == HelicoperState.Land)
        {
            if (CnControls.CnInputManager.GetAxis("LeftVertical")>0)
            {
                // At powerSpeed 0.1, power rises 0.1 per second, so takeoff from zero takes ten
                // seconds; the exact test against 1 holds because MoveTowards returns the target
                // once it is in reach.
                powerValue = Mathf.MoveTowards(powerValue, 1, powerSpeed * Time.deltaTime);

                if (powerValue == 1)
                {
                    state = HelicoperState.Fly;
                    rigibody.useGravity = false;
                    OpenColliders();
                    if (OnFly!=null)
                    {
                        OnFly();
                    }
                    body.DOLocalMoveY(1, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else
            {
                powerValue = Mathf.MoveTowards(powerValue, 0, powerSpeed * Time.deltaTime);
            }

            // eulerAngles.z lies in 0..360, so this holds from 30 to 330 degrees of roll; the
            // countdown is not reset if the craft rights itself while still in Land.
            if (Math.Abs(transform.eulerAngles.z-180)<150)
            {
                landTime -= Time.deltaTime;
                if (landTime <0)
                {
                    SetDestory();
                }
            }
        }

        if (state == HelicoperState.Fly)
        {
            // 垂直力
            landTime = 3f;
            if (transform.position.y <= maxHeight)
            {
                // Gravity is off in Fly, so a centred stick adds no vertical force and pulling it
                // down drives the craft downward.
                rigibody.AddForce(transform.up * (upAcceleration * CnControls.CnInputManager.GetAxis("LeftVertical")),
    ForceMode.Acceleration);
            }
            //垂直方向的推力
            bodyAngle.z = Mathf.Lerp(bodyAngle.z, -30 * CnControls.CnInputManager.GetAxis("Horizontal"),2f*Time.deltaTime);
            // With a 0.02 s step, roll closes 4% of its gap to -30*Horizontal per step and pitch
            // 2% of its gap.
            bodyAngle.x = Mathf.Lerp(bodyAngle.x, 30 * CnControls.CnInputManager.GetAxis("Vertical"),1f*Time.deltaTime);
            body.localEulerAngles = bodyAngle;
            //水平方向的推力
            
            rigibody.AddForce(transform.forward * CnControls.CnInputManager.GetAxis("Vertical") * forwardAcceleration,
                ForceMode.Acceleration);
            //看视角
            if (!isEasyMode)
            {
                // Normal mode strafes on Horizontal and yaws on LeftHorizontal; easy mode yaws on
                // Horizontal, which also drives the visual roll.
                rigibody.AddForce(transform.right * CnControls.CnInputManager.GetAxis("Horizontal") * sideAcceleration,
    ForceMode.Acceleration);
                rigibody.AddTorque(
                new Vector3(0, CnControls.CnInputManager.GetAxis("LeftHorizontal")*1f, 0),
                ForceMode.Acceleration);
            }
            else
            {
                rigibody.AddTorque(
                new Vector3(0, CnControls.CnInputManager.GetAxis("Horizontal")*1f, 0),
                ForceMode.Acceleration);
            }
            
            FlyStale();
            // The cap runs after all forces and keeps direction: at maxSpeed 10, (12,0,16) becomes
            // (6,0,8).
            if (rigibody.velocity.magnitude > maxSpeed)
            {
                rigibody.velocity = rigibody.velocity.normalized * maxSpeed;
            }

        }

        if (state == HelicoperState.Destroying)
        {
            // Power settles at 0.6, so the rotor and its sound, both read from powerValue, keep
            // running while body spins 250 degrees per second.
            powerValue = Mathf.MoveTowards(powerValue, 0.6f, 0.8f*Time.deltaTime);
            body.transform.Rotate(0,250*Time.deltaTime, 0);
            rigibody.useGravity = true;
            rigibody.AddTorque(new Vector3(3, 0, 1), ForceMode.Acceleration);
            // Subtracting 180 makes any component below 180 negative. A unit torque is added by
            // that sign on top of the constant (3,0,1) tumble, and stableValue stays at 1 from
            // here on.
            Vector3 angle = transform.eulerAngles - Vector3.one * 180;
            stableValue = 1f;
            if (angle.z > 0)
            {
                rigibody.AddTorque(transform.forward * stableValue, ForceMode.Acceleration);
            }
            if (angle.z < 0)
            {
                rigibody.AddTorque(-transform.forward * stableValue, ForceMode.Acceleration );
            }
            if (angle.x > 0)
            {
                rigibody.AddTorque(transform.right * stableValue, ForceMode.Acceleration);
            }
            if (angle.x < 0)
            {
                rigibody.AddTorque(-transform.right * stableValue, ForceMode.Acceleration);
            }

        }

        //落地检测
        LandDetect();
        HeightLimit();
    }

    public void StartDestory()
    {
        state = HelicoperState.Destroying;
        // The fire is parented to center, so it follows the falling craft.
        GameObject obj = (GameObject)Instantiate(fireEffct, center.position, center.rotation);
        obj.transform.parent = center;
        Invoke("SetDestory", 2f);
    }

    /// <summary>
    /// Reached from the Invoke or the tilt countdown; OnDestroy fires here at the explosion, while
    /// OnHit fires on each rotor hit.
    /// </summary>
    private void SetDestory()
    {
        state = HelicoperState.Destroy;
        // Zero scale hides the craft at once, before the object is deactivated at the end of this
        // method.
        transform.localScale = Vector3.zero;
        Instantiate(expoEffct, center.position, center.rotation);
        if (OnDestroy != null)
        {
            OnDestroy();
        }

        for (int i = 0; i < breakBodys.Length; i++)
        {
            // Each copy uses the world pose of its source object and gets a 2000 kg rigidbody with
            // a convex MeshCollider, since Unity needs convex mesh colliders on non-kinematic
            // rigidbodies.
            GameObject m_obj = (GameObject)Instantiate(breakBodys[i], breakBodys[i].transform.position, breakBodys[i].transform.rotation);
            Rigidbody rigi = m_obj.AddComponent<Rigidbody>();
            rigi.mass = 2000f;
            MeshCollider meshCollider = m_obj.AddComponent<MeshCollider>();
            meshCollider.convex = true;
        }
        gameObject.SetActive(false);
    }


    /// <summary>
    /// AirWall contacts are ignored. Only the first contact is checked, and it costs hp only if it
    /// lies under uper while powerValue is nonzero. StartDestory starts only from Fly or Land, so
    /// hits during Destroying cannot start it again.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "AirWall")
        {
            return;
        }

        if (collision.contacts[0].thisCollider.transform.IsChildOf(uper) && powerValue !=0)
        {
            Instantiate(hitEffect, collision.contacts[0].point, Quaternion.Euler(Vector3.zero));
            if (OnHit!=null)
            {
                OnHit();
            }
            hp -= 1;
        }

        if (hp<=0)
        {
            if (state == HelicoperState.Fly || state == HelicoperState.Land)
            {
                StartDestory();
            }
            
        }
        


    }
}

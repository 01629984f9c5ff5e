using UnityEngine;

public class LimoCarController : MonoBehaviour
{
    [Tooltip("最高速度 m/s")]
    public float MaxSpeed = 1f;

    [Tooltip("每单位速度指令的加速度 m/s²")]
    public float Acceleration = 20f;

    [Tooltip("滑行时滚动阻力的减速度 m/s²")]
    public float RollingResistance = 0.1f;

    [Tooltip("轴距 m")]
    public float WheelBase = 0.2f;

    [Tooltip("最大转向角（度）")]
    public float MaxSteerAngle = 30f;

    private float carspeed;
    private float carsteer;
    private float velocity;

    //设置小车的速度和转向指令
    public void limocarmove(float speed, float steer)
    {
        carspeed = speed;
        carsteer = steer;
    }

    // Update is called once per physics step
    void FixedUpdate()
    {
        if (carspeed != 0)
        {
            velocity = Mathf.Clamp(velocity + carspeed * Acceleration * Time.deltaTime, -MaxSpeed, MaxSpeed);
        }
        else
        {
            //无指令时滑行减速
            velocity = Mathf.MoveTowards(velocity, 0, RollingResistance * Time.deltaTime);
        }

        //自行车模型：转向随速度变化，正转向向右
        float steerAngle = Mathf.Clamp(carsteer, -1f, 1f) * MaxSteerAngle * Mathf.Deg2Rad;
        float yaw = velocity / WheelBase * Mathf.Tan(steerAngle) * Mathf.Rad2Deg * Time.deltaTime;
        transform.rotation = Quaternion.Euler(0, yaw, 0) * transform.rotation;
        transform.position = transform.position + transform.forward * velocity * Time.deltaTime;
    }
}

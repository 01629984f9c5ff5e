/*
 * Loops a LimoCarController through the Target waypoints from a fixed start pose. Each frame it
 * steers toward the current waypoint and moves on once within 1.5 units, wrapping back to the
 * first after the last.
 */
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class dynamiccar : MonoBehaviour
{
    public float speed = 1;
    private LimoCarController limocar;
    public Vector3[] Target;

    private int i;
    // Start is called before the first frame update
    void Start()
    {
        limocar = GetComponent<LimoCarController>();
        transform.localPosition = new Vector3(-7.17f,0.5f,0.773f);
    }

    // Update is called once per frame
    void Update()
    {
        float distance = Vector3.Distance(limocar.transform.position, Target[i]);
        Debug.Log("distancexxxxxxxxxxxxxxxxxxxxxxxx"+ distance.ToString());
        Move2Position(Target[i]);

        if (distance < 1.5f)
        {   i++;
            
           
        }
        // Wrapping here keeps Target[i] in range for the next frame.
        if (i == Target.Length) i = 0;

        Debug.Log("reach999999999999999999999999999999999"+i.ToString()+"position");

    }

    void Move2Position(Vector3 position)
    {
        

        Vector3 to = limocar.transform.position - position;
        //先求出转身角度

        float angle = Vector3.SignedAngle(limocar.transform.forward, -to , Vector3.up);
        

        // Inside a 5-degree dead zone the car drives straight: 3 degrees off goes straight, while
        // 30 degrees steers 30/45 ≈ 0.67.
        if (Mathf.Abs(angle) > 5f)
        {
            Turn2Target(angle);
            Debug.Log("6666666666666666666666"+angle.ToString());

        }
        else
        {
            limocar.limocarmove(speed,0);
        }

        //转身到目标角
        void Turn2Target(float angle)
        {   
           

             limocar.limocarmove(speed, angle /45f);




        }
        

        
    }



    }

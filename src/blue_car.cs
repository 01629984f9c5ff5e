/*
 * Drives a LimoCarController around the waypoints in Target without learning. Each frame it steers
 * toward the current waypoint and advances the index once within 0.5 units. After that steering
 * call in the same frame, it issues extra drive commands when touching a target or wall, or when
 * DetectObstacleByRay's static forward flag is set.
 */
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class blue_car : MonoBehaviour
{
    
    private LimoCarController limocar;
    public Vector3[] Target;
    public Vector3 initposition;
    public float speed = 0.01f;

    private int i;

    protected bool targetcollid;
    protected bool wallcollid;
    // Start is called before the first frame update
    void Start()
    {
        limocar = GetComponent<LimoCarController>();
        // The start pose comes from the inspector in local coordinates, while waypoints are
        // compared in world coordinates.
        transform.localPosition = initposition;

    }

    // Update is called once per frame
    void Update()
    {
        // Measured before this frame's move.
        float distance = Vector3.Distance(limocar.transform.position, Target[i]);
        Debug.Log("distancexxxxxxxxxxxxxxxxxxxxxxxx"+ distance.ToString());
        Move2Position(Target[i]);

        if (distance < 0.5f)
        {   i++;
            
           
        }

        Debug.Log("reach999999999999999999999999999999999:" + distance.ToString());

        if(targetcollid)
        {


            // Zero speed and steer while touching a "target"-tagged object.
            limocar.limocarmove(0, 0);

        }
        if(wallcollid)
        {
           limocar.limocarmove(0.1f,0.2f);
        }
        // Reads the static flag written by DetectObstacleByRay, so any instance of that script can
        // trigger it.
        if(DetectObstacleByRay.haveObstacle_forward)
        {
                limocar.limocarmove(0.1f,0.2f);

        }

        



        var length = Target.Length;

        if (i == length - 1 ) 
        { 
            i = 0;
        }
        Debug.Log("Target.Length:" + length.ToString());   

        Debug.Log("DetectObstacleByRay.haveObstacle_forward:" + DetectObstacleByRay.haveObstacle_forward.ToString());  

    }
    

   void Move2Position(Vector3 position)
    {


        Vector3 to = limocar.transform.position - position;
        //先求出转身角度

        float angle = Vector3.SignedAngle(limocar.transform.forward, -to, Vector3.up);


        // SignedAngle about world up lies in [-180, 180] and is positive when the target is
        // clockwise, to the right, seen from above.
        if (Mathf.Abs(angle) > 0f)
        {
            Turn2Target(angle);
            Debug.Log("6666666666666666666666" + angle.ToString());

        }
        else
        {
            limocar.limocarmove(speed, 0);
        }

        //转身到目标角
        void Turn2Target(float angle)
        {


            // Steer is proportional to the heading error, with constant speed: 90 degrees gives 2,
            // and 22.5 gives 0.5.
            limocar.limocarmove(speed, angle / 45f);




        }



    }


    
   void OnCollisionEnter(Collision collision)
        {   
            if (collision.gameObject.CompareTag("wall"))
            {
                wallcollid = true;
            }

            if (collision.gameObject.CompareTag("target"))
            {
                targetcollid = true;
            }

        }
    void OnCollisionExit(Collision collision)
        {   
            if (collision.gameObject.CompareTag("wall"))
            {
                wallcollid = false;
            }

             if (collision.gameObject.CompareTag("target"))
            {
                targetcollid = false;
            }

        }



    }

/*
 * An ML-Agents agent that drives a LimoCarController toward Target from two continuous actions.
 * Each episode resets the car and target to fixed local positions, and the observations are those
 * two positions. Contact flags set by the collision callbacks become rewards on every action step
 * while contact lasts, so the reward keeps accruing until the flag is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;



public class Red_Car : Agent
{   
    private LimoCarController limocar;
    protected bool targetcollid;
    protected bool wallcollid;
    public Transform Target;
    private float carspeed;
    private float carsteer;
    
    
    public Scrollbar DirectionScrollbar;
    
    // Start is called before the first frame update
    void Start()
    {
        limocar = GetComponent<LimoCarController>();
    }

    public override void OnEpisodeBegin()
    {
        transform.localPosition = new Vector3(-8.012055f,0f,-0.01471204f);
        Target.localPosition = new Vector3(0,0.5f,0f);

    }
 


    public override void CollectObservations(VectorSensor sensor)
    {   
        
        // Six floats in all: Target's local x, y, z, then the car's; the behavior's observation
        // size has to match.
        sensor.AddObservation(Target.localPosition);
        sensor.AddObservation(transform.localPosition);
        

    }

    //OnActionReceived()

    public override void OnActionReceived(ActionBuffers actions)

    {

        Vector3 toward = transform.forward;
        Vector3 toTarget = (Target.localPosition - transform.localPosition);
        // This is the angle between the car's heading and the direction to Target, in degrees
        // after the next line. The log divides it by 180, so 0 means facing the target and 1 means
        // facing directly away.
        float angle = Mathf.Acos(Vector3.Dot(toward.normalized, toTarget.normalized));
        angle *= Mathf.Rad2Deg;



        Debug.Log("angle:" + (angle / 180f).ToString());



        if (targetcollid)
        {
            // Adds +10 on each action step while touching a "target"-tagged object; the episode is
            // not ended here, so the reward repeats until contact ends.
            AddReward(10f);


        }
        if (wallcollid)
        {
            // Adds -1 on each step while in contact with a "wall"-tagged object.
            AddReward(-1);

        }
        
        carspeed = actions.ContinuousActions[0];
        carsteer = actions.ContinuousActions[1];
        Debug.Log("steer1111111111"+carsteer.ToString());
        // Actions are scaled before reaching the controller, speed by 0.5 and steer by 1.5:
        // actions (1, -1) give limocarmove(0.5, -1.5).
        limocar.limocarmove(carspeed*0.5f,carsteer*1.5f);
        
    }
    
    //碰撞回调函数
            void OnCollisionEnter(Collision collision)
        {   
            if (collision.gameObject.CompareTag("wall"))
            {   
                // Set on first contact and cleared only in OnCollisionExit, so the flag reflects
                // ongoing contact.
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

    public override void Heuristic(in ActionBuffers actionsOut)
    {   
        float horizontalInput = Input.GetAxis("Horizontal");
        float speed = Input.GetAxis("Vertical");
        ActionSegment<float> continuousActions = actionsOut.ContinuousActions;
        
        // The Vertical axis becomes action 0 (speed) and Horizontal becomes action 1 (steer), the
        // order OnActionReceived reads them.
        continuousActions[0] = speed;
        continuousActions[1] = horizontalInput;

    }


    private List<GameObject> noCollisionObjs = new List<GameObject>();
    
    // 随机位置
    public Vector2 SpawnSize = new Vector2(11, 11);

    private void RandomSetObject(GameObject obj)
    {
        obj.transform.rotation = Quaternion.Euler(new Vector3(0, Random.Range(0, 360)));

        var noCollisionBounds = noCollisionObjs.Where(p => p != obj)
            .Select(p => new Bounds(p.transform.localPosition, Utils.GetBoundsByCollider(p).size));
        var hasCollid = true;
        do
        {
            obj.transform.localPosition =
                Utils.SquareRandomXZPosition(SpawnSize.x, SpawnSize.y, obj.transform.localPosition.y);

            var newBounds = new Bounds(obj.transform.localPosition, Utils.GetBoundsByCollider(obj).size);
            hasCollid = noCollisionBounds.Any(p => p.Intersects(newBounds));
        } while (hasCollid);   
    }

    
    
   
}

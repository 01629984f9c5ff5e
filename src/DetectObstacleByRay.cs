/*
 * Each frame casts four rays of length DetectDistance from one unit above the object: forward,
 * back, left and right. The rays only test the layers named in DetectLayerList, and each hit
 * result goes into a static flag. Because the flags are static, every instance writes the same
 * four fields, and other scripts read them without a reference. With several instances, the last
 * one to update sets the values.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetectObstacleByRay : MonoBehaviour
{
    public float DetectDistance;

    public static bool haveObstacle_forward = false;

    public static bool haveObstacle_back = false;

    public static bool haveObstacle_left = false;
    
     public static bool haveObstacle_right = false;

    public List<string> DetectLayerList;

    private LayerMask layerMask;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The mask is rebuilt every frame, so edits to DetectLayerList apply at once; an empty
        // list gives mask 0, which hits nothing.
        layerMask = LayerMask.GetMask(DetectLayerList.ToArray());

        //正方向射线
        var ray = new Ray(transform.position + Vector3.up, transform.forward);
        Debug.DrawRay(ray.origin, ray.direction * DetectDistance, Color.green);
        haveObstacle_forward=  Physics.Raycast(ray, out _, DetectDistance, layerMask);

        //后方向射线
        var rayback = new Ray(transform.position + Vector3.up, -transform.forward);
        Debug.DrawRay(rayback.origin, rayback.direction * DetectDistance, Color.red);
        haveObstacle_back = Physics.Raycast(rayback, out _, DetectDistance, layerMask);

        //左方向射线
        var rayleft = new Ray(transform.position + Vector3.up,Quaternion.Euler(0, -90, 0) * transform.forward);
        Debug.DrawRay(rayleft.origin, rayleft.direction * DetectDistance, Color.blue);
        haveObstacle_left = Physics.Raycast(rayleft,out _,DetectDistance, layerMask);

        //右方向射线
        var rayright = new Ray(transform.position+Vector3.up,Quaternion.Euler(0, 90, 0) * transform.forward);
        Debug.DrawRay(rayright.origin, rayright.direction * DetectDistance, Color.yellow);
        haveObstacle_right = Physics.Raycast(rayright,out _,DetectDistance,layerMask);
    }
}

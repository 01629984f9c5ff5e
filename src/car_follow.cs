/*
 * Each physics step places this object over followcar's X and Z at a fixed height of 3.
 */
using UnityEngine;

public class car_follow : MonoBehaviour
{
    public GameObject followcar;
    private void FixedUpdate()
    {
        transform.position = new Vector3(followcar.transform.position.x, 3, followcar.transform.position.z);
    }
}

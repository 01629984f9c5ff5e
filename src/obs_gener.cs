/*
 * Fills Obstacles in Awake with each ObjectCount's Go plus clones parented under this object, so
 * agents reading the list in Start see it complete.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Obs_Gener : MonoBehaviour
{
    public List<ObjectCount> ObstacleCounts = new List<ObjectCount>();
    
    // 存储障碍物信息（内部使用）
    [HideInInspector] public List<GameObject> Obstacles = new List<GameObject>();

    void Awake()
    {
        GenerateObstacles();
    }

    // 生成障碍物
    public void GenerateObstacles()
    {
        // 生成示意障碍物，为了方便 ray sensor 的碰撞
        foreach (var item in ObstacleCounts)
        {
            Obstacles.Add(item.Go);
            // Starts at 1 because Go itself counts as the first copy: Count 4 adds 3 clones, and
            // Count 0 or 1 adds none.
            for (int i = 1; i < item.Count; i++)
            {
                var obj = Instantiate(item.Go, item.Go.transform.position, item.Go.transform.rotation);
                obj.transform.parent = this.transform;
                Obstacles.Add(obj);
            }
        }
    }
}

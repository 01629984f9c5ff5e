using UnityEngine;

// 障碍物及其数量
[System.Serializable]
public class ObjectCount
{
    public GameObject Go;
    public int Count;
}

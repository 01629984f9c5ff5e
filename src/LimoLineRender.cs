using System.Collections.Generic;
using UnityEngine;

public class LimoLineRender : MonoBehaviour
{   
    public float speed = 5f;
    public float jumpSpeed = 10f;
    public float luodi = 15f;

    private Vector3 movePos = Vector3.zero;

    List<Vector3> pos = new List<Vector3>();
    public GameObject clone;

    LineRenderer line;
    Vector3[] path;
    float time;
    // Start is called before the first frame update
    void Awake()
    {
        path = pos.ToArray();
        line = clone.GetComponent<LineRenderer>(); //挂载LineRender组件

        line.startColor = Color.red;//设置线条开始颜色
        line.endColor = Color.red;//设置结束颜色
        line.startWidth = 0.05f;
        line.endWidth = 0.05f;
    }

    // Update is called once per frame
    void Update()
    {

        time += Time.deltaTime;//获取程序处理时间
        if (time > 0.1)
        {
            time = 0;
            pos.Add(transform.position);//记录位置
            path = pos.ToArray();//把List数组转换为正常数组
        }

        if (path.Length != 0)//防止记录为空报错
        {
            line.positionCount = path.Length;
            line.SetPositions(path);
        }
    }

}

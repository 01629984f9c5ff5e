using UnityEngine;

public class rulecontrol : MonoBehaviour
{   

    private LimoCarController limocar;
    // Start is called before the first frame update
    void Start()
    {   
        limocar = GetComponent<LimoCarController>();
        transform.localPosition = new Vector3(-7.65f,-0.5f,-0.41f);
    }

    // Update is called once per frame
    void Update()
    {
        limocar.limocarmove(0.1f,-0.1f);
    }
}

/*
 * Each frame captures cam into a width-by-height texture, shows it on raw_image and keeps a PNG
 * copy for GetImage; Start first sizes the image rect to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class DepthCamera : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private RawImage raw_image;
    [SerializeField] private int width;
    [SerializeField] private int height;
    private byte[] fine_image;
    // Start is called before the first frame update
    void Start()
    {
        RectTransform rt=raw_image.transform.GetComponent<RectTransform>();
        rt.sizeDelta=new Vector2(width,height);
    }


    // Update is called once per frame
    void Update()
    {
        Texture2D texture = Utils.RTImage(cam,width,height);
        // Frees the previous frame's texture before swapping, so textures don't accumulate.
        Destroy(raw_image.texture);
        raw_image.texture=texture;
        fine_image=texture.EncodeToPNG();
    }
    /// <summary>
    /// Returns null until the first Update has run.
    /// </summary>
    public byte[] GetImage(){
    return fine_image;
    }
}

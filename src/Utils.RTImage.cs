using UnityEngine;

public static partial class Utils
{
    /// <summary>
    /// 把相机渲染到 RenderTexture，再读成同样大小的 Texture2D
    /// </summary>
    public static Texture2D RTImage(Camera cam, int width, int height)
    {
        var oldTarget = cam.targetTexture;
        var oldActive = RenderTexture.active;

        var rt = new RenderTexture(width, height, 24);
        cam.targetTexture = rt;
        cam.Render();

        RenderTexture.active = rt;
        var image = new Texture2D(width, height);
        image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        image.Apply();

        // 恢复原来的设置
        cam.targetTexture = oldTarget;
        RenderTexture.active = oldActive;
        // 用完即销毁，免得显存越积越多
        Object.Destroy(rt);
        return image;
    }
}

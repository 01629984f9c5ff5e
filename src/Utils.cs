/*
 * Stateless helpers for the agents: ground-plane gizmo outlines, world bounds merged from a
 * hierarchy's renderers or colliders, and distance in the XZ plane. There is also a binary search
 * that falls back to the nearest lower index, and random XZ positions inside a centered rectangle.
 * The Gizmos drawing only shows when called from a gizmo callback.
 */
using UnityEngine;

public static partial class Utils
{
    /// <summary>
    /// 绘制矩形的范围
    /// </summary>
    /// <param name="center"></param>
    /// <param name="xSize"></param>
    /// <param name="ySize"></param>
    public static void DrawRectangleArea(Vector2 center, float xSize, float ySize, Color color)
    {
        Gizmos.color = color;
        // xSize and ySize are half-extents and center.y maps to world Z, drawn at y = 0: center
        // (1,2) with xSize 3 spans X from -2 to 4.
        Gizmos.DrawLine(new Vector3(center.x - xSize, 0, center.y + ySize), new Vector3(center.x - xSize, 0, center.y - ySize));
        Gizmos.DrawLine(new Vector3(center.x - xSize, 0, center.y - ySize), new Vector3(center.x + xSize, 0, center.y - ySize));
        Gizmos.DrawLine(new Vector3(center.x + xSize, 0, center.y - ySize), new Vector3(center.x + xSize, 0, center.y + ySize));
        Gizmos.DrawLine(new Vector3(center.x + xSize, 0, center.y + ySize), new Vector3(center.x - xSize, 0, center.y + ySize));
    }

    public static void DrawRectangleArea(float xSize, float ySize, Color color)
    {
        Utils.DrawRectangleArea(Vector2.zero, xSize, ySize, color);
    }

    /// <summary>
    /// 绘制正方形
    /// </summary>
    /// <param name="size"></param>
    /// <param name="color"></param>
    public static void DrawSquareArea(float size, Color color)
    {
        Utils.DrawRectangleArea(Vector2.zero, size, size, color);
    }


    /// <summary>
    /// 绘制圆形
    /// </summary>
    /// <param name="center"></param>
    /// <param name="radius"></param>
    /// <param name="color"></param>
    public static void DrawCircleArea(Vector3 center, float radius, Color color)
    {
        Gizmos.color = color;
        // Draws a solid sphere, not an outline.
        Gizmos.DrawSphere(center, radius);
    }

    public static void DrawCircleArea(float radius, Color color)
    {
        DrawCircleArea(Vector3.zero, radius, color);
    }

    public static void DrawCircleArea(float radius)
    {
        DrawCircleArea(Vector3.zero, radius, Color.red);
    }


    public static Bounds GetBounds(GameObject g)
    {
        // Merges Renderer bounds; the hierarchy needs at least one active Renderer, or indexing
        // [0] throws.
        var colliders = g.GetComponentsInChildren<Renderer>();
        var bounds = colliders[0].bounds;
        for (int i = 1; i < colliders.Length; i++)
        {
            // Adding each part's min and max corners grows the first box until it covers every
            // part.
            bounds.Encapsulate(colliders[i].bounds.min);
            bounds.Encapsulate(colliders[i].bounds.max);
        }
        return bounds;
    }


    public static Bounds GetBoundsByCollider(GameObject g)
    {
        // This is the same merge as GetBounds, but over colliders; RandomSetObject uses only its
        // size.
        var colliders = g.GetComponentsInChildren<Collider>();
        var bounds = colliders[0].bounds;
        for (int i = 1; i < colliders.Length; i++)
        {
            bounds.Encapsulate(colliders[i].bounds.min);
            bounds.Encapsulate(colliders[i].bounds.max);
        }
        return bounds;
    }
    public static Vector2 V3ToXZV2(Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }
    public static float V3ToXZV2Distance(Vector3 a, Vector3 b)
    {
        // Height is ignored: (0,5,0) and (3,0,4) are 5 apart.
        return Vector2.Distance(V3ToXZV2(a), V3ToXZV2(b));
    }
    public static int BinarySearch(float[] arr, int low, int high, float key)
    {
        int mid = (low + high) / 2;
        // 缩小到左侧
        if (low > high)
        {
            // When the key is absent, high ends at the last element below the key in an ascending
            // array, clamped to 0. With {1,3,5} and key 4, the search returns 1; key 0 ends with
            // high -1 and returns 0.
            return Mathf.Max(0, high);
        }

        if (arr[mid] == key)
        {
            return mid;
        }
        // 目标在左侧
        else if (arr[mid] > key)
        {
            return BinarySearch(arr, low, mid - 1, key);
        }
        // 目标在右侧
        else
        {
            return BinarySearch(arr, mid + 1, high, key);
        }
    }
    /// <summary>
    /// 区域内产生随机的XZ坐标的位置
    /// </summary>
    /// <param name="xSize"></param>
    /// <param name="zSize"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static Vector3 SquareRandomXZPosition(float xSize, float zSize,float y)
    {
        // Random.value lies in [0,1], so each axis is uniform in [-size, size]; SpawnSize 11 gives
        // X and Z in [-11, 11].
        return new Vector3(xSize * ((Random.value * 2) - 1), y, zSize * ((Random.value * 2) - 1));
    }

    public static Vector3 SquareRandomXZPosition(float size,float y)
    {
       return SquareRandomXZPosition(size, size, y);
    }
    

}

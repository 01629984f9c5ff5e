// The host's part, in place of the Unity scene file: the arena built from src/'s classes, their fields
// set as the Inspector would (private [SerializeField] ones as Unity's serializer does).
using System.Collections.Generic;
using System.Reflection;
using Unity.MLAgents;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public Agent Agent;
    public GameObject Target;
    public Obs_Gener Obs_Gener;
    public Scrollbar SpeedScrollbar, DirectionScrollbar;
    public blue_car Blue;
    public dynamiccar Dynamic;
    public rulecontrol Rule;
    public car_follow Follow;
    public DepthCamera Depth;
    public LineRenderer Trail;

    public static Scene Build(string agentClass = "baselimocar")
    {
        Host.Clear();
        if (!Host.Layers.Contains("obstacle")) Host.Layers.Add("obstacle");
        var scene = new Scene();

        // four walls round the floor
        Box("Wall", new Vector3(0, 1, 12), new Vector3(24.4f, 2, 0.4f)).tag = "wall";
        Box("Wall", new Vector3(0, 1, -12), new Vector3(24.4f, 2, 0.4f)).tag = "wall";
        Box("Wall", new Vector3(12, 1, 0), new Vector3(0.4f, 2, 24.4f)).tag = "wall";
        Box("Wall", new Vector3(-12, 1, 0), new Vector3(0.4f, 2, 24.4f)).tag = "wall";
        scene.Target = Box("Target", new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1));
        scene.Target.tag = "target";

        // one obstacle, counted 4
        scene.Obs_Gener = new GameObject("Obs_Gener").AddComponent<Obs_Gener>();
        var obstacle = Box("Obstacle", new Vector3(9, 1, 9), new Vector3(1, 2, 1));
        obstacle.layer = LayerMask.NameToLayer("obstacle");
        obstacle.transform.parent = scene.Obs_Gener.transform;
        scene.Obs_Gener.ObstacleCounts.Add(new ObjectCount { Go = obstacle, Count = 4 });

        // the agent's car, with 2 continuous actions
        var car = Car("Limo", new Vector3(0, 0.5f, -6));
        scene.Agent = (Agent)car.AddComponent(typeof(baselimocar).Assembly.GetType(agentClass, true));
        scene.Agent.ContinuousActionCount = 2;
        scene.SpeedScrollbar = new GameObject("SpeedScrollbar").AddComponent<Scrollbar>();
        scene.DirectionScrollbar = new GameObject("DirectionScrollbar").AddComponent<Scrollbar>();
        Set(scene.Agent, "Target", scene.Target.transform);
        Set(scene.Agent, "Obs_Gener", scene.Obs_Gener);
        Set(scene.Agent, "SpeedScrollbar", scene.SpeedScrollbar);
        Set(scene.Agent, "DirectionScrollbar", scene.DirectionScrollbar);

        // the patrol car, with ray detection and a trail
        scene.Blue = Car("BlueCar", Vector3.zero).AddComponent<blue_car>();
        scene.Blue.initposition = new Vector3(8, 0.5f, -8);
        scene.Blue.transform.rotation = Quaternion.Euler(0, -90, 0);
        scene.Blue.Target = new[] { new Vector3(8, 0.5f, -2), new Vector3(2, 0.5f, -2), new Vector3(2, 0.5f, -8), new Vector3(8, 0.5f, -8) };
        var ray = scene.Blue.gameObject.AddComponent<DetectObstacleByRay>();
        ray.DetectDistance = 3;
        ray.DetectLayerList = new List<string> { "obstacle" };
        var clone = new GameObject("Trail");
        scene.Trail = clone.AddComponent<LineRenderer>();
        scene.Blue.gameObject.AddComponent<LimoLineRender>().clone = clone;

        scene.Dynamic = Car("DynamicCar", Vector3.zero).AddComponent<dynamiccar>();
        scene.Dynamic.Target = new[] { new Vector3(-4, 0.5f, 1), new Vector3(-7, 0.5f, 4), new Vector3(-10, 0.5f, 1), new Vector3(-7, 0.5f, -2) };
        scene.Rule = Car("RuleCar", Vector3.zero).AddComponent<rulecontrol>();

        // follow camera and camera feed
        var main = new GameObject("Main Camera");
        main.AddComponent<Camera>();
        scene.Follow = main.AddComponent<car_follow>();
        scene.Follow.followcar = car;
        var image = new GameObject("RawImage");
        image.AddComponent<RectTransform>();
        var depth = new GameObject("DepthCamera");
        depth.AddComponent<Camera>().backgroundColor = new Color(0.2f, 0.3f, 0.5f);
        scene.Depth = depth.AddComponent<DepthCamera>();
        Set(scene.Depth, "cam", depth.GetComponent<Camera>());
        Set(scene.Depth, "raw_image", image.AddComponent<RawImage>());
        Set(scene.Depth, "width", 64);
        Set(scene.Depth, "height", 48);
        return scene;
    }

    public static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    public static GameObject Car(string name, Vector3 position)
    {
        var car = Box(name, position, new Vector3(0.3f, 0.3f, 0.4f));
        car.AddComponent<LimoCarController>();
        return car;
    }

    // sets a field as the Inspector does; a field the class lacks is skipped
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(target, value);
}

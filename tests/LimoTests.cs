/*
 * Drives the car scripts through xUnit tests: each test builds one car or a whole named scene,
 * advances it frame by frame with Host.Step, then checks positions, rewards, scrollbar values,
 * static detection flags or drawn lines. Three helpers at the top compare vectors within a
 * tolerance, spawn a fresh car, and record the order in which a car reaches its waypoints. Tests
 * write Input.Axes and static flags directly, so each one starts by resetting what it depends on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// the scene and the scripts' static flags are shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LimoTests
{
    /// <summary>
    /// Passes only when the distance is strictly below the tolerance, so a tolerance of 1e-6 checks
    /// that a position did not change at all between two frames.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 1e-3f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, $"{expected} != {actual}");

    static GameObject NewCar(Vector3 position)
    {
        // Host and the input axes are cleared before the car is built, so cars and held axes from
        // an earlier test do not carry over into this one.
        Host.Clear();
        Input.Axes.Clear();
        return Scene.Car("Car", position);
    }

    // the order in which the car comes within reach of the points
    static List<int> Visits(Component car, Vector3[] points, float within, int frames)
    {
        var visits = new List<int>();
        for (int f = 0; f < frames; f++)
        {
            Host.Step();
            // FindIndex returns the first matching point, so if two reach zones overlap, the lower
            // index wins.
            int near = System.Array.FindIndex(points, p => Vector3.Distance(car.transform.position, p) < within);
            // Only a change of point is recorded: being near 0, then near none, then near 0 again
            // gives [0], while 0, 0, 1, 1, 0 gives [0, 1, 0].
            if (near >= 0 && (visits.Count == 0 || visits[^1] != near)) visits.Add(near);
        }
        return visits;
    }

    [Fact]
    public void LimoCarDrivesTurnsRightAndCoastsToRest()
    {
        var limo = NewCar(Vector3.zero).GetComponent<LimoCarController>();
        // A zero first argument with full second argument must leave the heading unchanged.
        limo.limocarmove(0, 1);
        Host.Step(10);
        Near(Vector3.forward, limo.transform.forward);   // at rest it does not spin
        limo.limocarmove(100, 0);
        Host.Step(50);
        Assert.InRange(limo.transform.position.z, 0.5f, 1f);   // never past 1 m/s
        limo.limocarmove(0.01f, 1);
        Host.Step(25);
        Assert.True(limo.transform.position.x > 0.1f);
        // After both arguments drop to zero the car keeps rolling more than 0.3 over 25 frames,
        // then must come to a full stop within 600.
        limo.limocarmove(0, 0);
        var coasting = limo.transform.position;
        Host.Step(25);
        Assert.True(Vector3.Distance(coasting, limo.transform.position) > 0.3f);
        Host.Step(600);
        var rest = limo.transform.position;
        Host.Step();
        Near(rest, limo.transform.position, 1e-6f);
    }

    [Fact]
    public void BaselimocarLearnsToReachFixedTarget()
    {
        var scene = Scene.Build("baselimocar");
        Input.Axes.Clear();
        var agent = scene.Agent;
        Host.Step();
        Assert.Equal(new[] { -7.26f, 0.5f, 2.72f, -0.35f, 0.5f, -6.23f }, agent.GetObservations());
        // Unused obstacles are parked at 1000 on both x and z, so filtering on x alone separates
        // them from the placed ones.
        var placed = scene.Obs_Gener.Obstacles.Where(o => o.transform.position.x != 1000).ToList();
        Assert.InRange(placed.Count, 3, 4);
        Assert.All(scene.Obs_Gener.Obstacles.Except(placed), o => Assert.Equal(1000, o.transform.position.z));
        Assert.All(placed, o => Assert.True(Mathf.Abs(o.transform.position.x) <= 11 && Mathf.Abs(o.transform.position.z) <= 11));
        // No two placed obstacles may have overlapping collider bounds.
        Assert.DoesNotContain(placed, a => placed.Any(b => a != b && Utils.GetBoundsByCollider(a).Intersects(Utils.GetBoundsByCollider(b))));

        Input.Axes["Vertical"] = 0.5f;
        Input.Axes["Horizontal"] = 0.4f;
        Host.Step(50);
        Assert.True(Vector3.Distance(agent.transform.position, new Vector3(-0.35f, 0.5f, -6.23f)) > 0.5f);
        Assert.Equal(1f, scene.SpeedScrollbar.value);
        // Scrollbar.value clamps to 0..1, so a reading of exactly 1 is also what any larger speed
        // value would show.
        Assert.Equal(0.6f, scene.DirectionScrollbar.value, 4);

        Input.Axes.Clear();
        // x = 11.9 lies outside the ±11 area that the obstacles are placed in; within two frames
        // this gives a -1 reward and puts the car back at its start.
        agent.transform.position = new Vector3(11.9f, 0.5f, 0);
        Host.Step(2);
        Assert.Equal(new[] { -1f }, agent.EpisodeRewards);
        Near(new Vector3(-0.35f, 0.5f, -6.23f), agent.transform.position, 0.1f);
        agent.transform.position = scene.Target.transform.position;
        Host.Step(2);
        // EpisodeRewards keeps one entry per finished episode: -1 for leaving the area, then 10
        // for reaching the target.
        Assert.Equal(new[] { -1f, 10f }, agent.EpisodeRewards);
    }

    [Fact]
    public void BaselimocarComplexPutsCarAndTargetAtRandom()
    {
        var scene = Scene.Build("baselimocar_complex");
        Host.Step();
        var places = new List<Vector3>();
        for (int episode = 0; episode < 3; episode++)
        {
            Vector3 car = scene.Agent.transform.position, target = scene.Target.transform.position;
            Assert.True(car.x >= -5.3f && car.x <= 5.58f && car.z >= -4.49f && car.z <= 3.74f, $"car {car}");
            Assert.True(target.x >= -4.85f && target.x <= 5.16f && target.z >= -5.12f && target.z <= 4.86f, $"target {target}");
            places.Add(car);
            scene.Agent.EndEpisode();
        }
        // The three start positions are drawn at random, so the test expects no two of them to be
        // equal.
        Assert.Equal(3, places.Distinct().Count());
    }

    [Fact]
    public void RedCarRewardsTargetContactWhileTheEpisodeGoesOn()
    {
        var scene = Scene.Build("Red_Car");
        Host.Step();
        Near(new Vector3(-8.012055f, 0, -0.01471204f), scene.Agent.transform.position);
        Near(new Vector3(0, 0.5f, 0), scene.Target.transform.position);
        scene.Agent.transform.position = scene.Target.transform.position;
        Host.Step(2);
        // CompletedEpisodes staying at 0 shows that touching the target rewards the car without
        // ending the episode.
        Assert.Equal(10f, scene.Agent.GetCumulativeReward());
        Assert.Equal(0, scene.Agent.CompletedEpisodes);
        scene.Agent.transform.position = new Vector3(5, 0, 5);   // a contact that has ended gives no more reward
        Host.Step(3);
        // The total reaches 20 after the car moves away, twice the reward for one contact.
        Assert.Equal(20f, scene.Agent.GetCumulativeReward());
    }

    [Fact]
    public void BlueCarPatrolsWaypointsAndRestsOnTarget()
    {
        // The flag is static and can still be true from the ray-detection test, so it is reset
        // before the car relies on it.
        DetectObstacleByRay.haveObstacle_forward = false;
        var blue = NewCar(Vector3.zero).AddComponent<blue_car>();
        // Turned to face -x, the car has to turn toward waypoint 0 before it reaches it, then move
        // on to waypoint 1.
        blue.transform.rotation = Quaternion.Euler(0, -90, 0);
        blue.initposition = new Vector3(0, 0.5f, 0);
        blue.Target = new[] { new Vector3(0, 0.5f, 3), new Vector3(3, 0.5f, 3), new Vector3(3, 0.5f, 0) };
        Assert.Equal(new[] { 0, 1 }, Visits(blue, blue.Target, 0.5f, 600).Take(2));

        blue = NewCar(Vector3.zero).AddComponent<blue_car>();   // lined up with its waypoint it drives on
        blue.initposition = new Vector3(0, 0.5f, 0);
        blue.Target = new[] { new Vector3(0, 0.5f, 3), new Vector3(3, 0.5f, 3) };
        Assert.Equal(new[] { 0 }, Visits(blue, blue.Target, 0.5f, 600).Take(1));

        blue = NewCar(Vector3.zero).AddComponent<blue_car>();
        blue.transform.rotation = Quaternion.Euler(0, -10, 0);
        blue.initposition = new Vector3(0, 0.5f, 0);
        blue.Target = new[] { new Vector3(0, 0.5f, 5), new Vector3(5, 0.5f, 5) };
        // The box tagged "target" lies one metre ahead, short of the first waypoint, and the car
        // must stop while overlapping it.
        var target = Scene.Box("Target", new Vector3(0, 0.5f, 1), new Vector3(1, 1, 1));
        target.tag = "target";
        Host.Step(300);
        var rest = blue.transform.position;
        Host.Step();
        Near(rest, blue.transform.position, 1e-6f);
        Assert.True(Utils.GetBoundsByCollider(target).Intersects(Utils.GetBoundsByCollider(blue.gameObject)));
    }

    [Fact]
    public void DynamicCarGoesPastItsLastWaypointBackToTheFirst()
    {
        var dynamic = NewCar(Vector3.zero).AddComponent<dynamiccar>();
        dynamic.Target = new[] { new Vector3(-4, 0.5f, 1), new Vector3(-7, 0.5f, 4) };
        // After the last waypoint the car heads back to waypoint 0, so the visit order reads 0, 1,
        // 0.
        Assert.Equal(new[] { 0, 1, 0 }, Visits(dynamic, dynamic.Target, 1.5f, 1500).Take(3));

        dynamic = NewCar(Vector3.zero).AddComponent<dynamiccar>();   // lined up with its waypoint it drives on
        dynamic.Target = new[] { new Vector3(-7.17f, 0.5f, 4), new Vector3(-4, 0.5f, 6) };
        Assert.Equal(new[] { 0 }, Visits(dynamic, dynamic.Target, 1.5f, 300).Take(1));
    }

    [Fact]
    public void RuleControlDrivesASteadyArc()
    {
        var rule = NewCar(Vector3.zero).AddComponent<rulecontrol>();
        Host.Step(100);
        // The car must end more than 1 away from this point after 100 frames with no input.
        Assert.True(Vector3.Distance(new Vector3(-7.65f, -0.5f, -0.41f), rule.transform.position) > 1);
        Assert.True(rule.transform.forward.x < -0.05f);   // negative steer: to the left
    }

    [Fact]
    public void CarFollowKeepsAboveTheCar()
    {
        var car = NewCar(new Vector3(2, 0.5f, 3));
        var follow = new GameObject("Camera").AddComponent<car_follow>();
        follow.followcar = car;
        Host.Step();
        // The camera keeps the car's x and z and holds its height at 3.
        Near(new Vector3(2, 3, 3), follow.transform.position);
    }

    [Fact]
    public void ObsGenerMakesCountCopiesOfEach()
    {
        Host.Clear();
        var gener = new GameObject("Obs_Gener").AddComponent<Obs_Gener>();
        GameObject a = Scene.Box("A", new Vector3(1, 0, 1), Vector3.up), b = Scene.Box("B", Vector3.zero, Vector3.up);
        gener.ObstacleCounts.Add(new ObjectCount { Go = a, Count = 3 });
        gener.ObstacleCounts.Add(new ObjectCount { Go = b, Count = 2 });
        Host.Step();
        // A Count of 3 yields the original plus two clones; Obstacles lists each original ahead of
        // its clones.
        Assert.Equal(new[] { "A", "A(Clone)", "A(Clone)", "B", "B(Clone)" }, gener.Obstacles.Select(o => o.name));
        Assert.All(gener.Obstacles.Where(o => o.name.EndsWith("(Clone)")), o => Assert.Same(gener.transform, o.transform.parent));
        // Entry 1 is the first clone of A and takes the original's position.
        Near(new Vector3(1, 0, 1), gener.Obstacles[1].transform.position);
    }

    [Fact]
    public void DetectObstacleByRaySetsTheSideOfANearObstacle()
    {
        var car = NewCar(Vector3.zero);
        // Layers live on Host, which Host.Clear is not called on here, so the layer is only added
        // if it is not already there.
        if (!Host.Layers.Contains("obstacle")) Host.Layers.Add("obstacle");
        var detect = car.AddComponent<DetectObstacleByRay>();
        detect.DetectDistance = 3;
        detect.DetectLayerList = new List<string> { "obstacle" };
        // Ahead (z = 2) and Behind (z = -2.5) are on the obstacle layer and within DetectDistance
        // 3; OtherLayer sits 2 to the right but on the default layer, and Far sits 5 to the left,
        // beyond range, so both sides stay false.
        Scene.Box("Ahead", new Vector3(0, 1, 2), new Vector3(1, 2, 1)).layer = LayerMask.NameToLayer("obstacle");
        Scene.Box("Behind", new Vector3(0, 1, -2.5f), new Vector3(1, 2, 1)).layer = LayerMask.NameToLayer("obstacle");
        Scene.Box("OtherLayer", new Vector3(2, 1, 0), new Vector3(1, 2, 1));
        Scene.Box("Far", new Vector3(-5, 1, 0), new Vector3(1, 2, 1)).layer = LayerMask.NameToLayer("obstacle");
        Host.Step();
        Assert.True(DetectObstacleByRay.haveObstacle_forward);
        Assert.True(DetectObstacleByRay.haveObstacle_back);
        Assert.False(DetectObstacleByRay.haveObstacle_right);
        Assert.False(DetectObstacleByRay.haveObstacle_left);
    }

    [Fact]
    public void DepthCameraFeedsItsImage()
    {
        Host.Clear();
        var image = new GameObject("RawImage");
        var rect = image.AddComponent<RectTransform>();
        var depth = new GameObject("DepthCamera").AddComponent<DepthCamera>();
        var cam = depth.gameObject.AddComponent<Camera>();
        Scene.Set(depth, "cam", cam);
        Scene.Set(depth, "raw_image", image.AddComponent<RawImage>());
        Scene.Set(depth, "width", 64);
        Scene.Set(depth, "height", 48);
        Host.Step();
        Assert.Equal(64f, rect.sizeDelta.x);
        Assert.Equal(48f, rect.sizeDelta.y);
        Assert.Equal(64, image.GetComponent<RawImage>().texture.width);
        var png = depth.GetImage();
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        // A PNG's IHDR width and height are big-endian four-byte fields at offsets 16 and 20;
        // bytes 18-19 and 22-23 are their low halves, enough for 64 and 48.
        Assert.Equal((64, 48), (png[18] << 8 | png[19], png[22] << 8 | png[23]));
        Assert.Null(cam.targetTexture);   // the camera's target and the active texture are left as they were
        Assert.Null(RenderTexture.active);
        int live = Texture.Live;
        Host.Step(3);
        Assert.Equal(live, Texture.Live);   // each capture gives back the last one's textures
    }

    [Fact]
    public void LimoLineRenderTrailsTheCarInRed()
    {
        var car = NewCar(Vector3.zero);
        var clone = new GameObject("Trail");
        var line = clone.AddComponent<LineRenderer>();
        car.AddComponent<LimoLineRender>().clone = clone;
        car.GetComponent<LimoCarController>().limocarmove(1, 0);
        Host.Step(50);
        // Fifty frames of forward driving must leave between 8 and 10 trail points.
        Assert.InRange(line.positionCount, 8, 10);
        Assert.Equal(Color.red, line.startColor);
        Assert.Equal(0.05f, line.startWidth);
        Assert.True(line.GetPosition(line.positionCount - 1).z > line.GetPosition(0).z);
    }

    [Fact]
    public void UtilsHelpsWithAreasBoundsAndSearch()
    {
        var arr = new[] { 1f, 3f, 5f, 7f };
        // An exact hit returns its index; for a key of 4 the result is 1, the index of 3, the
        // largest value below it; a key below every value gives 0.
        Assert.Equal(2, Utils.BinarySearch(arr, 0, 3, 5));
        Assert.Equal(1, Utils.BinarySearch(arr, 0, 3, 4));
        Assert.Equal(0, Utils.BinarySearch(arr, 0, 3, 0));

        Host.Clear();
        var parent = Scene.Box("Parent", Vector3.zero, new Vector3(1, 1, 1));
        var child = Scene.Box("Child", new Vector3(2, 0, 0), new Vector3(1, 1, 1));
        child.transform.parent = parent.transform;
        parent.AddComponent<Renderer>();
        child.AddComponent<Renderer>();
        // The child's box spans x 1.5..2.5, so a max of 2.5 shows that the collider bounds include
        // the parent's children.
        Near(new Vector3(2.5f, 0.5f, 0.5f), Utils.GetBoundsByCollider(parent).max);
        Near(new Vector3(-0.5f, -0.5f, -0.5f), Utils.GetBounds(parent).min);

        // The y values are ignored: dx = 3 and dz = 4 give 5.
        Assert.Equal(5f, Utils.V3ToXZV2Distance(new Vector3(0, 5, 0), new Vector3(3, -2, 4)), 4);
        for (int i = 0; i < 100; i++)
        {
            var p = Utils.SquareRandomXZPosition(2, 3, 7);
            // The first two arguments are half-extents on x and z; y is passed through unchanged.
            Assert.True(Mathf.Abs(p.x) <= 2 && Mathf.Abs(p.z) <= 3 && p.y == 7, p.ToString());
        }

        Gizmos.Lines.Clear();
        Utils.DrawRectangleArea(new Vector2(1, 1), 2, 1, Color.red);
        // With centre (1, 1), a half-width of 2 on x and 1 on z, the corners run x -1..3 and z
        // 0..2, and each of the four lines starts at one of them.
        Assert.Equal(new[] { (-1f, 2f), (-1f, 0f), (3f, 0f), (3f, 2f) }, Gizmos.Lines.Select(l => (l.from.x, l.from.z)));
        Assert.All(Gizmos.Lines, l => Assert.Equal(Color.red, l.color));
    }
}

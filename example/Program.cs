// The start: plays Unity's part for the scene. Arguments: agent class (baselimocar, baselimocar_complex
// or Red_Car), frames (500), keyboard axes Vertical and Horizontal (0).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

var scene = Scene.Build(args.Length > 0 ? args[0] : "baselimocar");
int frames = args.Length > 1 ? int.Parse(args[1]) : 500;
Input.Axes["Vertical"] = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 0;
Input.Axes["Horizontal"] = args.Length > 3 ? float.Parse(args[3], CultureInfo.InvariantCulture) : 0;

Host.Step(frames);

foreach (var car in new Component[] { scene.Agent, scene.Blue, scene.Dynamic, scene.Rule })
    Console.WriteLine($"{car.GetType().Name} at {car.transform.position}");
Console.WriteLine($"reward {scene.Agent.GetCumulativeReward()}, completed episodes {scene.Agent.CompletedEpisodes}");
Console.WriteLine($"scrollbars: speed {scene.SpeedScrollbar.value}, direction {scene.DirectionScrollbar.value}");
Console.WriteLine("obstacles: " + string.Join(" ", scene.Obs_Gener.Obstacles.Select(o => o.transform.position)));
Console.WriteLine($"rays: forward {DetectObstacleByRay.haveObstacle_forward}, back {DetectObstacleByRay.haveObstacle_back}, " +
    $"left {DetectObstacleByRay.haveObstacle_left}, right {DetectObstacleByRay.haveObstacle_right}");
Console.WriteLine($"trail: {scene.Trail.positionCount} points");
var png = scene.Depth.GetImage();
// a PNG's width and height stand big-endian at bytes 16 and 20
Console.WriteLine($"camera PNG: {png.Length} bytes, {png[18] << 8 | png[19]} x {png[22] << 8 | png[23]}");

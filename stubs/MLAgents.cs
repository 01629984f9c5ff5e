// Stand-in for the ML-Agents package (Unity.MLAgents) with no trainer connected and no model: each
// FixedUpdate is a decision step, decided by the agent's Heuristic, as ML-Agents itself does then.
using System.Collections.Generic;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;
using UnityEngine;

namespace Unity.MLAgents
{
    public class Agent : MonoBehaviour
    {
        // the scene's Behavior Parameters: the number of continuous actions, set by the host
        public int ContinuousActionCount;
        float cumulativeReward;
        bool begun;
        List<float> observations = new List<float>();

        public int CompletedEpisodes { get; private set; }
        // what a trainer would be sent: each completed episode's cumulative reward
        public readonly List<float> EpisodeRewards = new List<float>();

        public virtual void OnEpisodeBegin() { }
        public virtual void CollectObservations(VectorSensor sensor) { }
        public virtual void OnActionReceived(ActionBuffers actions) { }
        public virtual void Heuristic(in ActionBuffers actionsOut) { }

        public void AddReward(float increment) => cumulativeReward += increment;
        public float GetCumulativeReward() => cumulativeReward;
        public IReadOnlyList<float> GetObservations() => observations;

        public void EndEpisode()
        {
            CompletedEpisodes++;
            EpisodeRewards.Add(cumulativeReward);
            cumulativeReward = 0;
            OnEpisodeBegin();
        }

        // the decision step
        void FixedUpdate()
        {
            if (!begun) { begun = true; OnEpisodeBegin(); }
            var sensor = new VectorSensor();
            CollectObservations(sensor);
            observations = sensor.observations;
            var actions = new ActionBuffers(new float[ContinuousActionCount]);
            Heuristic(in actions);
            OnActionReceived(actions);
        }
    }
}

namespace Unity.MLAgents.Actuators
{
    public struct ActionSegment<T> where T : struct
    {
        readonly T[] array;
        public ActionSegment(T[] array) { this.array = array; }
        public T this[int index] { get => array[index]; set => array[index] = value; }
    }

    public readonly struct ActionBuffers
    {
        public ActionSegment<float> ContinuousActions { get; }
        public ActionBuffers(float[] continuousActions) { ContinuousActions = new ActionSegment<float>(continuousActions); }
    }
}

namespace Unity.MLAgents.Sensors
{
    public class VectorSensor
    {
        internal readonly List<float> observations = new List<float>();
        public void AddObservation(Vector3 observation) => observations.AddRange(new[] { observation.x, observation.y, observation.z });
    }
}

// Stand-in for the Unity engine's navigation: the walkable navmesh is one flat square on y = 0,
// and an agent walks its object in a straight line towards its destination.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const float HalfSize = 100;

        // The nearest point of the ground, if it lies within maxDistance; every area counts.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit.position = new Vector3(Math.Clamp(sourcePosition.x, -HalfSize, HalfSize), 0, Math.Clamp(sourcePosition.z, -HalfSize, HalfSize));
            return Vector3.Distance(sourcePosition, hit.position) <= maxDistance;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        Vector3 destination;
        bool hasPath;

        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destination) : 0; } }

        public Vector3 desiredVelocity
        {
            get { return remainingDistance > stoppingDistance ? (destination - transform.position).normalized * speed : Vector3.zero; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        // Called by Engine.Step: one step of the walk, never past the destination.
        internal void Walk(float seconds)
        {
            float remaining = remainingDistance;
            if (isStopped || remaining <= stoppingDistance) return;
            transform.position += desiredVelocity.normalized * Math.Min(speed * seconds, remaining);
        }
    }
}

/*
 * Defines a target spawn area: a circle of set radius on the object's horizontal plane, plus a
 * first waypoint, both drawn as editor gizmos.
 */
using UnityEngine;

public class TargetGenerator : MonoBehaviour
{
    [SerializeField] private RunawayPoint _firstWaypoint;
    [SerializeField] private float _spawnRadius;

    public RunawayPoint FirstWaypoint => _firstWaypoint;
    public float SpawnRadius => _spawnRadius;

    public Vector3 RandomSpawnPoint
    {
        get
        {
            // The unit-circle point is mapped onto X and Z and scaled, so spawns keep the object's
            // height and stay within the radius.
            Vector2 circlePoint = Random.insideUnitCircle;
            return transform.position + new Vector3(circlePoint.x, 0, circlePoint.y) * SpawnRadius;
        }
    }

    private void OnDrawGizmos()
    {
        if (_firstWaypoint != null)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(transform.position, _firstWaypoint.transform.position);
        }

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, _spawnRadius);

        // The solid marker's radius is capped at 0.5 and never exceeds the spawn radius.
        Gizmos.DrawSphere(transform.position, Mathf.Min(_spawnRadius, 0.5f));
    }
}

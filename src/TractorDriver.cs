using System.Collections;
using UnityEngine;

// Drives the farmer's tractor along its route of fields
public class TractorDriver : MonoBehaviour
{
    [SerializeField] private Transform[] waypoints;
    [SerializeField] private float speed = 40f;

    public void InitiateAnimation()
    {
        StartCoroutine(DriveCoroutine());
    }

    private IEnumerator DriveCoroutine()
    {
        foreach (Transform waypoint in waypoints)
        {
            // A step each frame until the waypoint is reached
            while (transform.position != waypoint.position)
            {
                transform.position = Vector3.MoveTowards(transform.position, waypoint.position, speed * Time.deltaTime);
                yield return null;
            }
        }
    }
}

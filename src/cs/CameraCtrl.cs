/*
 * Each physics step, eases this object toward the target's position plus a fixed offset, so it
 * trails the target smoothly.
 */
using UnityEngine;

public class CameraCtrl : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] private Vector3 camOffset;
    [SerializeField] private float followTime;

    /// <summary>
    /// SmoothDamp carries this velocity from one step to the next, which keeps the easing
    /// continuous.
    /// </summary>
    private Vector3 camVelocity = Vector3.zero;

    void FixedUpdate()
    {
        Vector3 newPos = target.position + camOffset;
        Vector3 lerpedPos = Vector3.SmoothDamp(transform.position, newPos, ref camVelocity, followTime);
        transform.position = lerpedPos;
    }
}

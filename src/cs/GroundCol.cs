/*
 * Reports whether this object's trigger collider touches something tagged Ground. Entering or
 * staying sets the flag, and exiting clears it.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class GroundCol : MonoBehaviour
{
    private bool isGrounded = false;

    public bool IsGrounded => isGrounded;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Ground")
        {
            isGrounded = true;
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ground")
        {
            isGrounded = true;
        }
    }

    /// <summary>
    /// Any single Ground exit clears the flag, even while another Ground collider still overlaps; a
    /// later stay callback sets it again.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ground")
        {
            isGrounded = false;
        }
    }
}

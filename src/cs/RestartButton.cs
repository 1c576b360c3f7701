using UnityEngine;

public class RestartButton : MonoBehaviour
{

    [SerializeField] private Camera mainCam;
    [SerializeField] private Vector2 offset;

    // Start is called before the first frame update
    void Start()
    {
        // This replaces the inspector value with a Camera on this object or a parent.
        mainCam = GetComponentInParent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        // The x offset is in pixels from the left edge and the y offset from the top edge. A
        // negative offset.y moves the button down.
        transform.position = mainCam.ScreenToWorldPoint(new Vector3(offset.x, mainCam.pixelHeight + offset.y, 0f)) + Vector3.forward;
    }

    void OnMouseDown()
    {
        Application.LoadLevel("MainScene");
    }
}

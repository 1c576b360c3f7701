using UnityEngine;

/// <summary>
/// 흔들리는 위치는 shakeRadius 만큼 설정, shakeDuration으로 얼마나 오래 카메라가 흔들릴지 결정
/// 얼마나 부드럽게 움직일지 설정하는 것은 shakeSmoothness
/// </summary>
public class CameraShake : MonoBehaviour
{
    [SerializeField] private float shakeRadius;
    [SerializeField] private float shakeDuration;

    [Range(0.01f, 1f)]
    [SerializeField] private float shakeSmoothness;

    private bool startShaking = false;
    private float shakeTimer;

    private Vector2 originalPos;

    float shakeVel;

    // Update is called once per frame
    void Update()
    {
        // Runs only between Shake() and the end of shakeDuration.
        if (startShaking)
        {
            Vector2 newPos = originalPos + Random.insideUnitCircle * shakeRadius;
            float smoothX = Mathf.SmoothDamp(transform.localPosition.x, newPos.x, ref shakeVel, shakeSmoothness);
            float smoothY = Mathf.SmoothDamp(transform.localPosition.y, newPos.y, ref shakeVel, shakeSmoothness);
            // Timer uses frame time, so the shake lasts shakeDuration seconds regardless of frame
            // rate.
            shakeTimer += Time.deltaTime;

            transform.localPosition = new Vector3(smoothX, smoothY, transform.localPosition.z);
            if (shakeTimer >= shakeDuration)
            {
                startShaking = false;
                shakeTimer = 0f;
                // Snaps back to the rest point. The Vector2-to-Vector3 conversion sets local z to
                // 0.
                transform.localPosition = originalPos;
            }
        }
    }

    public void Shake()
    {
        // The rest point is always the local origin, not the position when the shake started.
        originalPos = Vector2.zero;
        startShaking = true;
    }
}

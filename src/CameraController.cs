/*
 * Shakes the camera around its Awake position using 1D Perlin noise whose input time advances at
 * an adjustable rate.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private float
        sensivity = 1f,
        intensity = 1f;

    private Vector3 _pos;

    private float
        _intensityShift,
        _intensityShiftT;

    private void Awake()
        => _pos = transform.position;

    public void UpdateIntensity(float newValue)
    {
        // Banks time at the old rate so t never jumps: rate 1 until time 2, then rate 3, gives t =
        // 2 + 1*3 = 5 at time 3.
        _intensityShift += (Time.time - _intensityShiftT) * intensity;
        _intensityShiftT = Time.time;
        intensity = newValue;
    }
    
    private void Update()
    {
        float t = _intensityShift + (Time.time - _intensityShiftT) * intensity;
        
        transform.position = _pos + (Vector3)new Vector2(
                -.5f + Mathf.PerlinNoise1D(t),
                -.5f + Mathf.PerlinNoise1D(t + 100)
            ) * sensivity;
    }
}

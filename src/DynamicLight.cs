/*
 * Flickers the attached Light2D each frame between a minimum and maximum intensity, driven by 1D
 * Perlin noise sampled at a set speed.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class DynamicLight : MonoBehaviour
{
    [SerializeField]
    private float
        _intensityMin,
        _intensityMax,
        _speed;
    
    private Light2D _mainLight;

    private void Awake()
        => _mainLight = GetComponent<Light2D>();

    private void Update()
    {
        _mainLight.intensity = _intensityMin + Mathf.PerlinNoise1D(Time.time * _speed) * (_intensityMax - _intensityMin);
    }
}

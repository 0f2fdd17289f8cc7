/*
 * Single scene-wide store of weather visuals and growth tuning values. Awake publishes the
 * instance, and Start stops all rain. Callers switch rain effects with SetRainAmount, and
 * FadeSunlight blends the skybox exposure and the main light together. The scaling arrays and
 * factors are plain data read by the card and field code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class EnvironmentManager : MonoBehaviour
{
    // instance to be accessible from within the class
    private static EnvironmentManager _instance;
    // safety for instance to be accessible from outside this script
    public static EnvironmentManager Instance
    {
        get
        {
            // Access before Awake has run logs an error and still returns null.
            if (_instance == null)
            {
                Debug.LogError("EnvironmentManager is null!");
            }
            return _instance;
        }
    }

    private static readonly int Exposure = Shader.PropertyToID("_Exposure");
    
    [SerializeField] private ParticleSystem _showersParticleSystem;
    [SerializeField] private ParticleSystem _rainParticleSystem;
    [SerializeField] private ParticleSystem _heavyRainParticleSystem;
    [SerializeField] private Light _globalLight;
    private float _sunlightLevel = 0.5f;
    private readonly float _fadeTiming = 0.5f;
    private float _currentExposure = 0.66f;

    // Start is called before the first frame update
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        SetRainAmount(0);
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetRainAmount(int amount)
    {
        // Each of 0 to 3 leaves at most one rain system playing, from none up to heavy rain; any
        // other value changes nothing.
        switch (amount)
        {
            case 0:
                _showersParticleSystem.Stop();
                _rainParticleSystem.Stop();
                _heavyRainParticleSystem.Stop();
                break;
            case 1:
                _showersParticleSystem.Play();
                _rainParticleSystem.Stop();
                _heavyRainParticleSystem.Stop();
                break;
            case 2:
                _showersParticleSystem.Stop();
                _rainParticleSystem.Play();
                _heavyRainParticleSystem.Stop();
                break;
            case 3:
                _showersParticleSystem.Stop();
                _rainParticleSystem.Stop();
                _heavyRainParticleSystem.Play();
                break;
            default:
                break;
        }
    }

    public void FadeSunlight(float level)
    {
        // Each fade starts from the exposure reached so far, so a new call picks up where the last
        // change stopped.
        StartCoroutine(Fade(_currentExposure, level));
    }

    IEnumerator Fade(float startAlpha, float endAlpha)
    {
        var elapsedTime = 0f;
        while (elapsedTime < _fadeTiming)
        {
            elapsedTime += Time.deltaTime;
            
            // Clamp01 makes the last frame land exactly on the target: with frames of 0.2 s the
            // steps are 40%, 80% and 100% of the way.
            _currentExposure = Mathf.Lerp(startAlpha, endAlpha, Mathf.Clamp01(elapsedTime/_fadeTiming));
            RenderSettings.skybox.SetFloat(Exposure, _currentExposure);
            _globalLight.intensity = _currentExposure;
            yield return new WaitForEndOfFrame();
        }
    }

    // How many points of water the 'Neutral' card provides
    public float[] waterScalingFactors =
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1
    };

    // How many points of sun the 'Neutral' card provides
    public float[] sunScalingFactors =
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1
    };
    
    // How many points of soil the 'Neutral' card provides
    public float[] soilScalingFactors =
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1
    };

    /// <summary>
    /// Weights applied to a field's water, sun and fertility levels before they are summed into
    /// yield.
    /// </summary>
    public float waterElementFactor = 0.33f;
    public float sunElementFactor = 0.33f;
    public float soilElementFactor = 0.33f;

    /// <summary>
    /// Multiplies that weighted sum each time a field's levels are updated.
    /// </summary>
    public float defaultYield = 0.11f;
}

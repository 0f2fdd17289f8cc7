using UnityEngine;

public class Field : MonoBehaviour
{
    public CropSO cropType;
    public float waterLevel = 0.6f;
    public float sunLevel = 0.65f;
    public float fertilityLevel = 0.7f;
    [SerializeField] private float decayFactor = .7f;
    [SerializeField] private GameObject environmentObj;
    private float _plantHealth = 1f;
    
    private EnvironmentManager _env;
    private GrowingLogic _gl;

    private float _yield;
    private Transform _cropName;
    private Transform _sunInfo;
    private Transform _soilInfo;
    private Transform _waterInfo;
    private Transform _yieldInfo;
    private Transform _plantHealthInfo;
    
    // Start is called before the first frame update
    void Start()
    {
        _env = environmentObj.GetComponent<EnvironmentManager>();
        _gl = transform.GetComponent<GrowingLogic>();
        // Child 0 holds the labels in this order: crop name, sun, soil, water.
        _cropName = transform.GetChild(0).GetChild(0);
        _sunInfo = transform.GetChild(0).GetChild(1);
        _soilInfo = transform.GetChild(0).GetChild(2);
        _waterInfo = transform.GetChild(0).GetChild(3);
        
        UpdateUI();
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void UpdateLevels(float waterUpdate, float sunUpdate, float fertilityUpdate)
    {
        // Scales each level by the card fraction and subtracts consumption. Water 0.6, update 0.2
        // and consumption 5 give 0.6 + 0.12 - 0.05 = 0.67.
        waterLevel += waterUpdate * waterLevel - (cropType.waterConsumption * 0.01f); // Subtract water level based on cropType
        sunLevel += sunUpdate * sunLevel - (cropType.sunConsumption * 0.01f); // Subtract sun level based on cropType
        fertilityLevel += fertilityUpdate * fertilityLevel - (cropType.soilConsumption * 0.01f); // Subtract fertility level based on cropType

        var water = _env.waterElementFactor * waterLevel;
        var sun = _env.sunElementFactor * sunLevel;
        var soil = _env.soilElementFactor * fertilityLevel;

        // Handling debuffs and decay in case the Fields don't have enough elements
        if (water < 0)
        {
            water = 0;
            _plantHealth *= decayFactor;
        }

        if (sun < 0)
        {
            sun = 0;
            _plantHealth *= decayFactor;
        }

        if (soil < 0)
        {
            soil = 0;
            _plantHealth *= decayFactor;
        }

        _yield += _env.defaultYield * (water + sun + soil);
        // The growth stage is the turns since startPeriod, out of the crop's full span.
        _gl.grow(GameManager.Instance.curTurnNum-cropType.startPeriod, cropType.endPeriod - cropType.startPeriod);
        UpdateUI();
    }

    // (planting/sowing a crop, triggered in the Farmer script)
    public float Plant(CropSO crop)
    {
        cropType = crop;
        _plantHealth = 1f;
        _yield = 0f;
        UpdateUI();
        _gl.spawnCrop(crop.name);
        _gl.grow(GameManager.Instance.curTurnNum-cropType.startPeriod, cropType.endPeriod - cropType.startPeriod);
        
        return cropType.price;
    }
    
    public void Water()
    {
        waterLevel += .1f;
    }

    public void Fertilize()
    {
        fertilityLevel += .1f;
        // Fertilizing trades 0.1 sun for 0.1 soil.
        sunLevel -= .1f;
    }

    // (harvesting a crop, triggered in the Farmer script)
    public float Harvest()
    {
        // Yield 0.5, price 10 and health 0.7 give 3.5.
        float value = _yield * cropType.price * _plantHealth;
        // With cropType null, FieldManagerScript skips this field until it is replanted.
        cropType = null;
        UpdateUI();
        _gl.harvestCrop();
        return value;
    }

    public void UpdateUI()
    {
        // A dirty yet simple way of updating the UI element for the Fields
        if (cropType == null)
        {
            _cropName.GetComponent<TMPro.TMP_Text>().text = "Empty Field"; // arbitrary name for empty fields
            _sunInfo.GetComponent<TMPro.TMP_Text>().text = "Sun info: --.--";
            _soilInfo.GetComponent<TMPro.TMP_Text>().text = "Soil info: --.--";
            _waterInfo.GetComponent<TMPro.TMP_Text>().text = "Water info: --.--";
        }
        else
        {
            _cropName.GetComponent<TMPro.TMP_Text>().text = cropType.cropName;
            _sunInfo.GetComponent<TMPro.TMP_Text>().text = "Sun info: " + sunLevel.ToString("0.00");
            _soilInfo.GetComponent<TMPro.TMP_Text>().text = "Soil info: " + fertilityLevel.ToString("0.00");
            _waterInfo.GetComponent<TMPro.TMP_Text>().text = "Water info: " + waterLevel.ToString("0.00");
        }
    }
}

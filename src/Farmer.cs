using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

// VERSION OF FARMER.CS WITH DECAY
public class Farmer : MonoBehaviour
{
    private static readonly int OnFarmerArrived = Animator.StringToHash("OnFarmerArrived");
    private static readonly int OnFarmerFinished = Animator.StringToHash("OnFarmerFinished");
    private static readonly int OnFarmerShouldPlay = Animator.StringToHash("OnFarmerShouldPlay");
    private static readonly int OnFarmerActionPerformed = Animator.StringToHash("OnFarmerActionPerformed");
    


    private GameManager gM;
    private double balance;
    private double profits;         // How much money the farmer is making this year
    private double expanses;
    private List<Field> _fields;

    private Dictionary<Field, CropSO> _cropsPerField;

    [SerializeField] private CropSO[] crops;
    
    private Animator _farmerAnimator;
    private TractorDriver _tractorDriver;
    private int _fieldsLeft;
    // One generator for every draw, so that draws made in the same clock tick still differ.
    private readonly Random _random = new Random();

    [SerializeField] private float fertilizerCost = .5f;
    [SerializeField] private float waterCost = .3f;
    
    // Start is called before the first frame update
    void Start()
    {
        gM = GameManager.Instance;
        // This list order is the order the farmer visits fields. FindObjectsOfType gives no
        // defined order.
        _fields = FindObjectsOfType<Field>().ToList();

        // Calculate total liklihood and relative liklihood
        var totalLikelihood = crops.Sum(c => c.likelihood);
        // Turns the weights into fractions summing to 1. For example, likelihoods 1, 1, 2 give
        // 0.25, 0.25, 0.5.
        var relativeLikelihood = crops.Select(c => c.likelihood / totalLikelihood).ToList();
        _cropsPerField = new Dictionary<Field, CropSO>();
        
        // Assign random crops to fields
        foreach (var field in _fields)
        {
            // Weighted draw against the cumulative sums. Against 0.25, 0.5, 1.0, a draw of 0.6
            // picks the third crop. If float rounding keeps the sum below the draw, the field gets
            // no entry.
            var randomDraw = _random.NextDouble();
            var cumulativeProbability = 0.0f;
            
            for (int i = 0; i < relativeLikelihood.Count(); i++)
            {
                cumulativeProbability += relativeLikelihood[i];
                if (cumulativeProbability > randomDraw)
                {
                    _cropsPerField.Add(field, crops[i]);
                    break;
                }
            }
        }
        
        // The balance is read only here, so later balance changes do not affect decay.
        balance = GameManager.Instance.CheckBalance();
        _farmerAnimator = GetComponent<Animator>();
        _tractorDriver = GetComponent<TractorDriver>();
        _fieldsLeft = _fields.Count;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Starts the field loop and the tractor animation together. The loop does not wait on the
    /// tractor.
    /// </summary>
    public void PlayFarmer() {
        StartCoroutine(FarmerTurnCoroutine());
        _tractorDriver.InitiateAnimation();
    }

    private IEnumerator FarmerTurnCoroutine()
    {
        int fieldsLeft = _fields.Count;
        while (fieldsLeft > 0)
        {
            int index = _fields.Count() - fieldsLeft;
            var currentField = _fields[index];
            Debug.Log("Farmer going to field");
            _farmerAnimator.SetTrigger(OnFarmerShouldPlay);
            yield return new WaitForSeconds(1);
            Debug.Log("Farmer working on field");
            _farmerAnimator.SetTrigger(OnFarmerArrived);
            yield return new WaitForSeconds(.5f);
            PerformActionOnField(currentField);
            _farmerAnimator.SetTrigger(OnFarmerActionPerformed);
            fieldsLeft--;
        }

        _farmerAnimator.ResetTrigger(OnFarmerShouldPlay);
        _farmerAnimator.SetTrigger(OnFarmerFinished);
        // Setting EndTurn releases the WaitUntil in CardDropZoneBehaviour.
        gM.currentPhase = GameManager.RoundPhases.EndTurn;
    }

    // Plant(Crop)/Water/Fertilizer/Harvest based on environment variables / other logic
    public void PerformActionOnField(Field f)
    {
        // Check crops to be planted, and plant them
        var cropToPlant = _cropsPerField.GetValueOrDefault(f);
        // Planting happens only on the startPeriod turn and harvesting only on the endPeriod turn.
        // Turns outside that range do nothing.
        if (cropToPlant.startPeriod == gM.curTurnNum)
        {
            // Plant corresponding crop at corresponding field, modify balance accordingly (cropSO)
            expanses = gM.TurnExpanses(f.Plant(cropToPlant));
        }
        // Check crops to be harvested, but first check if they were planted *this year*
        else if (cropToPlant.endPeriod == gM.curTurnNum)
        {
            // if this field has not yet been planted, don't harvest
            if (f.cropType != null)
            {
                // TurnProfits returns the year's running total, not the value of this harvest.
                profits = gM.TurnProfits(f.Harvest());
            }
        }
        else if (gM.curTurnNum > cropToPlant.endPeriod || gM.curTurnNum < cropToPlant.startPeriod)
        {
            return;
        }

        // Apply decaying randomness
        // Decay grows with balance. A balance of 100 gives ln(101)/5 ≈ 0.92, so extra care is
        // skipped about 92% of the time. At balance 0 decay is 0. At -1 or below the log is
        // -infinity or NaN, and the skip never happens.
        var expectedHarvest = balance + 1;
        
        var decay = Math.Log(expectedHarvest) / 5;

        // With the default levels, 0.6 * 0.65 / 0.7² ≈ 0.80, so fertilizing is chosen about 80% of
        // the time. Values of 1 or more always fertilize.
        float needFertilizer = (f.waterLevel * f.sunLevel) / (f.fertilityLevel * f.fertilityLevel);

        if (_random.NextDouble() < decay)
        {
            return;
        }

        if (_random.NextDouble() < needFertilizer)
        {
            f.Fertilize();
            // Care costs go into the yearly expenses, not straight into the balance.
            gM.TurnExpanses(fertilizerCost);
        }
        else
        {
            f.Water();
            gM.TurnExpanses(waterCost);
        }
    }
}

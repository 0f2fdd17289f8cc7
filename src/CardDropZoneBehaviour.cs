using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardDropZoneBehaviour : MonoBehaviour
{
    public int capacity = 3;

    [InspectorName("Array of Env Cards")]
    [SerializeField] private EnvCardSO[] envCards;
    [SerializeField] private float cardXoffset = 4f;
    [SerializeField] private float cardZoffset;

    private static readonly int OnRoundStart = Animator.StringToHash("OnRoundStart");
    private static readonly int OnEndTurn = Animator.StringToHash("OnEndTurn");
    private static readonly int OnCardPlayed = Animator.StringToHash("OnCardPlayed");
    private static readonly int NumCards = Animator.StringToHash("NumCards");
    private Animator _cardsAnimator;
    private Animator _farmerAnimator;

    private List<CardBehaviorScript> _cards;
    private EnvironmentManager _envMan;

    private int _currentCards;

    

    private GameManager gM;
    private Farmer farmer;
    
    
    // Start is called before the first frame update
    void Start()
    {
        _cardsAnimator = GetComponent<Animator>();
        farmer = GameObject.FindGameObjectWithTag("Farmer").GetComponent<Farmer>();
        
        _cards = new List<CardBehaviorScript>();
        _envMan = EnvironmentManager.Instance;
        gM = GameManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public Vector3 GetTargetPosition()
    {
        // Returns the position that the card should move to if the zone is not full
        return transform.GetChild(0).position + (cardXoffset * (transform.childCount-1) * Vector3.right);
    }

    public bool IsFull()
    {
        // Returns true if there is a card in every slot of the zone
        return (transform.childCount - 1 == capacity);
    }

    public void EvaluateRound()
    {
        // If we have a full queue, evaluate the round
        if (transform.childCount > capacity)
        {
            StartCoroutine(EvaluateRoundCoroutine());
        }
        
    }

    /// <summary>
    /// Plays the placed cards in child order, one turn each, and waits for the farmer to finish
    /// before moving to the next card.
    /// </summary>
    private IEnumerator EvaluateRoundCoroutine()
    {

        #region Board Setup

        // Go through each card
        // Adding it to the queue
        foreach (Transform t in transform)
        {
            CardBehaviorScript c = t.GetComponent<CardBehaviorScript>(); // Get the card to evaluate

            // If the card is not null (i.e. we are not the dropzone object)
            if (c != null) 
            { 
                _cards.Add(c); // Add the card to the queue
            }
        }
        int cardLeft = _cards.Count;
        _cardsAnimator.SetInteger(NumCards, cardLeft);
        #endregion
        
        
        // while there are still cards to play
        while (cardLeft > 0)
        {
            
            _cardsAnimator.SetTrigger(OnCardPlayed);
            gM.currentPhase = GameManager.RoundPhases.StartTurn;
            // select the card you are about to play
            int index = _cards.Count - cardLeft;
            Debug.Log("Playing card: " + index);
            CardBehaviorScript card = _cards[index];
            EnvCardSO cardSO = card.cardSO;
            
            // remove from remaining queue
            cardLeft--;

            // apply gameplay logic:
            // per the card, trigger weather bool in the env manager
            int curIndexNum = gM.curTurnNum-1;
            
            // An effect of 20 with scale 1 gives 0.2, which the field later applies as a fraction
            // of its current level.
            float totalSoil = cardSO.cardEffectSoil * 0.01f * _envMan.soilScalingFactors[curIndexNum];
            float totalSun = cardSO.cardEffectSun * 0.01f * _envMan.sunScalingFactors[curIndexNum];  
            float totalWater = cardSO.cardEffectWater * 0.01f * _envMan.waterScalingFactors[curIndexNum];

            // Matches the asset name, not cardName. Unknown names stop the rain and leave the
            // light unchanged.
            switch (cardSO.name)
            {
                case "HeatwaveCard":
                    _envMan.FadeSunlight(1f);
                    _envMan.SetRainAmount(0);
                    break;
                case "SunlightCard":
                    _envMan.FadeSunlight(0.8f);
                    _envMan.SetRainAmount(0);
                    break;
                case "PartiallyCloudyCard":
                    _envMan.FadeSunlight(0.66f);
                    _envMan.SetRainAmount(0);
                    break;
                case "CloudyCard":
                    _envMan.FadeSunlight(0.5f);
                    _envMan.SetRainAmount(0);
                    break;
                case "ShowersCard":
                    _envMan.FadeSunlight(0.4f);
                    _envMan.SetRainAmount(1);
                    break;
                case "RainCard":
                    _envMan.FadeSunlight(0.2f);
                    _envMan.SetRainAmount(2);
                    break;
                case "HeavyRainCard":
                    _envMan.FadeSunlight(0.05f);
                    _envMan.SetRainAmount(2);
                    break;
                case "StormCard":
                    _envMan.FadeSunlight(0);
                    _envMan.SetRainAmount(3);
                    break;
                default:
                    _envMan.SetRainAmount(0);
                    break;
            }

            // The sunlight fade takes 0.5 s, so it completes within this wait, before the fields
            // update.
            yield return new WaitForSeconds(1f);
            
            FieldManagerScript.Instance.UpdateFields(totalWater, totalSun, totalSoil);

            _cardsAnimator.SetTrigger(OnRoundStart);
            gM.currentPhase = GameManager.RoundPhases.FarmersTurn;
            farmer.PlayFarmer();
            // The farmer's coroutine sets EndTurn once every field is done. Until then this
            // coroutine stays suspended.
            yield return new WaitUntil(() => gM.currentPhase == GameManager.RoundPhases.EndTurn);

            _cardsAnimator.SetTrigger(OnEndTurn);
            
            card.cardStatus = CardBehaviorScript.Status.Discarded;
            
            Destroy(card.gameObject);
            
            // apply logic of no more cards, if end of score evaluation, call GM
            _cardsAnimator.SetInteger(NumCards, cardLeft);
            // end round
            _cardsAnimator.ResetTrigger(OnCardPlayed);
            // NextTurn sets Planing or EndYear, so after each card the phase leaves EndTurn.
            gM.NextTurn();
        }
        
        // Cleared so that the next round's cards start again at index 0.
        _cards.Clear();
    }
}

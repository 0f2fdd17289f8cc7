/*
 * Owns the turn clock, the shared round phase and the farmer's money. The phase field is the
 * handshake between scripts: cards can be dropped only in Planing, the drop zone sets StartTurn
 * and then FarmersTurn, and the farmer sets EndTurn. NextTurn then advances the counters and
 * either returns to Planing or starts the year review. Profits and expenses add up during the year
 * and reach the balance only when that review runs.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager _instance;
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("GameManager is NULL!");
            }
            return _instance;
        }
    }

    public enum RoundPhases
    {
        StartTurn,
        FarmersTurn,
        EndTurn,
        EndYear,
        Planing
    }
    

    /// <summary>
    /// Start sets Planing again, so a value set in the Inspector does not hold past the first
    /// frame.
    /// </summary>
    public RoundPhases currentPhase = RoundPhases.Planing;
    public int curYearNum = 1;
    public int curPhaseNum = 1; 
    public int curTurnNum = 1;

    [InspectorName("Slot for the text element in UI for year number changes")]
    [SerializeField] private TextMeshProUGUI yearText; 
    [InspectorName("Slot for the season slider for UI info propagations")]
    [SerializeField] private Slider seasonSlider;             
    [InspectorName("Slot for the text element in UI for the farmers balance")]
    [SerializeField] private TextMeshProUGUI balanceText;
    [InspectorName("Balance at the start of the game")] 
    [SerializeField] private double startBalance = 100.0;

    [SerializeField] private TextMeshProUGUI statusText;
    
    
    private double currentBalance; /* Balance of the farmer, which is separate from crop revenue;
    * Drops/increases dependant on card choice and cost */
    private double yearlyProfits;   // How much money the farmer is making this crop *season*
    private double yearlyExpanses;
    
    
    // Start is called before the first frame update
    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        currentPhase = RoundPhases.Planing;
        currentBalance = startBalance;
        ResetExpProf();
        
        seasonSlider.value = 1f;
        UpdateUI();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateStatus();
    }

    /// <summary>
    /// Three turns make a phase and three phases make a year: going from turn 3 to 4 makes phase 2,
    /// and going from turn 9 to 10 makes phase 4, which starts the year review instead of planning.
    /// </summary>
    public void NextTurn()
    {
        curTurnNum ++;

        if (curTurnNum % 3 == 1)
        {
            curPhaseNum ++;
        }

        if (curPhaseNum > 3)
        {
            currentPhase = RoundPhases.EndYear;
            StartCoroutine(EvaluateYear());
        }
        else
        {
            currentPhase = RoundPhases.Planing;
            UpdateUI(); 
        }
    }

    // Call at the end of each year, to evaluate if game should end
    private System.Collections.IEnumerator EvaluateYear()
    { 
        // During the review the balance label shows the year's profits and expenses, formatted as
        // currency for the current culture.
        balanceText.text = "(+" + yearlyProfits.ToString("C") + "; -" +
            yearlyExpanses.ToString("C") + ")";
        
        
        // Polls each frame and goes on only while the space key is held down.
        yield return new WaitUntil(() => Input.GetKey(KeyCode.Space));
        
        
        // Expenses come off before profits go on; both totals are then zeroed so the next year
        // starts from nothing.
        currentBalance = WithdrawBalance(yearlyExpanses);
        currentBalance = AddBalance(yearlyProfits);
        
        ResetExpProf();
        
        curYearNum++;
        curPhaseNum = 1;
        curTurnNum = 1;
        UpdateUI();
        
        
        
        // Planning reopens only after the new hand is dealt.
        HandManager.Instance.RedealHand();
        currentPhase = RoundPhases.Planing;
    }

    /// <summary>
    /// Runs every frame so the status label follows phase changes made by other scripts.
    /// </summary>
    public void UpdateStatus()
    {
        var status = "";


        switch (currentPhase)
        {
            case RoundPhases.StartTurn:
                status = "Applying Weather";
                break;
            case RoundPhases.FarmersTurn:
                status = "Farmer Working";
                break;
            case RoundPhases.EndTurn:
                status = "Wait";
                break;
            case RoundPhases.EndYear:
                status = "Reviewing Year " + curYearNum;
                break;
            case RoundPhases.Planing:
                status = "Plan the Weather";
                break;
        }

        statusText.text = status + "...";
    }
    public void UpdateUI()
    {
        yearText.text = "Year " + curYearNum;
        // The slider shows the phase within the year, from 1 to 3.
        seasonSlider.value=curPhaseNum;
        balanceText.text = currentBalance.ToString("C");
    }

    /// <summary>
    /// Returns the running total for the year, not the amount just added.
    /// </summary>
    public double TurnProfits(double profit)
    {
        yearlyProfits += profit;
        return yearlyProfits;
    }

    /// <summary>
    /// Like TurnProfits, returns the year's running total of expenses.
    /// </summary>
    public double TurnExpanses(double expanse)
    {
        yearlyExpanses += expanse;
        return yearlyExpanses;
    }

    private void ResetExpProf()
    {
        yearlyExpanses = 0; yearlyProfits = 0;
    }
    
    public double AddBalance(double moneyToAdd)
    {
        currentBalance += moneyToAdd;
        return currentBalance;
    }

    public double CheckBalance()
    {
        return currentBalance;
    }
    
    public double WithdrawBalance(double moneyToWithdraw)
    {
        currentBalance -= moneyToWithdraw; 
        return currentBalance;
    }

    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene(0);
    }

}

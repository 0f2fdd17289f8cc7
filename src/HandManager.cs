using UnityEngine;
using Random = System.Random;

public class HandManager : MonoBehaviour
{
    private static HandManager _instance;
    public static HandManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("HandManager is null!");
            }
            return _instance;
        }
    }

    [SerializeField] private GameObject cardPrefab;
    [SerializeField] private EnvCardSO[] deck;
    // A year is three rounds of three cards, and the hand is dealt only at its start.
    [SerializeField] private int handSize = 9;
    [SerializeField] private float cardSpacing = 2.5f;

    private readonly Random _random = new Random();

    // Start is called before the first frame update
    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        DealHand();
    }

    public void RedealHand()
    {
        // Cards still in the hand are children of this object. Played cards have left it.
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }
        DealHand();
    }

    private void DealHand()
    {
        for (int i = 0; i < handSize; i++)
        {
            Vector3 slotPos = transform.position + (cardSpacing * i * Vector3.right);
            CardBehaviorScript card = Instantiate(cardPrefab, transform).GetComponent<CardBehaviorScript>();
            card.transform.position = slotPos;
            card.cardSO = deck[_random.Next(deck.Length)];
            card.LoadCard();
            card.SetHandCardSlot(slotPos);
        }
    }
}

/*
 * Shows one weather card from its EnvCardSO and puts it back or plays it when released. LoadCard
 * fills the texts, picture and three rank icons, picking each icon by the rank of an effect value.
 * When a drag ends, DropCard plays the card only in the planning phase and only onto a drop zone
 * with a free slot. Any other release returns the card to the hand slot recorded at Start or by
 * SetHandCardSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CardBehaviorScript : MonoBehaviour
{
    public TextMeshProUGUI cardNameText, cardDesText;
    [SerializeField] private Image cardImage;
    [SerializeField] private Image cardSunRank, cardSoilRank, cardWaterRank;
    /// <summary>
    /// Indexed by the integer value of Ranks, so it needs at least seven sprites, with DownThree
    /// first.
    /// </summary>
    [SerializeField] private Sprite[] rankSprites;
    [SerializeField] int rankThreshold = 5;

    public EnvCardSO cardSO;
    public Status cardStatus;

    private Vector3 handSlotPos; 

    // Start is called before the first frame update
    void Start()
    {
        // The card's starting position becomes its hand slot, where a failed drop sends it back.
        SetHandCardSlot(transform.position);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private enum Ranks
    {
        DownThree,
        DownTwo,
        DownOne,
        Neutral,
        UpOne,
        UpTwo,
        UpThree
    }

    /// <summary>
    /// Buckets a stat by sign and size against rankThreshold and returns the Ranks value as an
    /// index into rankSprites. With rankThreshold 5: 0 gives Neutral (3), 3 gives UpOne (4), 5 and
    /// 10 give UpTwo (5), 10.5 gives UpThree (6), and -5 gives DownTwo (1).
    /// </summary>
    private int LoadRank(float statToRank)
    {
        Ranks outRank = Ranks.DownThree;

        if (statToRank == 0)
        {
            outRank = Ranks.Neutral;
        }

        else if (statToRank < 0)
        {
            if (statToRank > -rankThreshold)
            {
                outRank = Ranks.DownOne;
            }
            else if (statToRank < (-2 * rankThreshold))
            {
                outRank = Ranks.DownThree;
            }
            else
            {
                outRank = Ranks.DownTwo;
            }
        }
        else if (statToRank > 0)
        {
            if (statToRank < rankThreshold)
            {
                outRank = Ranks.UpOne;
            }
            else if (statToRank > (2 * rankThreshold))
            {
                outRank = Ranks.UpThree;
            }
            else
            {
                outRank = Ranks.UpTwo;
            }
        }

        return (int)outRank;
    }

    public enum Status{
        InHand,
        Selected,
        Played,
        Discarded
    }

    public void LoadCard()
    {
        cardNameText.text = cardSO.cardName;
        cardDesText.text = cardSO.cardDes;
        cardImage.sprite = cardSO.cardSprite;

        cardSunRank.sprite = rankSprites[LoadRank(cardSO.cardEffectSun)];
        cardSoilRank.sprite = rankSprites[LoadRank(cardSO.cardEffectSoil)];
        cardWaterRank.sprite = rankSprites[LoadRank(cardSO.cardEffectWater)];
    }

    public void DropCard()
    {
        // If in planning stage
        if (GameManager.Instance.currentPhase == GameManager.RoundPhases.Planing)
        {
            // Cast a ray
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // The hit test starts at the card and runs 100 units along world forward, so the card
            // has to be over the zone when released.
            if (Physics.Raycast(transform.position, Vector3.forward, out hit, 100.0f))
            {
                if (hit.collider.tag == "CardDropZone")
                {
                    CardDropZoneBehaviour cardDropZone = hit.transform.GetComponent<CardDropZoneBehaviour>();

                    // If the queue is full, reset parent card position
                    if (cardDropZone.IsFull())
                    {
                        transform.position = handSlotPos;
                    }
                    // Else, proceed to play the card
                    else
                    {
                        cardStatus = Status.Played;
                        transform.position = cardDropZone.GetTargetPosition();
                        // Parenting the card to the zone keeps its world position and adds it to
                        // the zone's children, which IsFull and GetTargetPosition count when
                        // placing the next card.
                        transform.SetParent(hit.transform, true);
                    }

                    return;
                }
            }

            // If you get here, we have a failure, default back to the hand position
        }

        transform.position = handSlotPos;
    }

    public void SetHandCardSlot(Vector3 newPos)
    {
        handSlotPos = newPos;
    }
}

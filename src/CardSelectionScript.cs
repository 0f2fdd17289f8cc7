/*
 * Lets the player drag a card by its collider and hands the release to the card's DropCard.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CardSelectionScript : MonoBehaviour
{
    [SerializeField] private GameObject parent;

    Vector3 mouseOffset;

    private CardBehaviorScript cardBehaviorScript;
    

    // Start is called before the first frame update
    void Start()
    {
        cardBehaviorScript = parent.transform.GetComponent<CardBehaviorScript>();
    }

    Vector3 GetScreenPos()
    {
        return Camera.main.WorldToScreenPoint(parent.transform.position);
    }

    private void OnMouseDown()
    {
        // The card's screen depth lands in the offset's z with its sign flipped, so subtracting
        // the offset while dragging restores that depth and keeps the grab point under the cursor.
        mouseOffset = Input.mousePosition - GetScreenPos();
    }

    // While mouse dragging the card over
    private void OnMouseDrag()
    {
        Transform cardTransform = parent.transform;
        cardTransform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition - mouseOffset) - Vector3.forward;
    }

    private void OnMouseUp()
    {
        cardBehaviorScript.DropCard();
    }
}

using System.Collections.Generic;
using UnityEngine;

// Shows the crop planted on a field and grows it over the crop's span of turns
public class GrowingLogic : MonoBehaviour
{
    // One model per crop, each named after its CropSO asset
    [SerializeField] private List<GameObject> cropModels;

    private GameObject _crop;

    public void spawnCrop(string cropName)
    {
        _crop = Instantiate(cropModels.Find(m => m.name == cropName), transform);
    }

    public void grow(int turnsGrown, int turnsInSpan)
    {
        // Nothing shows at planting, and the model is full size on the crop's end turn.
        _crop.transform.localScale = Vector3.one * ((float)turnsGrown / turnsInSpan);
    }

    public void harvestCrop()
    {
        Destroy(_crop);
    }
}

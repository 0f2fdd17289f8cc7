using UnityEngine;

/// <summary>
/// Crop definition. Turn numbers in startPeriod and endPeriod are compared against
/// GameManager.curTurnNum, and likelihood weights the random crop drawn for each field.
/// </summary>
[CreateAssetMenu(fileName = "DefaultCrop", menuName = "ScriptableObject/CropSO")]
public class CropSO : ScriptableObject {
    public string cropName; // Name of the Crop
    public int startPeriod; // Season to start planting
    public int endPeriod; // Season to finish planting
    public float waterConsumption; // How much water is consumed every turn
    public float soilConsumption; // How much Soil is consumed every turn
    public float sunConsumption; // How much Sun is consumed every turn
    public float price; // Price of Crop
    public float likelihood; // Likehood

}

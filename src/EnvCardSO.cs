/*
 * Weather card asset holding a name, description, sprite, and water, sun and soil effects.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnvCard", menuName = "ScriptableObject/EnvCardSO")]
public class EnvCardSO : ScriptableObject
{
    public string cardName;
    public string cardDes;

    public Sprite cardSprite;

    public float cardEffectWater;
    public float cardEffectSun;
    public float cardEffectSoil;
}

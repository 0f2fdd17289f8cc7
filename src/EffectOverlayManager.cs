using System.CodeDom.Compiler;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class EffectOverlayManager : MonoBehaviour
{
    [System.Serializable]
    public struct Overlay
    {
        public string weatherName;
        public Sprite weatherImage;
    }

    public List<Overlay> overlays;
    public int overlayCount;

    private Transform imgComponent;
    // Start is called before the first frame update
    void Start()
    {
        // Start keeps any list set in the Inspector, and makes an empty one only when none is set.
        overlays ??= new List<Overlay>();
        // The Image is expected on the first grandchild.
        imgComponent = transform.GetChild(0).GetChild(0);
    }

    void updateImage(string inputName)
    {
        // An unknown name leaves the current sprite unchanged. The lookup returns the first
        // overlay whose name matches.
        if (getSpriteForName(inputName) != null)
        {
            imgComponent.GetComponent<UnityEngine.UI.Image>().sprite = getSpriteForName(inputName);
        }
    }

    Sprite getSpriteForName(string name)
    {
        foreach (var overlay in overlays)
        {
            if (overlay.weatherName == name)
            {
                return overlay.weatherImage;
            }
        }
        return null;
    }
}

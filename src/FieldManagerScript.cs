using UnityEngine;

public class FieldManagerScript : MonoBehaviour
{
    private static FieldManagerScript _instance;
    public static FieldManagerScript Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("FieldManager is null!");
            }
            return _instance;
        }
    }
    
    // Start is called before the first frame update
    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdateFields(float waterUpdate, float sunUpdate, float fertilityUpdate)
    {
        // Iterate through field list
        foreach (Transform t in transform)
        {
            var f = t.GetComponent<Field>();
            // trigger the update method for each *planted* field
            if (f != null)
            {
                if (f.cropType != null)
                {
                    f.UpdateLevels(waterUpdate, sunUpdate, fertilityUpdate);
                }
            }
        }
    }
}

using UnityEngine;

public class HaemalStrand : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the object facing the main camera each frame.
        this.transform.LookAt(Camera.main.transform);
    }
}

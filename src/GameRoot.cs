using UnityEngine;

/// <summary>
/// Has no behaviour of its own; Start runs nothing.
/// </summary>
public class GameRoot : MonoBehaviour {
	// Use this for initialization
	void Start () {
      
    }
	
}

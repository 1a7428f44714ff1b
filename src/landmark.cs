using UnityEngine;

/// <summary>
/// Holds two references only; it has no behaviour of its own.
/// </summary>
public class landmark : MonoBehaviour {
	public Transform playa;
	public Transform df;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

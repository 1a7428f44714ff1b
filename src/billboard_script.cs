/*
 * Each frame, moves this object to the playa Transform's position, if one is assigned.
 */
using UnityEngine;

public class billboard_script : MonoBehaviour
{
public Transform playa;
	void Update ()
	{
		if (playa) transform.position = playa.transform.position;
	}
}

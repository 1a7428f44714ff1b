/*
 * Loads the Menu scene when the Jer button is pressed, or once myTimer (5 seconds by default) has
 * counted down to zero.
 */
using System;

[Serializable]
public class TimeThenNextRoom : UnityEngine.MonoBehaviour
{
	public float myTimer;
	
	public TimeThenNextRoom()
	{
		myTimer = 5f;
	}
	
	public virtual void Update()
	{
		if (UnityEngine.Input.GetButtonDown("Jer")) UnityEngine.Application.LoadLevel("Menu");
		if (!(myTimer <= 0)) myTimer -= UnityEngine.Time.deltaTime;
		if (!(myTimer > 0))
		{
			UnityEngine.Application.LoadLevel("Menu");
		}
	}
	
	public virtual void Main()
	{
	}
}

/*
 * Destroys this object and sets simple_movement_script.spear back to true, either after 26 seconds
 * or once the player is within a horizontal squared distance of 10, about 3.16 units.
 */
using System;

[Serializable]
public class fake_spear_script : UnityEngine.MonoBehaviour
{
	private float alive_timer;
	
	public fake_spear_script() {}
	
	public virtual void Start()
	{
		alive_timer = 0;
	}
	
	public virtual void Update()
	{
		alive_timer += UnityEngine.Time.deltaTime;
		if (!(alive_timer <= 26))
		{
			UnityEngine.Object.Destroy(gameObject);
			simple_movement_script.spear = true;
		}
		UnityEngine.GameObject player = UnityEngine.GameObject.FindGameObjectWithTag("Player");
		// With no player present, only the timer applies.
		if (player == null) return;
		UnityEngine.Vector3 diff = player.transform.position - transform.position;
		diff.y = 0;
		float distance = diff.sqrMagnitude;
		if (!(distance >= 10))
		{
			UnityEngine.Object.Destroy(gameObject);
			simple_movement_script.spear = true;
		}
	}
	
	public virtual void Main()
	{
	}
}

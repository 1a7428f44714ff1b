/*
 * Destroys its game object time seconds after Start; time is 0.5 unless changed in the Inspector.
 */
using System;

[Serializable]
public class die_timer_script : UnityEngine.MonoBehaviour
{
	public float time;
	
	public die_timer_script()
	{
		time = 0.5f;
	}
	
	public virtual void Start()
	{
		UnityEngine.Object.Destroy(gameObject, time);
	}
	
	public virtual void Main()
	{
	}
}

/*
 * Each frame, places this object 6.4 units along world +z from playa; playa must be assigned.
 */
using System;

[Serializable]
public class north_pointer_script : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform playa;
	
	public north_pointer_script() {}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		transform.position = playa.gameObject.transform.position + new UnityEngine.Vector3(0, 0, 6.4f);
	}
	
	public virtual void Main()
	{
	}
}

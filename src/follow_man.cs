/*
 * Each frame, keeps this object 25 units above target; it stays still while target is unset.
 */
using System;

[Serializable]
public class follow_man : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform target;
	
	public follow_man() {}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		if (target) transform.position = target.position + new UnityEngine.Vector3(0, 25, 0);
	}
	
	public virtual void Main()
	{
	}
}

/*
 * Each frame, shows this object's renderer only while backpack.on is true.
 */
using System;

[Serializable]
public class coat_on_off_script : UnityEngine.MonoBehaviour
{
	public coat_on_off_script() {}
	
	public virtual void Update()
	{
		if (backpack.on == true) renderer.enabled = true;
		else renderer.enabled = false;
	}
	
	public virtual void Main()
	{
	}
}

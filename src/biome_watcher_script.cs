/*
 * A component with no behaviour: it has only a constructor and an empty Main.
 */
using System;

[Serializable]
public class biome_watcher_script : UnityEngine.MonoBehaviour
{
	public biome_watcher_script() {}
	
	public virtual void Main()
	{
	}
}

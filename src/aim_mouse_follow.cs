/*
 * Each frame it projects the mouse onto a horizontal plane and moves this object to the point
 * range units (simple_movement_script.range) from the player in that direction. It then checks
 * that point against what a downward ray hits and stores the result in the static aim_point.
 * Nothing happens while no object is tagged Player.
 */
using System;

[Serializable]
public class aim_mouse_follow : UnityEngine.MonoBehaviour
{
	[NonSerialized()]
	public static UnityEngine.Vector3 aim_point;
	[NonSerialized()]
	public static UnityEngine.Vector3 heading;
	private UnityEngine.GameObject aimer;
	private UnityEngine.GameObject player;
	
	public aim_mouse_follow() {}
	
	public virtual void Start()
	{
		aimer = transform.Find("Aimer").gameObject;
		player = UnityEngine.GameObject.FindGameObjectWithTag("Player");
	}
	
	public virtual void Update()
	{
		player = UnityEngine.GameObject.FindGameObjectWithTag("Player");
		if (player == null) return;
		aim_point = transform.position;
		float range = simple_movement_script.range;
		UnityEngine.RaycastHit hit = default(UnityEngine.RaycastHit);
		UnityEngine.Vector3 player_position = player.transform.position;
		player_position.y = 0;
		UnityEngine.Plane playerPlane = new UnityEngine.Plane(UnityEngine.Vector3.up, transform.position);
		UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
		float hitdist = 0;
		// If the ray runs parallel to the plane, the cursor point is skipped and the last position
		// is kept.
		if (playerPlane.Raycast(ray, out hitdist)) transform.position = ray.GetPoint(hitdist);
		UnityEngine.Debug.Log(transform.position);
		float distance;
		UnityEngine.Vector3 heading;
		UnityEngine.Vector3 flat_position = transform.position;
		flat_position.y = 0;
		transform.position = flat_position;
		distance = UnityEngine.Vector3.Distance(player.transform.position, transform.position);
		heading = transform.position - player_position;
		heading.Normalize();
		heading = heading * range;
		// The object is placed exactly range units from the flattened player position and 500
		// units up, so the downward ray starts above the ground.
		transform.position = player_position + heading + new UnityEngine.Vector3(0, 500, 0);
		// A hit closer to the player than the flattened cursor point becomes the aim. Any other
		// hit sends the aim back to the cursor point, with y set to zero.
		if (UnityEngine.Physics.Raycast(transform.position, new UnityEngine.Vector3(0, -1, 0), out hit, 1000)) if (!(distance <= UnityEngine.Vector3.Distance(player.transform.position, hit.point))) transform.position = hit.point;
		else
		{
			transform.position = ray.GetPoint(hitdist);
			UnityEngine.Vector3 ground_position = transform.position;
			ground_position.y = 0;
			transform.position = ground_position;
		}
		aim_point = transform.position;
	}
	
	public virtual void Main()
	{
	}
}

/*
 * Drives a wolf enemy as a per-frame state machine keyed on the integer state: 0 idle, 1 wander, 2
 * stalk toward a cloak-tagged object, 3 charge the player, 4 alert, 5 move toward another wolf, 6
 * dead. Update measures squared distances to the Player, the cloak and other wolf-tagged objects,
 * then runs the state blocks in the fixed order 0/1, 4, 2, 3, 5, 6. A state set by one block is
 * acted on in the same frame only when its block comes later in that order. Steering reads the
 * target yaw with LookAt and turns toward it by a capped angle through cycle and angle_rotate. A
 * spear hit or touching the player is handled in OnCollisionEnter, and touching the player reloads
 * a scene through die after ten seconds.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class wolf_ai_script : MonoBehaviour
{
	public int state = 0;

	/// <summary>
	/// Seconds left before idle and wander swap; each swap resets it to a random 10 to 20 seconds.
	/// </summary>
	private float idle_walk_timer = 10f;

	/// <summary>
	/// Charge speed multiplier, kept within 0.8 to 2.2 while charging.
	/// </summary>
	private float ram_speed = 1f;

	public float sight_range = 200f;

	public float attack_range = 150f;

	/// <summary>
	/// Holds the squared distance to the player each frame, and sight_range and attack_range are
	/// compared against it directly.
	/// </summary>
	public float distance_to_man = 6f;

	/// <summary>
	/// Compared against squared distances, so a wolf counts as nearby within about 12.2 units.
	/// </summary>
	public int pack_radius = 150;

	public Transform skin;

	public Transform spear_parent;

	public GameObject rag_prefab;

	public virtual void Start()
	{
		animation.CrossFade("idle_fox");
	}

	public virtual void Update()
	{
		GameObject threat = FindClosestThreat();
		if (threat == null) return;
		Vector3 toThreat = threat.transform.position - transform.position;
		distance_to_man = toThreat.sqrMagnitude;
		// Beyond a squared distance of 2000 (about 44.7 units) the wolf does nothing, not even the
		// dead-state cleanup.
		if (!(distance_to_man >= 2000f))
		{
			// The count scales the alert distance: with 2 wolves nearby the player triggers alert
			// at a squared distance of 300 or less, and with 0 only at distance 0.
			int wolfCount = FindWolvesNearby();
			GameObject cloak = GameObject.FindWithTag("cloak");
			float cloakDistance;
			if (cloak != null)
			{
				Vector3 toCloak = cloak.transform.position - transform.position;
				cloakDistance = toCloak.sqrMagnitude;
			}
			else
			{
				// Infinity keeps the cloak test below from ever passing when no cloak exists.
				cloakDistance = float.PositiveInfinity;
			}
			if (state == 0 || state == 1)
			{
				idle_walk_timer -= Time.deltaTime;
				if (!(idle_walk_timer > 0f))
				{
					idle_walk_timer = 10f + UnityEngine.Random.Range(0f, 10f);
					if (state == 0)
					{
						state = 1;
					}
					else if (state == 1)
					{
						state = 0;
					}
				}
				// If the player is not close enough to alarm the pack, the wolf moves toward
				// another wolf when the nearest one's squared distance lies above 121.5 and at
				// most 150.
				if (!(distance_to_man > attack_range * wolfCount))
				{
					state = 4;
				}
				else if (!(distanceToWolf() <= attack_range * 0.81f) && !(distanceToWolf() > attack_range))
				{
					state = 5;
				}
				// Checked last, so a cloak within squared distance 300 forces stalking even over
				// an alert chosen just above.
				if (!(cloakDistance > sight_range * 1.5f))
				{
					state = 2;
				}
				if (state == 0)
				{
					animation.CrossFade("idle_fox");
				}
				else if (state == 1)
				{
					animation.CrossFade("walk_fox");
					// Wander turns the heading by a random amount of up to 40 degrees per second
					// and walks forward at 0.85 units per second.
					transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + UnityEngine.Random.Range(-Time.deltaTime * 40f, Time.deltaTime * 40f), 0f);
					transform.Translate(Vector3.forward * 0.85f * Time.deltaTime);
				}
			}
			if (state == 4)
			{
				animation.CrossFade("alert_fox");
				if (!(distance_to_man >= attack_range * wolfCount))
				{
					state = 3;
				}
				else if (!(distance_to_man < sight_range))
				{
					state = 0;
				}
			}
			if (state == 2)
			{
				animation.CrossFade("stalk_fox");
				// Without a cloak object the wolf stays in state 2 and does nothing until one
				// exists again.
				if (cloak != null)
				{
					Quaternion savedRotation = transform.rotation;
					transform.LookAt(cloak.transform.position);
					float targetYaw = transform.rotation.eulerAngles.y;
					transform.rotation = savedRotation;
					float currentYaw = transform.rotation.eulerAngles.y;
					transform.rotation = Quaternion.Euler(0f, RuntimeServices.UnboxSingle(angle_rotate(currentYaw, targetYaw, 90f * Time.deltaTime)), 0f);
					transform.Translate(Vector3.forward * Time.deltaTime * 5f);
					if (!(distance_to_man >= attack_range * wolfCount))
					{
						state = 3;
					}
				}
			}
			if (state == 3)
			{
				// The attack animation needs both a squared distance under 50 and a charge already
				// faster than 1.5.
				if (!(distance_to_man >= 50f) && !(ram_speed <= 1.5f))
				{
					animation.CrossFade("attack_fox");
				}
				else
				{
					animation.CrossFade("run_fox");
				}
				Quaternion savedRotation = transform.rotation;
				transform.LookAt(threat.transform.position);
				float targetYaw = transform.rotation.eulerAngles.y;
				transform.rotation = savedRotation;
				float currentYaw = transform.rotation.eulerAngles.y;
				// Signed heading error to the player, wrapped to [-180, 180): current yaw 350 and
				// target 10 give 10 minus -10, so 20, which is under 45 and speeds the charge up.
				if (Mathf.Abs(RuntimeServices.UnboxSingle(cycle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", cycle(angle_rotate(currentYaw, targetYaw, 180), -180, 180), cycle(currentYaw, -180, 180)), -180, 180))) < 45)
				{
					ram_speed += 0.01f;
				}
				else
				{
					ram_speed -= 0.01f;
				}
				if (!(ram_speed >= 0.8f))
				{
					ram_speed = 0.8f;
				}
				else if (!(ram_speed <= 2.2f))
				{
					ram_speed = 2.2f;
				}
				// A faster charge turns more slowly: ram_speed 1 turns at 90 degrees per second,
				// 1.5 turns at 45, and from 2 up it does not turn.
				transform.rotation = Quaternion.Euler(0f, RuntimeServices.UnboxSingle(angle_rotate(currentYaw, targetYaw, 90f * (2f - Mathf.Min(ram_speed, 2f)) * Time.deltaTime)), 0f);
				transform.Translate(Vector3.forward * Time.deltaTime * 4f * ram_speed);
				if (!(distance_to_man < sight_range))
				{
					state = 0;
				}
			}
			if (state == 5)
			{
				animation.CrossFade("stalk_fox");
				Quaternion savedRotation = transform.rotation;
				// Squared distances to the nearest other wolf are compared with sight_range and
				// attack_range here as well.
				transform.LookAt(nearestWolf().transform.position);
				float targetYaw = transform.rotation.eulerAngles.y;
				transform.rotation = savedRotation;
				float currentYaw = transform.rotation.eulerAngles.y;
				transform.rotation = Quaternion.Euler(0f, RuntimeServices.UnboxSingle(angle_rotate(currentYaw, targetYaw, 90f * Time.deltaTime)), 0f);
				transform.Translate(Vector3.forward * Time.deltaTime * 2f);
				// These checks run in order, so a drop back to 0 on wolf distance overrides a
				// switch to alert made just before.
				if (!(distance_to_man > attack_range * wolfCount))
				{
					state = 4;
				}
				if (!(distanceToWolf() < sight_range))
				{
					state = 0;
				}
				if (!(distanceToWolf() > 0.8f * attack_range))
				{
					state = 0;
				}
			}
			// Runs every frame while dead and the player is within range, turning the wolf into a
			// trigger without physics.
			if (state == 6)
			{
				gameObject.collider.isTrigger = true;
				UnityEngine.Object.Destroy(rigidbody);
			}
		}
	}

	public virtual System.Collections.IEnumerator OnCollisionEnter(Collision other)
	{

		// Returning IEnumerator makes Unity run this as a coroutine; the state test keeps a dead
		// wolf from being killed again or killing the player.
		if (other.gameObject.tag == "spear" && this.state != 6)
        {
            this.state = 6;
            Instantiate(this.skin, base.transform.position + new Vector3(0f, 5f, 0f), Quaternion.identity);
            Instantiate(this.spear_parent, other.gameObject.transform.position, other.gameObject.transform.rotation);
            Destroy(other.gameObject);
            animation.CrossFade("die_fox");
        }
        if (other.gameObject.tag == "Player" && this.state != 6)
        {
            Instantiate(this.rag_prefab, other.gameObject.transform.position, other.gameObject.transform.rotation);
            // Removes the first Player-tagged object found, then waits ten seconds before
            // reloading through die.
            Destroy(GameObject.FindGameObjectWithTag("Player"));
            yield return new WaitForSeconds(10f);
            this.die();
        }

	}
	
	public virtual void die()
	{
		// Sets the load flag, then picks the scene from the stored room value 0 to 3; any other
		// value loads nothing.
		PlayerPrefs.SetInt("load", 1);
		if (PlayerPrefs.GetInt("room") == 0)
		{
			Application.LoadLevel("Town");
		}
		else if (PlayerPrefs.GetInt("room") == 1)
		{
			Application.LoadLevel("test_scene");
		}
		else if (PlayerPrefs.GetInt("room") == 2)
		{
			Application.LoadLevel("bear_fight");
		}
		else if (PlayerPrefs.GetInt("room") == 3)
		{
			Application.LoadLevel("wooly_fight");
		}
	}
	
	public virtual GameObject FindClosestThreat()
	{
		return GameObject.FindGameObjectWithTag("Player");
	}

	/// <summary>
	/// Returns the smallest squared distance to a wolf-tagged object other than this one, or
	/// infinity when there is none.
	/// </summary>
	public virtual float distanceToWolf()
	{
		float nearestDistance = float.PositiveInfinity;
		Vector3 offset;
		float sqrDistance;
		GameObject[] wolves = GameObject.FindGameObjectsWithTag("wolf");
		int i = 0;
		int length = wolves.Length;
		while (i < length)
		{
			offset = wolves[i].transform.position - transform.position;
			sqrDistance = offset.sqrMagnitude;
			if (sqrDistance < nearestDistance && wolves[i] != gameObject)
			{
				nearestDistance = sqrDistance;
			}
			i++;
		}
		return nearestDistance;
	}

	/// <summary>
	/// Same search as distanceToWolf but returns the object itself, or null when no other wolf
	/// exists.
	/// </summary>
	public virtual GameObject nearestWolf()
	{
		float nearestDistance = float.PositiveInfinity;
		Vector3 offset;
		float sqrDistance;
		GameObject[] wolves = GameObject.FindGameObjectsWithTag("wolf");
		GameObject result = null;
		int i = 0;
		int length = wolves.Length;
		while (i < length)
		{
			offset = wolves[i].transform.position - transform.position;
			sqrDistance = offset.sqrMagnitude;
			if (sqrDistance < nearestDistance && wolves[i] != gameObject)
			{
				result = wolves[i];
				nearestDistance = sqrDistance;
			}
			i++;
		}
		return result;
	}
	
	/// <summary>
	/// Any wolf-tagged object inside the radius counts, this one included if it carries the tag,
	/// since its own offset is zero.
	/// </summary>
	public virtual int FindWolvesNearby()
	{
		Vector3 offset;
		int count = 0;
		GameObject[] wolves = GameObject.FindGameObjectsWithTag("wolf");
		int i = 0;
		int length = wolves.Length;
		while (i < length)
		{
			offset = wolves[i].transform.position - transform.position;
			if (offset.sqrMagnitude < pack_radius)
			{
				count++;
			}
			i++;
		}
		return count;
	}
	
	/// <summary>
	/// Wraps val into [min, min + range): cycle(-190, -180, 180) gives -10 % 360 = -10, raised by
	/// 360 to 350, then 350 - 180 = 170.
	/// </summary>
	[Boo.Lang.DuckTyped]
	public virtual object cycle(object val, object min, object max)
	{
		float range = Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)));
		// C# remainder keeps the sign of the dividend, so a negative result is raised by range
		// below.
		object wrapped = RuntimeServices.InvokeBinaryOperator("op_Modulus", RuntimeServices.InvokeBinaryOperator("op_Subtraction", val, min), range);
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", wrapped, 0)))
		{
			wrapped = RuntimeServices.InvokeBinaryOperator("op_Addition", wrapped, range);
		}
		return RuntimeServices.InvokeBinaryOperator("op_Addition", wrapped, min);
	}
	
	/// <summary>
	/// Moves angle toward target by at most speed along the shorter way round: angle 350, target
	/// 10, speed 5 gives a difference of 20, so it returns 355. The result is not wrapped and may
	/// leave 0 to 360, which Quaternion.Euler accepts.
	/// </summary>
	[Boo.Lang.DuckTyped]
	public virtual object angle_rotate(object angle, object target, object speed)
	{
		object difference = cycle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", target, angle), -180, 180);
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", difference, RuntimeServices.InvokeUnaryOperator("op_UnaryNegation", speed))))
		{
			return RuntimeServices.InvokeBinaryOperator("op_Subtraction", angle, speed);
		}
		if (!RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", difference, speed)))
		{
			return target;
		}
		return RuntimeServices.InvokeBinaryOperator("op_Addition", angle, speed);
	}
}

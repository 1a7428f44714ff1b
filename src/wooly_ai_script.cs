/*
 * Drives an enemy that charges the player from its first frame. In state 2 it steers toward the
 * Player with a speed that builds while facing the target and a turn rate that shrinks as speed
 * rises, and drift triggers halve its close-range speed. A spear hit in OnCollisionEnter switches
 * it to state 3, where it slows, stops turning, and plays a death sound and animation on a
 * countdown before entering state 6, spawning meat and skin and becoming a trigger. Touching the
 * player while not dead destroys the player and reloads a scene through die after ten seconds.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class wooly_ai_script : MonoBehaviour
{
	/// <summary>
	/// Starts at 2 so the charge begins at once; only states 2, 3 and 6 have behaviour.
	/// </summary>
	private int state = 2;

	private float idle_walk_timer = 10f;

	/// <summary>
	/// True while inside a drift-tagged trigger, halving close-range movement.
	/// </summary>
	private bool drift;

	/// <summary>
	/// Countdown in seconds for the state 3 death sequence; it is never reset, so the sequence runs
	/// once per instance.
	/// </summary>
	public float death_charge_time = 1.9f;

	public float sight_range = 200f;

	public float avoid_range = 140f;

	public float charge_range = 80f;

	public float distance_to_guy = 6f;

	/// <summary>
	/// Kept within 0.8 to 4.2; at the top of the range the charge can no longer turn.
	/// </summary>
	public float ram_speed = 1f;

	public GameObject threat;

	public Transform meat;

	public Transform skin;

	public Transform spear;

	public Transform spear_parent;

	public GameObject rag_prefab;

	public AudioClip[] sounds;

	/// <summary>
	/// Makes the death sound play only once.
	/// </summary>
	private bool soundplayed;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		this.threat = this.FindClosestThreat();
		if (this.threat == null) return;
		Vector3 offset = this.threat.transform.position - this.transform.position;
		float sqrDistance = offset.sqrMagnitude;
		if (this.state == 2)
		{
			this.animation.CrossFade("charge");
			Quaternion savedRotation = base.transform.rotation;
			base.transform.LookAt(this.threat.transform.position);
			float targetYaw = base.transform.rotation.eulerAngles.y;
			base.transform.rotation = savedRotation;
			float currentYaw = base.transform.rotation.eulerAngles.y;
			// Signed heading error to the player; facing within 45 degrees speeds up by 0.01 per
			// frame, otherwise it slows by half that.
			if (Mathf.Abs(RuntimeServices.UnboxSingle(cycle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", cycle(angle_rotate(currentYaw, targetYaw, 180), -180, 180), cycle(currentYaw, -180, 180)), -180, 180))) < 45)
			{
				this.ram_speed += 0.01f;
			}
			else
			{
				this.ram_speed -= 0.005f;
			}
			if (!(this.ram_speed >= 0.8f))
			{
				this.ram_speed = 0.8f;
			}
			else if (!(this.ram_speed <= 4.2f))
			{
				this.ram_speed = 4.2f;
			}
			// The integer Random.Range(0, 15) yields 0 to 14, so at ram_speed 0.8 the turn rate is
			// 51 to about 98.6 degrees per second, and at 4.2 it is zero.
			base.transform.rotation = Quaternion.Euler(0f, RuntimeServices.UnboxSingle(angle_rotate(currentYaw, targetYaw, (15f + UnityEngine.Random.Range(0, 15)) * (4.2f - this.ram_speed) * Time.deltaTime)), 0f);
			// Within a squared distance of 600 (about 24.5 units) it moves at full speed, or half
			// in drift; farther away it moves at speed divided by 2.2 whatever the drift flag.
			if (sqrDistance < 600)
			{
				if (!this.drift)
				{
					base.transform.Translate(Vector3.forward * Time.deltaTime * 5.5f * this.ram_speed);
				}
				else
				{
					base.transform.Translate(Vector3.forward * Time.deltaTime * 5.5f * this.ram_speed / 2f);
				}
			}
			else
			{
				base.transform.Translate(Vector3.forward * Time.deltaTime * 5.5f * this.ram_speed / 2.2f);
			}
		}
		if (this.state == 3)
		{
			this.animation.CrossFade("charge");
			Quaternion savedRotation = base.transform.rotation;
			base.transform.LookAt(this.threat.transform.position);
			float targetYaw = base.transform.rotation.eulerAngles.y;
			base.transform.rotation = savedRotation;
			float currentYaw = base.transform.rotation.eulerAngles.y;
			// Slows by 0.02 per frame after the hit, still clamped to the same range.
			this.ram_speed -= 0.02f;
			if (!(this.ram_speed >= 0.8f))
			{
				this.ram_speed = 0.8f;
			}
			else if (!(this.ram_speed <= 4.2f))
			{
				this.ram_speed = 4.2f;
			}
			// Starting from 1.9, turning continues only for the first 0.2 seconds of the death
			// charge.
			if (!(this.death_charge_time < 1.7f))
			{
				base.transform.rotation = Quaternion.Euler(0f, RuntimeServices.UnboxSingle(angle_rotate(currentYaw, targetYaw, (15f + UnityEngine.Random.Range(0, 15)) * (4.2f - this.ram_speed) * Time.deltaTime)), 0f);
			}
			if (!this.drift)
			{
				base.transform.Translate(Vector3.forward * Time.deltaTime * 5.5f * this.ram_speed);
			}
			else
			{
				base.transform.Translate(Vector3.forward * Time.deltaTime * 5.5f * this.ram_speed / 2f);
			}
			this.death_charge_time -= Time.deltaTime;
			// The sound and the Die animation both start once the countdown reaches 1.7.
			if (!(this.death_charge_time > 1.7f) && !this.soundplayed)
			{
				this.audio.PlayOneShot(this.sounds[0]);
				this.soundplayed = true;
			}
			if (!(this.death_charge_time > 1.7f))
			{
				this.animation.CrossFade("Die");
			}
			// At 0.1 or below, about 1.8 seconds after the hit, it dies; the state 6 block then
			// runs in this same frame.
			if (!(this.death_charge_time > 0.1f))
			{
				this.state = 6;
				Instantiate(this.meat, base.transform.position + new Vector3(0f, 5f, 0f), Quaternion.identity);
				Instantiate(this.skin, base.transform.position + new Vector3(0f, 5f, 0f), Quaternion.identity);
			}
		}
		// Repeats every later frame, keeping the body a trigger without physics.
		if (this.state == 6)
		{
			base.gameObject.collider.isTrigger = true;
			UnityEngine.Object.Destroy(base.rigidbody);
		}
	}

	/// <summary>
	/// Wraps val into [min, min + range): cycle(190, -180, 180) gives 370 % 360 = 10, then 10 - 180
	/// = -170.
	/// </summary>
	[Boo.Lang.DuckTyped]
	public virtual object cycle(object val, object min, object max)
	{
		float range = Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)));
		object wrapped = RuntimeServices.InvokeBinaryOperator("op_Modulus", RuntimeServices.InvokeBinaryOperator("op_Subtraction", val, min), range);
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", wrapped, 0)))
		{
			wrapped = RuntimeServices.InvokeBinaryOperator("op_Addition", wrapped, range);
		}
		return RuntimeServices.InvokeBinaryOperator("op_Addition", wrapped, min);
	}

	/// <summary>
	/// Steps angle toward target by at most speed the shorter way round, returning target once it
	/// is within speed.
	/// </summary>
	[Boo.Lang.DuckTyped]
	public virtual object angle_rotate(object angle, object target, object speed)
	{
		object difference = this.cycle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", target, angle), -180, 180);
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

	public virtual void OnCollisionEnter(Collision other)
	{
		// Only a hit while charging counts, so a second spear cannot increment the kill counter
		// again.
		if (other.gameObject.tag == "spear" && this.state == 2)
		{
			this.state = 3;
			mammoth_manager.num_killed++;
			UnityEngine.Object.Instantiate(this.spear_parent, other.gameObject.transform.position, other.gameObject.transform.rotation);
			UnityEngine.Object.Destroy(other.gameObject);
		}
	}

	/// <summary>
	/// Runs as a coroutine so it can wait before reloading; the state test stops a dead body from
	/// killing the player.
	/// </summary>
	public virtual IEnumerator OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "drift")
        {
            this.drift = true;
        }
        if (other.gameObject.tag == "Player" && this.state != 6)
        {
            Instantiate(this.rag_prefab, other.gameObject.transform.position, other.gameObject.transform.rotation);
            // Destroys the colliding object itself rather than searching by tag.
            Destroy(other.gameObject);
            yield return new WaitForSeconds(10f);
            this.die();
        }
	}

	public virtual void die()
	{
		// Sets the load flag and loads the scene for stored room 0 to 3; other values load
		// nothing.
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

	public virtual void OnTriggerExit(Collider other)
	{
		// Leaving any drift trigger clears the flag.
		if (other.gameObject.tag == "drift")
		{
			this.drift = false;
		}
	}

	public virtual GameObject FindClosestThreat()
	{
		return GameObject.FindGameObjectWithTag("Player");
	}
}

/*
 * Runs one animal as a state machine in Update. States 0 (idle) and 1 (walk) swap every 10 to 20
 * seconds; 5 is alert; 2 charges the player; 4 walks away from the threat; 3 is the run after a
 * spear hit; 6 is dead and final. Every range test compares a squared distance with a range field
 * plus random_range. The state blocks are sequential ifs, so one frame can switch state and then
 * run a later block.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class yak_ai_script : UnityEngine.MonoBehaviour
{
	private int state;
	private float idle_walk_timer = 10f;
	private bool drift;
	private float death_charge_time = 3f;
	public float sight_range = 200f;
	public float avoid_range = 140f;
	public float charge_range = 80f;
	/// <summary>
	/// FindClosestThreat overwrites this with the player's squared distance on every call.
	/// </summary>
	public float distance_to_guy = 6f;
	/// <summary>
	/// Reset to 0.5 in states 0 and 1, clamped to 0.8–2.2 while charging and to 0.8–2.5 in state 3.
	/// </summary>
	private float ram_speed = 1f;
	private UnityEngine.GameObject threat;
	private bool die_sound_played;
	public UnityEngine.Transform meat;
	public UnityEngine.Transform skin;
	public UnityEngine.Transform spear;
	public UnityEngine.Transform spear_parent;
	public UnityEngine.GameObject rag_prefab;
	public UnityEngine.AudioClip alert_sound;
	public UnityEngine.AudioClip idle_sound;
	public UnityEngine.AudioClip die_sound;
	public UnityEngine.AudioClip run_sound;
	public bool alert_sound_played = false;
	public bool idle_sound_played = false;
	public bool alerted;
	/// <summary>
	/// A per-instance offset from 0 to 150, added to every range test.
	/// </summary>
	private int random_range;
	
	public yak_ai_script() {}
	
	public virtual void Start()
	{
		die_sound_played = false;
		random_range = (int)UnityEngine.Random.Range(0f, 150f);
		idle_walk_timer = 10f + UnityEngine.Random.Range(0f, 10f);
		animation.CrossFade("idle");
		alerted = false;
	}
	
	public virtual void Update()
	{
		threat = FindClosestThreat();
		if (threat == null) return;
		UnityEngine.Vector3 difference = threat.transform.position - transform.position;
		float ai_to_threat_distance = difference.sqrMagnitude;
		// At a squared distance of 2000 or more (about 44.7 units), no state logic runs, including
		// a death charge.
		if (ai_to_threat_distance < 2000)
		{
			if (state == 0 || state == 1)
			{
				ram_speed = 0.5f;
				idle_walk_timer -= UnityEngine.Time.deltaTime;
				// When it expires, the timer restarts at 10 to 20 seconds.
				if (!(idle_walk_timer > 0))
				{
					idle_walk_timer = 10f + UnityEngine.Random.Range(0f, 10f);
					if (state == 0) state = 1;
					else state = 0;
				}
				if (ai_to_threat_distance <= (sight_range + random_range)) state = 5;
				if (state == 0)
				{
					animation.CrossFade("idle");
					if (!idle_sound_played)
					{
						idle_sound_played = true;
						audio.Stop();
						audio.PlayOneShot(idle_sound);
					}
				}
				else if (state == 1)
				{
					animation.CrossFade("walk");
					transform.Translate(UnityEngine.Vector3.forward * 1.8f * UnityEngine.Time.deltaTime);
				}
			}
			else
			{
				idle_sound_played = false;
			}
			if (state == 5)
			{
				if (!alert_sound_played)
				{
					alert_sound_played = true;
					audio.Stop();
					audio.PlayOneShot(alert_sound);
				}
				animation.CrossFade("alert");
				// With random_range 0, a squared distance of 100 lies between 80 and 140 and gives
				// state 4. A distance of 50 from the player gives state 2, while 50 from a bear
				// reaches the last branch and also gives 4. Between 140 and 200 the yak stays
				// alert.
				if (ai_to_threat_distance < (random_range + avoid_range) && ai_to_threat_distance > (charge_range + random_range))
				{
					state = 4;
				}
				else if (ai_to_threat_distance <= (charge_range + random_range) && threat.tag == "Player")
				{
					state = 2;
				}
				else if (ai_to_threat_distance >= (random_range + sight_range))
				{
					state = 0;
				}
				else if (ai_to_threat_distance < (random_range + avoid_range))
				{
					state = 4;
				}
			}
			else
			{
				alert_sound_played = false;
			}
			if (state == 2)
			{
				if (!audio.isPlaying)
				{
					audio.clip = run_sound;
					audio.Play();
				}
				// A bear is now the nearer threat, so the charge ends and the alert logic takes
				// over.
				if (threat.tag != "Player")
				{
					state = 5;
				}
				else
				{
					animation.CrossFade("run");
					if (ai_to_threat_distance >= (sight_range + random_range)) state = 1;
					UnityEngine.Quaternion storeRot = transform.rotation;
					transform.LookAt(threat.transform.position);
					float targetY = transform.rotation.eulerAngles.y;
					transform.rotation = storeRot;
					float sourceY = transform.rotation.eulerAngles.y;
					// angle_rotate with a step of 180 always returns targetY, so this is the
					// wrapped target yaw minus the wrapped current yaw: a signed error in [-180,
					// 180). Within 45° the charge speeds up by 0.01 per frame; otherwise it slows.
					if (UnityEngine.Mathf.Abs(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(cycle(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", cycle(angle_rotate(sourceY, targetY, 180), -180, 180), cycle(sourceY, -180, 180)), -180, 180))) < 45) ram_speed += 0.01f;
					else ram_speed -= 0.01f;
					if (!(ram_speed >= 0.8f)) ram_speed = 0.8f;
					else if (!(ram_speed <= 2.2f)) ram_speed = 2.2f;
					// Turn rate is 50*(2-ram_speed) degrees per second: 60 at 0.8, shrinking as
					// the yak speeds up, and none from 2 up.
					transform.rotation = UnityEngine.Quaternion.Euler(0, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(angle_rotate(sourceY, targetY, 50 * (2 - UnityEngine.Mathf.Min(ram_speed, 2)) * UnityEngine.Time.deltaTime)), 0);
					// Ground speed is 5.5 × ram_speed units per second: 4.4 at the floor and 12.1
					// at the cap.
					transform.Translate(UnityEngine.Vector3.forward * UnityEngine.Time.deltaTime * 5.5f * ram_speed);
				}
			}
			if (state == 4)
			{
				animation.CrossFade("walk");
				UnityEngine.Quaternion storeCurrentRotation = transform.rotation;
				transform.LookAt(threat.transform.position);
				// The yaw facing directly away from the threat, read back through eulerAngles so
				// that it is normalised.
				float oppTargetYEulerAngle = transform.rotation.eulerAngles.y - 180;
				UnityEngine.Quaternion newRotation = transform.rotation;
				UnityEngine.Vector3 eulerAngleVector = newRotation.eulerAngles;
				eulerAngleVector.y = oppTargetYEulerAngle;
				newRotation.eulerAngles = eulerAngleVector;
				transform.rotation = newRotation;
				float targetYEulerAngle = transform.rotation.eulerAngles.y;
				transform.rotation = storeCurrentRotation;
				float currentYEulerAngle = transform.rotation.eulerAngles.y;
				// Turns up to 90° per second toward that yaw while walking at 3.5 units per
				// second.
				transform.rotation = UnityEngine.Quaternion.Euler(0, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(angle_rotate(currentYEulerAngle, targetYEulerAngle, 90 * UnityEngine.Time.deltaTime)), 0);
				transform.Translate(UnityEngine.Vector3.forward * UnityEngine.Time.deltaTime * 3.5f);
				if (ai_to_threat_distance >= (sight_range + random_range))
				{
					state = 1;
				}
				else if (ai_to_threat_distance <= (random_range + charge_range) && threat.tag == "Player")
				{
					state = 2;
				}
			}
			if (state == 3)
			{
				UnityEngine.Quaternion storeCurrentRot = transform.rotation;
				transform.LookAt(threat.transform.position);
				// The yaw facing the threat, so a speared yak keeps running at it.
				float targetYEulerAngle = transform.rotation.eulerAngles.y;
				transform.rotation = storeCurrentRot;
				float storeY = transform.rotation.eulerAngles.y;
				// The same signed-error test as the charge, but with a 65° cone.
				if (UnityEngine.Mathf.Abs(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(cycle(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", cycle(angle_rotate(storeY, targetYEulerAngle, 180), -180, 180), cycle(storeY, -180, 180)), -180, 180))) < 65) ram_speed += 0.01f;
				else ram_speed -= 0.01f;
				if (!(ram_speed >= 0.8f)) ram_speed = 0.8f;
				else if (!(ram_speed <= 2.5f)) ram_speed = 2.5f;
				// The turn rate, 105 × (2.5 − ram_speed), falls from 178.5°/s at 0.8 to zero at
				// 2.5.
				transform.rotation = UnityEngine.Quaternion.Euler(0, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(angle_rotate(storeY, targetYEulerAngle, 105 * (2.5f - ram_speed) * UnityEngine.Time.deltaTime)), 0);
				transform.Translate(UnityEngine.Vector3.forward * UnityEngine.Time.deltaTime * 5.5f * ram_speed);
				death_charge_time -= UnityEngine.Time.deltaTime;
				if (!audio.isPlaying && !die_sound_played)
				{
					audio.clip = run_sound;
					audio.Play();
				}
				// death_charge_time starts at 3 and is never reset. The die animation and a single
				// die sound begin with 1 second left; loot and state 6 come with 0.1 left, about
				// 2.9 seconds after the hit.
				if (!(death_charge_time > 1f))
				{
					animation.CrossFade("die");
					if (!die_sound_played)
					{
						audio.Stop();
						audio.PlayOneShot(die_sound);
						die_sound_played = true;
					}
				}
				else
				{
					animation.CrossFade("run");
				}
				if (!(death_charge_time > 0.1f))
				{
					state = 6;
					UnityEngine.Object.Instantiate(meat, transform.position + new UnityEngine.Vector3(0, 5, 0), UnityEngine.Quaternion.identity);
					UnityEngine.Object.Instantiate(skin, transform.position + new UnityEngine.Vector3(0, 5, 0), UnityEngine.Quaternion.identity);
				}
			}
			if (state == 6)
			{
				// Done on every dead frame: the body becomes a trigger and drops its Rigidbody, so
				// it no longer takes part in physics collisions.
				this.gameObject.collider.isTrigger = true;
				UnityEngine.Object.Destroy(rigidbody);
			}
		}
	}
	
	/// <summary>
	/// Wraps val into [min, max) using boxed Boo runtime arithmetic. The remainder of val − min
	/// keeps the dividend's sign, hence the add-back. For example, cycle(190, −180, 180) gives 10 −
	/// 180 = −170, and cycle(−190, −180, 180) gives −10 + 360 − 180 = 170.
	/// </summary>
	[Boo.Lang.DuckTypedAttribute()]
	public virtual object cycle(object val, object min, object max)
	{
		float range = UnityEngine.Mathf.Round(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)));
		object ret = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Modulus", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", val, min), range);
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", ret, 0))) ret = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", ret, range);
		return Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", ret, min);
	}
	
	/// <summary>
	/// Moves angle toward target the shorter way by at most speed, and returns target itself once
	/// the wrapped gap is within ±speed. For example, angle 350, target 10 and speed 5 give a gap
	/// of 20, so the result is 355. The result is not wrapped.
	/// </summary>
	[Boo.Lang.DuckTypedAttribute()]
	public virtual object angle_rotate(object angle, object target, object speed)
	{
		object change = cycle(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", target, angle), -180, 180);
		return !Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", change, Boo.Lang.Runtime.RuntimeServices.InvokeUnaryOperator("op_UnaryNegation", speed))) ? !Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", change, speed)) ? target : (object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", angle, speed) : (object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", angle, speed);
	}
	
	public virtual void OnCollisionEnter(UnityEngine.Collision other)
	{
		// Ignored once dead. A spear starts the dying run, leaves a spear_parent copy at the
		// spear's pose and is then destroyed.
		if (other.gameObject.tag == "spear" && state != 6)
		{
			state = 3;
			UnityEngine.Object.Instantiate(spear_parent, other.gameObject.transform.position, other.gameObject.transform.rotation);
			UnityEngine.Object.Destroy(other.gameObject);
		}
		if (other.gameObject.tag == "Player" && state != 6)
		{
			// After rag_prefab is placed, the object removed is whichever one
			// FindGameObjectWithTag returns for Player.
			UnityEngine.Object.Instantiate(rag_prefab, other.gameObject.transform.position, other.gameObject.transform.rotation);
			UnityEngine.Object.Destroy(UnityEngine.GameObject.FindGameObjectWithTag("Player"));
		}
	}
	
	public virtual void die()
	{
		// Loads the scene for the saved room: 0 Town, 1 test_scene, 2 bear_fight, 3 wooly_fight.
		// Any other value sets load but loads nothing.
		UnityEngine.PlayerPrefs.SetInt("load", 1);
		if (UnityEngine.PlayerPrefs.GetInt("room") == 0) UnityEngine.Application.LoadLevel("Town");
		else if (UnityEngine.PlayerPrefs.GetInt("room") == 1) UnityEngine.Application.LoadLevel("test_scene");
		else if (UnityEngine.PlayerPrefs.GetInt("room") == 2) UnityEngine.Application.LoadLevel("bear_fight");
		else if (UnityEngine.PlayerPrefs.GetInt("room") == 3) UnityEngine.Application.LoadLevel("wooly_fight");
	}
	
	public virtual void OnTriggerEnter(UnityEngine.Collider other)
	{
		// drift is true only between entering and leaving a trigger tagged drift.
		if (other.gameObject.tag == "drift") drift = true;
	}
	
	public virtual void OnTriggerExit(UnityEngine.Collider other)
	{
		if (other.gameObject.tag == "drift") drift = false;
	}
	
	/// <summary>
	/// Called every Update; returns null when no object is tagged Player.
	/// </summary>
	public virtual UnityEngine.GameObject FindClosestThreat()
	{
		float minimum_distance = UnityEngine.Mathf.Infinity;
		float sqr_distance;
		UnityEngine.GameObject minimum = null;
		UnityEngine.GameObject player = UnityEngine.GameObject.FindGameObjectWithTag("Player");
		if (player == null) return null;
		UnityEngine.Vector3 diff = player.transform.position - transform.position;
		distance_to_guy = diff.sqrMagnitude;
		// Bears compete only inside a squared distance of 2000. With no bears the minimum stays
		// infinite, so the player wins; on a tie, the bear wins.
		if (distance_to_guy <= 2000)
		{
			UnityEngine.GameObject[] bear_array = UnityEngine.GameObject.FindGameObjectsWithTag("bear");
			for (int i = 0; i < bear_array.Length; i++)
			{
				diff = bear_array[i].transform.position - transform.position;
				sqr_distance = diff.sqrMagnitude;
				if (sqr_distance < minimum_distance)
				{
					minimum = bear_array[i];
					minimum_distance = sqr_distance;
				}
			}
			return distance_to_guy >= minimum_distance ? minimum : player;
		}
		else
		{
			return player;
		}
	}
	
	/// <summary>
	/// Returns the nearest other object tagged yak, skipping this one, or null when none exists.
	/// </summary>
	public virtual UnityEngine.GameObject FindClosestHerdMember()
	{
		float minimum_distance = UnityEngine.Mathf.Infinity;
		UnityEngine.GameObject minimum = null;
		float sqr_distance;
		UnityEngine.Vector3 diff;
		UnityEngine.GameObject[] yak_array = UnityEngine.GameObject.FindGameObjectsWithTag("yak");
		for (int i = 0; i < yak_array.Length; i++)
		{
			diff = yak_array[i].transform.position - transform.position;
			sqr_distance = diff.sqrMagnitude;
			if (sqr_distance < minimum_distance && yak_array[i] != gameObject)
			{
				minimum = yak_array[i];
				minimum_distance = sqr_distance;
			}
		}
		return minimum;
	}
	
	public virtual void Main()
	{
	}
}

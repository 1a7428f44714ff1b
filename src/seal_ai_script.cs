/*
 * Drives a seal as a state machine: 0 idles, 1 walks, 4 is alert, 3 flees and 5 is dead. Each
 * frame, Update asks FindClosestThreat for the player or the nearest bear and uses its squared
 * distance, so sight_range and avoid_range are compared as squared values. A spear or bear
 * collision kills the seal and spawns meat. While fleeing, angle_rotate and cycle turn the seal
 * away from the threat by a capped step.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;


[SerializableAttribute()]
public class seal_ai_script : MonoBehaviour
{
	public int state = 0;
	private float idle_walk_timer = 10f;
	public float sight_range = 100f;
	public float avoid_range = 80f;
	public float distance_to_threat = 6f;
	public Transform spear_parent = null;
	public Transform meat = null;
	public AudioClip alert_sound = null;
	public AudioClip idle_sound = null;
	public AudioClip die_sound = null;
	public bool alert_sound_played = false;
	public bool idle_sound_played = false;

	public virtual  void Start (
		) 
	{
		// Each seal gets its own ranges, up to 10 either side of the set values.
		sight_range += UnityEngine.Random.Range(-10f, 10f);
		avoid_range += UnityEngine.Random.Range(-10f, 10f);
	}
	
	public virtual  void Update (
		) 
	{
		GameObject closest_obj = FindClosestThreat();
		if (closest_obj == null) return;
		distance_to_threat = (closest_obj.transform.position - transform.position).sqrMagnitude;
		// The seal acts only while the threat is within 600 squared units, about 24.5 units.
		if (!(distance_to_threat >= 600)) 
		{
			if (state == 0 || state == 1) 
			{
				idle_walk_timer -= Time.deltaTime;
				if (!(idle_walk_timer > 0)) 
				{
					// The next switch comes 10 to 20 seconds later and toggles between state 0 and
					// state 1.
					idle_walk_timer = 10f + UnityEngine.Random.Range(0f, 10f);
					if (state == 0) 
					{
						state = 1;
					}
					else
					{
						if (state == 1) 
						{
							state = 0;
						}
					}
				}
				// Seeing the threat overrides idle or walk, so the alert branch below runs this
				// same frame.
				if (!(distance_to_threat > sight_range)) 
				{
					state = 4;
				}
				if (state == 0) 
				{
					if (!idle_sound_played) 
					{
						idle_sound_played = true;
						audio.PlayOneShot(idle_sound);
					}
					animation.CrossFade("Idle");
				}
				else
				{
					idle_sound_played = false;
				}
				if (state == 1) 
				{
					animation.CrossFade("Walk");
					transform.Translate(Vector3.forward * 0.7f * Time.deltaTime);
				}
			}
			if (state == 4) 
			{
				if (!alert_sound_played) 
				{
					alert_sound_played = true;
					audio.PlayOneShot(alert_sound);
				}
				animation.CrossFade("Alert");
				// Closer than avoid_range the seal flees, beyond sight_range it returns to idle,
				// and in between it stays alert.
				if (!(distance_to_threat >= avoid_range)) 
				{
					state = 3;
				}
				else
				{
					if (!(distance_to_threat < sight_range)) 
					{
						state = 0;
					}
				}
			}
			else
			{
				alert_sound_played = false;
			}
			if (state == 3) 
			{
				animation.CrossFade("Run");
				// The away heading comes from facing the threat, subtracting 180 from that yaw and
				// reading it back through a rotation, which wraps it into 0 to 360. The saved
				// rotation is then restored, so the turn starts from the current heading.
				Quaternion save_rot = transform.rotation;
				transform.LookAt(closest_obj.transform.position);
				float target_angle = 0;
				float start_angle = 0;
				float away_angle = transform.rotation.eulerAngles.y - 180;
				Quaternion away_rot = transform.rotation;
				Vector3 away_euler = away_rot.eulerAngles;
				away_euler.y = away_angle;
				away_rot.eulerAngles = away_euler;
				transform.rotation = away_rot;
				target_angle = transform.rotation.eulerAngles.y;
				transform.rotation = save_rot;
				start_angle = transform.rotation.eulerAngles.y;
				// The seal turns at most 90 degrees per second toward the away heading, keeping
				// only the yaw, then runs at 4.1 units per second.
				transform.rotation = Quaternion.Euler(0f, RuntimeServices.UnboxSingle(angle_rotate(start_angle, target_angle, 90 * Time.deltaTime)), 0f);
				transform.Translate(Vector3.forward * Time.deltaTime * 4.1f);
				if (!(distance_to_threat < sight_range)) 
				{
					state = 0;
				}
			}
			if (state == 5) 
			{
				gameObject.collider.isTrigger = true;
				UnityEngine.Object.Destroy(rigidbody);
			}
		}
	}
	
	[Boo.Lang.DuckTypedAttribute()]
	public virtual  object cycle (
		object val, 
		object min, 
		object max) 
	{
		// Wraps val into min..max by taking the remainder of val minus min over the rounded span,
		// lifting a negative remainder by one span. For cycle(270, -180, 180), 450 % 360 is 90,
		// and adding min gives -90.
		float diff = Mathf.Round(System.Convert.ToSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)));
		object result = RuntimeServices.InvokeBinaryOperator("op_Modulus", RuntimeServices.InvokeBinaryOperator("op_Subtraction", val, min), diff);
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", result, 0))) 
		{
			result = RuntimeServices.InvokeBinaryOperator("op_Addition", result, diff);
		}
		return RuntimeServices.InvokeBinaryOperator("op_Addition", result, min);
	}
	
	[Boo.Lang.DuckTypedAttribute()]
	public virtual  object angle_rotate (
		object angle, 
		object target, 
		object speed) 
	{
		// delta is the signed shortest turn to target. For angle 10, target 350 and speed 1.5,
		// delta is -20, which is below -1.5, so the result is 8.5. A delta within speed returns
		// target itself.
		object delta = cycle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", target, angle), -180, 180);
		return !RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", delta, RuntimeServices.InvokeUnaryOperator("op_UnaryNegation", speed))) ? (!RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", delta, speed)) ? target : RuntimeServices.InvokeBinaryOperator("op_Addition", angle, speed)) : RuntimeServices.InvokeBinaryOperator("op_Subtraction", angle, speed);
	}
	
	public virtual  void OnCollisionEnter (
		Collision other) 
	{
		// The state 5 check lets only the first lethal hit count, and it also skips the bear
		// branch below.
		if (other.gameObject.tag == "spear" && state != 5) 
		{
			state = 5;
			UnityEngine.Object.Instantiate(spear_parent, other.gameObject.transform.position, other.gameObject.transform.rotation);
			Destroy(other.gameObject);
			animation.CrossFade("Die");
			UnityEngine.Object.Instantiate(meat, transform.position + new Vector3(0f, 0.4f, 0f), Quaternion.identity);
			// Lifestage 0 becomes 1 only on a spear kill.
			if (PlayerPrefs.GetInt("lifestage") == 0) 
			{
				PlayerPrefs.SetInt("lifestage", 1);
			}
			audio.PlayOneShot(die_sound);
		}
		if (other.gameObject.tag == "bear" && state != 5) 
		{
			state = 5;
			gameObject.tag = "none";
			animation.CrossFade("Die");
			UnityEngine.Object.Instantiate(meat, transform.position + new Vector3(0f, 0.4f, 0f), Quaternion.identity);
			audio.PlayOneShot(die_sound);
		}
	}
	
	public virtual  GameObject FindClosestThreat (
		) 
	{
		float distance_to_closest_obj = float.PositiveInfinity;
		Vector3 offset;
		float s_dist;
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player == null) return null;
		float s0_dist = (player.transform.position - transform.position).sqrMagnitude;
		// A player beyond 600 squared units is returned at once, without searching bears, and
		// Update then skips the frame.
		if (!(s0_dist <= 600)) 
		{
			return player;
		}
		GameObject[] objs = GameObject.FindGameObjectsWithTag("bear");
		GameObject closest_obj = null;
		for (int i = 0; i < objs.Length; i++)
		{
			GameObject obj = objs[i];
			offset = obj.transform.position - transform.position;
			s_dist = offset.sqrMagnitude;
			if (s_dist < distance_to_closest_obj) 
			{
				closest_obj = obj;
				distance_to_closest_obj = s_dist;
			}
		}
		// With no bears the closest distance stays infinite, so the player is returned; on a tie
		// the bear is returned.
		return s0_dist >= distance_to_closest_obj ? closest_obj : player;
	}
	
	public virtual  void Main (
		) 
	{
	}
}

/*
 * Makes a fire react to bullets: a hit starts a 25-second countdown that, while the player is
 * near, brightens the light and spawns flames every 0.1 seconds until fewer than 5 seconds remain.
 */
using UnityEngine;

public class fire_Script : MonoBehaviour {
	public GameObject flame;
	float turnontime = -1.0f;
	float timer;
	float maxtime = 0.1f;

	// Update is called once per frame
	void Update () {
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		Vector3 playerVector = player.transform.position - transform.position;
		float distance = playerVector.sqrMagnitude;
		// Squared distance, so 100 means within 10 units.
		if(distance < 100) {
			timer += Time.deltaTime;
			
			if(timer >= maxtime) {
				timer = 0;
				if (turnontime >= 5.0f) {
					Instantiate(flame, transform.position, Quaternion.identity);
				}
			}
			if(turnontime < 0){
				light.intensity = 0.1f + Random.Range(-0.05f,0.05f);
			}else{
				// At 25 seconds left, intensity is about 0.93, easing toward 0.1.
				light.intensity = (1*turnontime/30)+ 0.1f + Random.Range(-0.05f,0.05f);
				turnontime -= Time.deltaTime;
			}
		}
	}

	void OnTriggerEnter(Collider other){
		if (other.gameObject.name == "bullet(Clone)") {
			turnontime = 25.0f;			
			Destroy (other.gameObject);
		}
	}
}

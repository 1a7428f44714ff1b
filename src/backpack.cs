/*
 * Tracks warmth and stamina in static fields, drains them every frame and draws the survival HUD.
 * Warmth falls faster with fewer pelts while the coat is on, and at a fixed faster rate once the
 * coat is dropped. Stamina falls only at zero warmth, and at zero stamina the player becomes a
 * ragdoll. Space drops the coat after a short delay or picks a close cloak back up, Q eats meat,
 * and tutorial splashes appear once each at thresholds. OnGUI draws a cold overlay, a rotating
 * compass, counts, bars and, while M is held, a map.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class backpack : MonoBehaviour
{
	//object-related
	public GUIStyle TextStyle = new GUIStyle();
	public Texture2D progressBarFull;
	public Texture2D progressBarBackFull;
	public Texture2D progressBarEnd;
	public Texture2D progressBarBackEnd;
	public Texture2D map_texture;
	
	public GameObject rag_prefab;
	
	[System.NonSerializedAttribute]	//resource stuff
	    public static float warmth;
	[System.NonSerializedAttribute]
	    public static float stamina;
	[System.NonSerializedAttribute]
	    public static float max_warmth = 100;
	[System.NonSerializedAttribute]
	    public static float max_stamina = 100;
	[System.NonSerializedAttribute]
	    public static int skins2 = 0;
	[System.NonSerializedAttribute]
	    public static int meat2 = 0;
	[System.NonSerializedAttribute]
	    public static float skins = 0;	//pelts and meat is number/50
	public float max_skins = 50;
	[System.NonSerializedAttribute]
	    public static float meat = 10;
	public float max_meat = 50;
	[System.NonSerializedAttribute]
	    public static bool on = true;

	//Cold effect stuff
    private bool cold_before = false;
    private bool eat_before = false;
    private bool froze_before = false;
    public Texture tut_need_coat;
    public Texture tut_eat;
    public Texture tut_froze;
    public Texture cold_overlay;
    [System.NonSerializedAttribute]	
    public static float cold_factor = 1f;
    public Texture tut_texture;
    
	//coat and dropping-related
	[System.NonSerializedAttribute]	
    public static bool drop_now = false;
    public float drop_timer = 0f;
    public GameObject coat_prefab;
        
    //props-related textures
    public Texture gui_texture;
    public Texture man_texture;
    public Texture meatTexture;
    public Texture skinTexture;
    public Texture warmthTextTexture;
    public Texture staminaTextTexture;

	//sound
	public AudioClip drop_snd;
	
	//for compass
	public Texture2D compass_tex;
	public float angle;
	public Vector2 size = new Vector2 (150, 150);
	public Vector2 pos = new Vector2 (0, 0);
	public Rect rect;
	public Vector2 pivot;

	// Use this for initialization
	public void Start ()
	{
		stamina = max_stamina;
		warmth = max_warmth;
		drop_now = false;
	}
	
	/// <summary>
	/// Sets the load flag, then picks a scene by the saved room index: 0 Town, 1 test_scene, 2
	/// bear_fight, 3 wooly_fight; any other index loads nothing.
	/// </summary>
	public void die(){
		PlayerPrefs.SetInt("load", 1);
    	
    		if(PlayerPrefs.GetInt("room") == 0){
                Application.LoadLevel("Town");
            }
    		if(PlayerPrefs.GetInt("room") == 1){
                Application.LoadLevel("test_scene");
            }
			if(PlayerPrefs.GetInt("room") == 2){
                Application.LoadLevel("bear_fight");
            }
            if(PlayerPrefs.GetInt("room") == 3){
                Application.LoadLevel("wooly_fight");
            }
	}
	// Update is called once per frame
	public void Update ()
	{			
		if (skins > max_skins) skins = max_skins;
		if (meat > max_meat) meat = max_meat;

		// With the coat on, the loss per second is (max_skins + 1 - skins) / max_skins times
		// cold_factor: at factor 1 that is 0.02 with 50 of 50 pelts and 1.02 with none. With the
		// coat off it is a flat 2.5 times cold_factor.
		if (on == true) warmth -= ((max_skins + 1 - skins) / max_skins) * cold_factor * Time.deltaTime; else warmth -= cold_factor * Time.deltaTime * 2.5f;
		// Warmth is capped at stamina, so at 40 stamina it stays at or below 40.
		if (warmth > stamina) warmth = stamina;

		if (warmth <= 0) {
			warmth = 0;
			stamina -= 1 * Time.deltaTime;
		}

		if (stamina <= 0) {
			stamina = 0;
			
			// Destroy takes effect at the end of the frame, so the rest of this Update still runs
			// once.
			Instantiate (rag_prefab, transform.position, transform.rotation);
			Destroy (this.gameObject);
		
		}
			
		if (on == true) {
			if (Input.GetKeyUp("space") && drop_now == false){
				audio.PlayOneShot(drop_snd);
				drop_timer = 0.8f;
				drop_now = true;
			}
		} 
		else {
			if (Input.GetKeyUp("space")){
				float closest = Mathf.Infinity;
			    GameObject cloak = GameObject.FindGameObjectWithTag("cloak");
			    
			    if (cloak){
				    closest = (cloak.transform.position - transform.position).sqrMagnitude;
				    // Only the one object returned for the cloak tag is tested; a squared distance
				    // under 32 means within about 5.66 units.
				    if (closest < 32){
					    Destroy(cloak.gameObject);
					    on = true;
				 	}			    
				}
			}
		}
		
		if (warmth >= max_warmth) warmth = max_warmth;
		// Checked before the decrement below, so the coat appears on the frame after the timer
		// crosses zero, 0.3 units below the player.
		if ((drop_timer < 0) && drop_now == true) {
			drop_now = false;
			Instantiate (coat_prefab, transform.position + new Vector3 (0, -0.3f, 0), Quaternion.identity);
			on = false;
			meat2 = 0;
			skins2 = 0;
		}
		if (drop_timer > 0) drop_timer -= Time.deltaTime;
		
		//tutorial
		if (GameObject.FindGameObjectsWithTag("tut").Length == 0 && warmth < 50 && cold_before == false) {
			cold_before = true;
			GameObject alert_area = new GameObject ();
			Component alert = alert_area.AddComponent("splash_screen_script");
			alert_area.transform.tag = "tut";
			alert.GetComponent<splash_screen_script>().splash_texture = tut_need_coat;	
		}
		
		if (GameObject.FindGameObjectsWithTag("tut").Length == 0 && warmth < 5 && froze_before == false) {
			GameObject alert_area = new GameObject ();
			froze_before = true;
			Component alert = alert_area.AddComponent("splash_screen_script");
			alert_area.transform.tag = "tut";
			alert.GetComponent<splash_screen_script>().splash_texture = tut_froze;	
		}
		
		if (GameObject.FindGameObjectsWithTag("tut").Length == 0 && stamina < 90 && eat_before == false) {
			GameObject alert_area = new GameObject ();
			eat_before = true;
			Component alert = alert_area.AddComponent("splash_screen_script");
			alert_area.transform.tag = "tut";
			alert.GetComponent<splash_screen_script>().splash_texture = tut_eat;	
		}
		
		//open 
		if (Input.GetKeyUp("q")) if (stamina < 99 || warmth < 99) if (meat > 0 && on==true) {
				stamina = Mathf.Min (stamina + 30, max_stamina);
				warmth = Mathf.Min (warmth + 10, max_warmth);
				meat -= 1;
				PlayerPrefs.SetInt("meat", (int)meat);
		}
		// This branch spends meat2 and also lowers meat; the on checks keep the two branches
		// exclusive in any frame.
		if (Input.GetKeyUp("q")) if (stamina < 99 || warmth < 99) if (meat2 > 0 && on==false) {
				stamina = Mathf.Min (stamina + 30, max_stamina);
				warmth = Mathf.Min (warmth + 10, max_warmth);
				meat -= 1;
				meat2--;
				PlayerPrefs.SetInt("meat", (int)meat);
		}
	}

	/// <summary>
	/// Centres the compass 100 pixels in from the bottom-right corner: on 1920 by 1080, pos is
	/// (1820, 980), rect starts at (1745, 905), and the pivot equals pos.
	/// </summary>
	public void UpdateSettings() {
	    pos = new Vector2 (Screen.width - 100, Screen.height - 100); 
	    
	    rect = new Rect (pos.x - size.x * 0.5f, pos.y - size.y * 0.5f, size.x, size.y);
	    pivot = new Vector2 (rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
  	}

	public void OnGUI ()
	{
		//cold
		GUI.depth = 3;
		if (warmth < 30) {
			Color c = GUI.color; 
			// Opacity rises as warmth falls below 30, so warmth 15 gives alpha 0.5; the saved
			// colour is restored afterwards.
			GUI.color = new Color(1, 1, 1, 1 - (warmth/30));
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), cold_overlay, ScaleMode.StretchToFill, true, 10);
			GUI.color = c;
		}
		
		//compass
	    GUI.depth = 1;
	    UpdateSettings ();
	    // Saving and restoring the matrix limits the rotation, 180 minus the player's yaw, to the
	    // compass alone.
	    Matrix4x4 backup = GUI.matrix;
	    GUIUtility.RotateAroundPivot (-transform.rotation.eulerAngles.y + 180, pivot);
	    GUI.DrawTexture (rect, compass_tex);
	    GUI.matrix = backup;

		// The panel size averages a quarter and a third of the screen with integer division: 1920
		// by 1080 gives 560 by 105, and the labels are placed as fractions of it.
		GUI.DrawTexture(new Rect(0,0,(Screen.width / 4 + Screen.width/3) / 2, (Screen.height / 12 + Screen.height/9) / 2), gui_texture, ScaleMode.StretchToFill, true, 10);
		
		GUI.backgroundColor = Color.clear;
		if (on == true){
			GUI.Label(new Rect((Screen.width / 4 + Screen.width/3) / 2 * 0.162f, (Screen.height / 12 + Screen.height/9) / 2 * 0.207f, 
			 (Screen.width / 4 + Screen.width/3) / 2 * 0.175f, (Screen.height / 12 + Screen.height/9) / 2 * 0.689f), "Food: \n" + Mathf.Round(meat) + "/" + Mathf.Round(max_meat), TextStyle);
			
			GUI.Label(new Rect((Screen.width / 4 + Screen.width/3) / 2 * 0.5025f, (Screen.height / 12 + Screen.height/9) / 2 * 0.19f, 
			 (Screen.width / 4 + Screen.width/3) / 2 * 0.1629f, (Screen.height / 12 + Screen.height/9) / 2 * 0.689f), "Pelts: \n"+ Mathf.Round(skins) + "/" + Mathf.Round(max_skins), TextStyle);

		}
		else {
			GUI.Label(new Rect((Screen.width / 4 + Screen.width/3) / 2 * 0.162f, (Screen.height / 12 + Screen.height/9) / 2 * 0.207f, 
			 (Screen.width / 4 + Screen.width/3) / 2 * 0.175f, (Screen.height / 12 + Screen.height/9) / 2 * 0.689f), ("Food: \n" + Mathf.Round(meat2) + "/4"), TextStyle);
			
			GUI.Label(new Rect((Screen.width / 4 + Screen.width/3) / 2 * 0.5025f, (Screen.height / 12 + Screen.height/9) / 2 * 0.19f, 
			 (Screen.width / 4 + Screen.width/3) / 2 * 0.1629f, (Screen.height / 12 + Screen.height/9) / 2 * 0.689f), ("Pelts: \n"+ Mathf.Round(skins2) + "/4"), TextStyle);
		}
		
		//resources
		GUI.DrawTexture(new Rect(Screen.width * 0.1f-1,Screen.height/8, Screen.width * 0.008f, Screen.height / 32), progressBarBackEnd);
		GUI.DrawTexture(new Rect(Screen.width * 0.1f-1,Screen.height/8 + Screen.height / 24, Screen.width * 0.008f, Screen.height / 32), progressBarBackEnd);
		GUI.DrawTexture(new Rect(0,Screen.height/8, Screen.width * 0.1f, Screen.height / 32), progressBarBackFull);
		GUI.DrawTexture(new Rect(0,Screen.height/8 + Screen.height / 24,Screen.width * 0.1f, Screen.height / 32), progressBarBackFull);
		//front
		GUI.DrawTexture(new Rect(Screen.width * 0.1f * (stamina / max_stamina)-1,Screen.height/8, Screen.width * 0.008f, Screen.height / 32), progressBarEnd);
		GUI.DrawTexture(new Rect(Screen.width * 0.1f * (warmth / max_stamina)-1,Screen.height/8 + Screen.height / 24, Screen.width * 0.008f, Screen.height / 32), progressBarEnd);
		// Stamina sits at one eighth of the height and warmth one twenty-fourth lower, each fill
		// spanning up to a tenth of the screen width.
		GUI.DrawTexture(new Rect(0,Screen.height/8, Screen.width * 0.1f * (stamina / max_stamina), Screen.height / 32), progressBarFull);
		GUI.DrawTexture(new Rect(0,Screen.height/8 + Screen.height / 24, Screen.width * 0.1f * (warmth / max_warmth), Screen.height / 32), progressBarFull);

		GUI.DrawTexture(new Rect(0,Screen.height/8 + Screen.height / 24 - 4, 2 * Screen.height / 32, Screen.height / 32 + 8), warmthTextTexture);
		GUI.DrawTexture(new Rect(0,Screen.height/8 - 4, 2*Screen.height / 32, Screen.height / 32 + 8), staminaTextTexture);
		//map
		if (Input.GetKey("m")){
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), map_texture, ScaleMode.StretchToFill, true, 10);
			// World x from -1000 to 3000 and z from 0 to 4000 map linearly onto a region of the
			// map image, with larger z drawn higher; the 25 pixel offsets centre the 50 pixel
			// marker.
			GUI.DrawTexture(new Rect(972f * Screen.width / 3200f + (transform.position.x + 1000) / 4000 * (Screen.width * 0.425f) - 25f, Screen.height - (188 * Screen.height / 1800f + transform.position.z / 4000 * (Screen.height * 0.78444445f)) - 25f, 50, 50), man_texture, ScaleMode.StretchToFill, true, 10);
		}
		if (Input.GetKey("t")) GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), tut_texture, ScaleMode.StretchToFill, true, 10);
	}
}

/*
 * Runs the player's input and state each frame. It restores a saved position on load, and while
 * backpack.on is set it locks the cursor and adds warmth. Holding WASD drains stamina and plays a
 * step sound, and the mouse drives the spear charge-and-throw cycle. The static fields range,
 * throwing, throwing_now and spear are shared: spear_script zeroes range when a thrown spear
 * starts, and spear_invis_script reads spear. Trigger callbacks pick up items, refill warmth and
 * write the save keys that Start reads back.
 */
using UnityEngine;

[System.Serializable]
public class simple_movement_script : MonoBehaviour
{

	public static float range = 0;
	public bool can_move = true;
    public static bool throwing = false;
    public static bool throwing_now = false;
    public GameObject spear_prefab;
    public GameObject saved_prefab;
    /// <summary>
    /// True while a spear is held; it goes false when one is thrown and comes back when a spear2
    /// object is touched or the thrown spear expires.
    /// </summary>
    public static bool spear = true;
    private float warmth_regen = 2.5f;
    public float stab_range = 5;
    public float throw_range = 100;
    public float throw_timer = 0;
    public AudioClip step_snd;
    public int step;
    public static bool fire_shown;
    public Texture tut_fire;

    public void Start()
    {
        if ( PlayerPrefs.GetInt( "load" ) == 1 )
        {
            // (int) truncates the saved coordinates, and 2 is added to y here. A fire save already
            // stores y + 3, so a restore after it lands about 5 units above the saved spot.
            transform.position = new Vector3( PlayerPrefs.GetInt( "x" ), PlayerPrefs.GetInt( "y" ) + 2, PlayerPrefs.GetInt( "z" ) );
            PlayerPrefs.SetInt( "load", 0 );
        }
        step = 0;
        spear = true;
        range = 0;
        throwing = false;
        can_move = true;
        throwing_now = false;
        throw_timer = 0;
        // Overwrites the stored position with where the player now stands, after any restore
        // above.
        savegame();

    }
    public virtual void savegame()
    {
        PlayerPrefs.SetInt( "x", (int) transform.position.x );
        PlayerPrefs.SetInt( "y", (int) transform.position.y );
        PlayerPrefs.SetInt( "z", (int) transform.position.z );
    }

    // Update is called once per frame
    public  void Update()
    {
        // Runs only on the first frame, so the backpack values are set after the scene's Start
        // calls; stored meat comes back with 2 extra.
        if ( step == 0 )
        {
            backpack.skins = PlayerPrefs.GetInt( "coats" );
            backpack.meat = ( PlayerPrefs.GetInt( "meat" ) + 2 );
            backpack.on = true;
            step = 1;

        }

        if ( backpack.on )
            Screen.lockCursor = true;
        else
            Screen.lockCursor = false;
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            Application.LoadLevel( "menu" );
        }

        // Without a spear, range is zeroed every frame, so a charge reaches only one frame's
        // increment and stays far below stab_range on release.
        if ( spear == false )
        {
            range = 0;
        }
        if ( backpack.on )
        {

            // Example: with 50 skins, warmth rises by 2.5 + 2 = 4.5 per second while moving.
            if ( ( Input.GetKey( "a" ) ) || ( Input.GetKey( "s" ) ) || ( Input.GetKey( "d" ) ) || ( Input.GetKey( "w" ) ) )
                if ( backpack.on )

                    backpack.warmth += warmth_regen * Time.deltaTime + 2 * Time.deltaTime * ( backpack.skins / 50 );
        }




        if ( ( Input.GetKey( "a" ) ) || ( Input.GetKey( "s" ) ) || ( Input.GetKey( "d" ) ) || ( Input.GetKey( "w" ) ) )
        {
            backpack.stamina -= 0.5f * Time.deltaTime;
            if ( !audio.isPlaying )
            {
                audio.clip = step_snd;
                audio.Play();
            }
        }
        else
            audio.Stop();


        // With backpack.on cleared, holding the left button starts a charge. range grows 10 per
        // second, so with a stab_range of 5 a charge passes it after about half a second, and it
        // stops growing once it reaches throw_range.
        if ( ( Input.GetMouseButton( 0 ) ) && !backpack.on )
        {
            if ( ( !throwing ) && ( !throwing_now ) && ( can_move ) )
            {
                throwing = true;
                can_move = false;

            }
            if ( !( range >= throw_range ) )
                range += Time.deltaTime * 10;

        }
        if ( ( Input.GetMouseButtonUp( 0 ) ) && ( throwing ) )
        {
            // A long enough release arms a 0.39 s delay before the spear leaves; a shorter one
            // cancels the charge and frees movement.
            if ( !( range <= stab_range ) && !backpack.on )
            {
                throw_timer = 0.39f;
                throwing_now = true;
            }
            else
            {
                can_move = true;
                throwing = false;
                range = 0;
            }
        }


        if ( !( throw_timer <= 0 ) )
            throw_timer -= Time.deltaTime;
        // When the delay runs out, the spear spawns 3 units above the player and ignores the
        // player's collider; range is left for spear_script to reset.
        if ( !( throw_timer >= 0 ) && ( throwing_now ) )
        {
            throwing_now = false;
            throwing = false;
            spear = false;
            can_move = true;
            var spear_spawner = Instantiate( spear_prefab, transform.position + new Vector3( 0, 3, 0 ), Quaternion.identity ) as GameObject;
            if ( spear_spawner )
            {
                Physics.IgnoreCollision( spear_spawner.collider, collider );
            }
        }

    }
    public virtual void OnTriggerStay( Collider other )
    {
        if ( other.gameObject.tag == "spear2" )
        {
            Destroy( other.gameObject );
            spear = true;
        }
        if ( other.gameObject.tag == "fire" )
        {
            backpack.warmth = 100;
            // fire_shown is static and nothing here resets it, so the fire tutorial appears once,
            // and only when no other tut-tagged splash exists.
            if ( ( GameObject.FindGameObjectsWithTag( "tut" ).Length == 0 ) && !fire_shown )
            {
                var alert_area = new GameObject();
                fire_shown = true;
                var alert = alert_area.AddComponent( "splash_screen_script" );
                alert_area.transform.tag = "tut";
                alert.GetComponent<splash_screen_script>().splash_texture = tut_fire;
            }

        }

    }
    public virtual void OnTriggerEnter( Collider other )
    {
        // Entering a fire is the save point: position, skins and meat are written and saved_prefab
        // is spawned at the player.
        if ( other.gameObject.tag == "fire" )
        {
            PlayerPrefs.SetInt( "x", (int) transform.position.x );
            PlayerPrefs.SetInt( "y", (int) ( transform.position.y + 3 ) );
            PlayerPrefs.SetInt( "z", (int) transform.position.z );
            PlayerPrefs.SetInt( "coats", (int) backpack.skins );
            PlayerPrefs.SetInt( "meat", (int) backpack.meat );

            PlayerPrefs.SetInt( "room", 1 );
            Instantiate( saved_prefab, transform.position, Quaternion.identity );
        }
        // With backpack.on set, pickups are unlimited. Otherwise meat2 and skins2 must be below 4
        // and are raised with each pickup, so from 0 at most 4 of each are taken.
        if ( backpack.on )
        {
            if ( other.gameObject.tag == "meat" )
            {
                backpack.meat += 1;
                Destroy( other.gameObject );
            }
            else if ( other.gameObject.tag == "skin" )
            {
                backpack.skins += 1;
                Destroy( other.gameObject );
            }


        }
        else
        if ( ( other.gameObject.tag == "meat" ) && ( backpack.meat2 < 4 ) )
        {
            backpack.meat2++;
            backpack.meat += 1;
            Destroy( other.gameObject );
        }
        else
        if ( ( other.gameObject.tag == "skin" ) && ( backpack.skins2 < 4 ) )
        {
            backpack.skins2++;
            backpack.skins += 1;
            Destroy( other.gameObject );
        }


    }
}

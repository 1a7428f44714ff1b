/*
 * Moves a thrown spear along its facing at 35 units per second. It removes the spear after 26
 * seconds, or once it is more than 50 units above or below the player, and gives the spear back in
 * both cases. On hitting terrain it leaves spear_stuck in its place.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent( typeof( AudioSource ) )]
public class spear_script : MonoBehaviour
{
    public float startx;
    public float starty;
    public float startz;
    public float endx;
    public float endy;
    public float endz;
    public int max_height = 2;
    public static float percent_to_goal;
    private float dist;
    private float angle;
    public Transform spear_stuck;
    public AudioClip throw_snd;

    float alive_timer = 0;

    public virtual void Start()
    {
        // Points the spear at aim_mouse_follow.aim_point. Resetting range ends the charge.
        audio.PlayOneShot( throw_snd, 1 );
        var direction = aim_mouse_follow.aim_point - transform.position;
        direction.Normalize();
        transform.forward = direction;
        simple_movement_script.range = 0;
        alive_timer = 0;
    }

    public virtual void Update()
    {
        alive_timer += Time.deltaTime;
        if ( alive_timer > 26 )
        {
            Destroy( gameObject );
            simple_movement_script.spear = true;
        }
        transform.position = transform.position + Time.deltaTime * 35 * transform.forward;
        var go = GameObject.FindGameObjectWithTag( "Player" );
        if ( go == null ) return;
        var diff = ( go.transform.position - transform.position );
        // This is a squared distance: 350 is about 18.7 units.
        var dist = diff.sqrMagnitude;
        if ( Mathf.Abs( diff.y ) > 50 )
        {
            Destroy( gameObject );
            simple_movement_script.spear = true;
        }
        if ( dist > 350 )
        {
            // Beyond that distance the facing is tipped downward each frame. Reading forward back
            // gives a unit vector, so x and z shrink every frame and the spear curves toward
            // straight down.
            transform.forward = new Vector3( transform.forward.x, -1, transform.forward.z );

        }
    }

    public virtual void OnCollisionEnter( Collision other )
    {
        if ( other.gameObject.tag == "terrain" )
        {
            // A terrain hit does not set spear back to true.
            Instantiate( spear_stuck, transform.position, Quaternion.identity );
            Destroy( gameObject );
        }
    }
}

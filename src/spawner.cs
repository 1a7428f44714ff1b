/*
 * Spawns enemy_prefab at random points around this object on a randomized timer until max_spawned
 * are out. It then stays dormant until screen_fade_script.year has advanced by
 * years_to_go_dormant, when the count and timer restart.
 */
using UnityEngine;

[System.Serializable]
public class spawner:MonoBehaviour
{
    public float average_spawn_time = 60;
    public float random_spawn_time = 15;
    public float range = 10;
    public GameObject enemy_prefab;
    public int max_spawned = 6;
    public float yoffset = 0;
    public int years_to_go_dormant = 2;
    private int spawned;
    private float timer;
    private int year_to_produce;

    public virtual void Start()
    {
        timer = average_spawn_time + Random.Range( -random_spawn_time, random_spawn_time );
    }

    public virtual void Update()
    {
        timer -= Time.deltaTime;
        // Example: if the sixth spawn happens in year 3, year_to_produce becomes 5, and spawning
        // resumes once the year reaches 5.
        if ( ( screen_fade_script.year >= year_to_produce ) && ( spawned == max_spawned ) )
        {
            spawned = 0;
            timer = average_spawn_time + Random.Range( -random_spawn_time, random_spawn_time );
        }
        if ( ( timer <= 0 ) && ( spawned < max_spawned ) )
        {
            spawned++;
            if ( spawned == max_spawned )
                year_to_produce = screen_fade_script.year + years_to_go_dormant;

            // A random angle up to about 2π and a radius up to range pick a point in a disc around
            // the spawner.
            var angle = Random.Range( 0f, 6.28f );
            var range_ = Random.Range( 0, range );


            Instantiate( enemy_prefab, transform.position + new Vector3( range_ * Mathf.Cos( angle ), yoffset, range_ * Mathf.Sin( angle ) ), Quaternion.identity );

            timer = average_spawn_time + Random.Range( -random_spawn_time, random_spawn_time );
        }
    }
}

/*
 * Shows the map tutorial once no tut-tagged object exists, then runs a 600-second cycle on dt. In
 * the cycle's last 45 seconds lights dim, fog closes in, backpack.cold_factor rises and particle
 * emission grows. In the first 45 seconds after the reset these steps run in reverse. dt starts at
 * 300, so the first darkening begins 255 seconds in.
 */
using UnityEngine;

[System.Serializable]
public class time_keeper_script : MonoBehaviour
{

	public static int year = 1;
	public static int lifetime = 1;
    public  float fadeSpeed = 1.5f;
    private bool sceneStarting = true;
    private bool sceneEnding;
    public int food_for_winter = 10;
    public float time_factor = 0.00166f;
    private float deltaT;
    private float dt = 300;

    public Texture tut_map;
    public bool map_shown = false;

    public virtual void Awake()
    {

    }

    public virtual void Update()
    {
        if ( ( GameObject.FindGameObjectsWithTag( "tut" ).Length == 0 ) && !map_shown )
        {
            var alert_area = new GameObject();
            map_shown = true;
            var alert = alert_area.AddComponent( "splash_screen_script" );
            alert_area.transform.tag = "tut";
            alert.GetComponent<splash_screen_script>().splash_texture = tut_map;
        }
        

        dt -= Time.deltaTime;


        // Each step applies a fixed factor per frame, not scaled by Time.deltaTime, so the total
        // change depends on the frame count. The darkening and brightening windows are both 45 s
        // long, so at a steady frame rate they roughly cancel.
        if ( dt < 45 )
        {
            GameObject[] lights = GameObject.FindGameObjectsWithTag("light");

            foreach ( GameObject light in lights )
            {
                light.light.intensity = light.light.intensity / 1.001f;
            }
            backpack.cold_factor *= 1.05f;
            particleSystem.emissionRate = particleSystem.emissionRate * 1.002f;
            RenderSettings.fogEndDistance /= 1.001f;

        }
        if ( dt < 15 )
            RenderSettings.fogEndDistance /= 1.006f;

        if ( dt > 555 )
        {
            GameObject[] lights = GameObject.FindGameObjectsWithTag("light");

            foreach ( GameObject light in lights )
            {
                light.light.intensity = light.light.intensity * 1.001f;
            }
            backpack.cold_factor /= 1.05f;
            particleSystem.emissionRate = particleSystem.emissionRate / 1.002f;
            RenderSettings.fogEndDistance *= 1.001f;
        }
        if ( dt > 585 )
            RenderSettings.fogEndDistance *= 1.006f;

        if ( dt < 0 )
            dt = 600;

    }
}

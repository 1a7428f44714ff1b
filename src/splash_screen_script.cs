using UnityEngine;

[System.Serializable]
public class splash_screen_script:MonoBehaviour
{
    public Texture splash_texture;
    public float time_alive;
    // Use this for initialization
    public virtual void Start () {
	}
	
    public virtual void Update()
    {
        // Counted once a frame here, since OnGUI can run several times per frame.
        time_alive += Time.deltaTime;
    }

    public virtual void OnGUI()
    {
        // After 10 counted seconds, any click or key raises "tutorial" by one and removes the
        // screen.
        if ( time_alive > 10f )
            if ( GUI.Button( new Rect( 0, 0, Screen.width, Screen.height ), " ", GUIStyle.none ) || Input.anyKeyDown )
            {
                PlayerPrefs.SetInt( "tutorial", PlayerPrefs.GetInt( "tutorial" ) + 1 );
                Destroy( gameObject );
            }
            GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), splash_texture );
    }
}

using UnityEngine;

public class ParticleScript : MonoBehaviour 
{
    public GameObject particle;

	// Use this for initialization
    private void Start()
    {

    }

    public void make_particle(float x, float y)
    {
        Vector3 pos = new Vector3(x, y, 100);
        GameObject par = (GameObject)Instantiate(particle, pos, Quaternion.identity);

        // Only the root object moves to end_cam_layer. Its children keep their prefab layers, and
        // the z position is fixed at 100.
        par.layer = Glb.Wk.game_system.end_cam_layer;
    }

	
	// Update is called once per frame
    private void Update()
    {
	
	}
}

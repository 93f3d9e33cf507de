/*
 * Handles one diggable ground cell. On Start it subscribes to the player's OnDigged and makes a
 * small hidden mound of tierraExcavada. When a ToolsParticleManager it registered with raises
 * OnAddedGroundDirt, the mound appears and grows along with dirt particles. When the player's
 * OnDigged names this cell, the mound is replaced by a full-size copy and the handler is removed.
 */
using UnityEngine;
using System.Collections;

public class cuboExcavar : MonoBehaviour {
	//prefab de tierra excavada
	public GameObject tierraExcavada;
	//objetos de particulas
	private GameObject stepDirt;
	public ParticleSystem dirtParticles;

	private bool digged=false;
	[SerializeField]
	private bool fossil=false;
	PlayerControl playerControl;

	void Start () {
        playerControl = GameObject.Find("Player").GetComponent<PlayerControl>();
        playerControl.OnDigged += OnDiggedGround;

		stepDirt = Instantiate(tierraExcavada, transform.position, Quaternion.identity);
		stepDirt.transform.localScale = new Vector3(0.3f,0.3f,0.3f);
		stepDirt.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public bool Digged {
		get { return digged;}
		set {digged=value;}
	}

	/// <summary>
	/// Marks the cell as dug and returns true on every call.
	/// </summary>
	public bool Dig() {
		if (!digged) {
			
			
			digged=true;
		}

		return digged;
	}

	public bool HasFossil {
		get { return fossil;}
		set {fossil=value;}
	}

	public void OnDiggedGround(cuboExcavar cubo){
	    // Every cell hears OnDigged, so only the cell passed in reacts.
	    if (cubo == this)
	    {	
			if(stepDirt){
				Destroy(stepDirt);
				stepDirt=null;
			}

			Instantiate(tierraExcavada, transform.position, Quaternion.identity);
			
            playerControl.OnDigged -= OnDiggedGround;
    	}
	}

	public void RegisterTo(ToolsParticleManager manager) {
		manager.OnAddedGroundDirt += OnBeingDigged;
	}

    public void OnBeingDigged(ToolsParticleManager manager)
	{
        // One-shot: the handler unsubscribes before the mound starts growing.
        manager.OnAddedGroundDirt -= OnBeingDigged;

        
		StartCoroutine(GrowDirtCoroutine());
	}

    IEnumerator GrowDirtCoroutine ()
    {
		Debug.Log("start coroutine grow dirt");
        stepDirt.SetActive(true);
        Vector3 particlesPos = new Vector3(transform.position.x, 
                                           transform.position.y + 0.5f,
                                           transform.position.z);
        // One second after appearing, the mound doubles from 0.3 to 0.6 scale while particles
        // spawn 0.5 above the cell.
        yield return new WaitForSeconds(1.0f);
        // A cell dug meanwhile has its full mound already.
        if (stepDirt)
            stepDirt.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        Instantiate(dirtParticles,particlesPos, transform.rotation);
    }
}

/*
 * A diggable fossil that, each time it is enabled, scatters 40 to 49 dust objects over its
 * collider's surface, unless its name is exactly "Trilobite". Each dust piece is tagged "Dirt",
 * randomly rotated and scaled, and parented to the fossil, so it moves with the fossil.
 */
using UnityEngine;

public class Fossil : MonoBehaviour
{
    [Header("Dust Prefabs")]
    public GameObject[] dustGo;

    [Header("Properties")]
    public string _name;
    public FossilType _type;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        if (_name != "Trilobite")
        {
            GenerateDirt();
        }
    }

    public void GenerateDirt()
    {
        int dustQuantity = Random.Range(40, 50);

        for (int i = 0; i < dustQuantity; i++)
        {
            RaycastHit hit = GetPointOnMesh();
            // Random.Range(0, 2) yields only 0 or 1, so dustGo needs at least two prefabs.
            GameObject go = Instantiate(dustGo[Random.Range(0, 2)], hit.point, Random.rotation);
            // Each axis is scaled on its own, between 0.05 and 0.2.
            go.transform.localScale = new Vector3(Random.Range(0.05f, 0.2f), Random.Range(0.05f, 0.2f), Random.Range(0.05f, 0.2f));
            go.tag = "Dirt";
            go.transform.parent = transform;
        }
    }

    //Properties

    public FossilType Type
    {
        get
        {
            return _type;
        }

        set
        {
            _type = value;
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }

        set
        {
            _name = value;
        }
    }

    RaycastHit GetPointOnMesh()
    {
        float dist = 100f;
        Vector3 v3 = Random.onUnitSphere; //Get random normalized position on sphere of radius 1
        // The ray starts 100 units out in a random direction and points back at the fossil's
        // centre. Its 200-unit length reaches past the far side, so the first hit is the near
        // surface. If it misses, hit keeps default values.
        Ray r = new Ray(transform.position + (v3 * dist), -v3);
        RaycastHit hit;
        GetComponent<Collider>().Raycast(r, out hit, dist * 2f);

        return hit; //return hit point
    }


    //Types of animals that can be digged in treasure hunt
    public enum FossilType
    {
        Molusco, //0
        Reptil, //1
        Dinosaurio, //2
        Pez, //3
        Mamifero, //4
        Ave //5
    }
}
